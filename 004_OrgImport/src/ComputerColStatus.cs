namespace OrgImport
{
	/// <summary>
	/// Column positions of コンピュータ.csv. The domain and the computer name are two columns there.
	/// </summary>
	public enum ComputerColStatus
	{
		COMPUTER_ID = 0,
		IMPORT_FLG = 1,
		CO_CODE = 2,
		DEP_CODE = 3,
		DOMAIN_NAME = 4,
		COMPUTER_NAME = 5,
		IP_ADDRESS = 6,
		CLASS_NAME = 7,
		POLICYSET_NAME = 8,
		PRIORITY = 9
	}
}
