namespace OrgImport
{
	/// <summary>
	/// One company (US_COMPANY_M) with the name of its company department row.
	/// </summary>
	public class TBL_US_COMPANY_M
	{
		public TBL_US_COMPANY_M()
		{
		}
		public string CO_UID { get; set; }
		public string CO_CODE { get; set; }
		public string DEP_UID { get; set; }
		public string CO_NAME { get; set; }
	}
}
