/*
 * Groups twenty string properties into one record with no behavior of its own; nothing here reads,
 * checks or stores values, so code that creates an instance must fill the fields and decide what
 * each holds.
 */
namespace OrgImport
{
	public class TBL_BF_COMPUTER_M
	{
		/// <summary>
		/// The constructor sets nothing, so every property stays null until a caller assigns it.
		/// </summary>
		public TBL_BF_COMPUTER_M()
		{
		}
		public string COMPUTER_ID { get; set; }
		public string COMPUTER_NAME { get; set; }
		public string DEP_UID { get; set; }
		public string LOGIN_ACCOUNT { get; set; }
		public string IPADRESS { get; set; }
		public string MACADRESS { get; set; }
		public string OS { get; set; }
		public string CLASS_ID { get; set; }
		/// <summary>
		/// UPDATEDATE is plain text, so no date format or range is enforced; any string, including
		/// an empty one, is accepted.
		/// </summary>
		public string UPDATEDATE { get; set; }
		public string COMPUTER_STATUS_ID { get; set; }
		public string CHANGE_FLAG { get; set; }
		public string POLICYSET_ID { get; set; }
		public string PRIORITY_ID { get; set; }
		public string NETWORK_ID { get; set; }
		public string CO_CODE { get; set; }
		public string DEP_CODE { get; set; }
		public string CLASS_NAME { get; set; }
		public string POLICYSET_NAME { get; set; }
		public string DOMAIN_NAME { get; set; }
		public string IMPORT_FLAG { get; set; }
	}
}
