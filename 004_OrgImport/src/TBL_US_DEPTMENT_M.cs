/*
 * Holds one record of twenty-six string properties with no behavior; every value starts as null
 * and is neither parsed nor validated, so a malformed code or number passes through unchanged.
 */
namespace OrgImport
{
	public class TBL_US_DEPTMENT_M
	{
		public TBL_US_DEPTMENT_M()
		{
		}
		public string DEP_UID { get; set; }
		/// <summary>
		/// P_DEP_UID has the same type as DEP_UID, and P_DEP_CODE further down matches DEP_CODE
		/// likewise; nothing here requires either value to match an existing record or to differ
		/// from this record's own value.
		/// </summary>
		public string P_DEP_UID { get; set; }
		public string DEP_CODE { get; set; }
		public string DEP_NAME { get; set; }
		public string DEP_ALIAS { get; set; }
		public string DEP_CLASS_CODE { get; set; }
		public string CO_UID { get; set; }
		public string CO_CODE { get; set; }
		public string CO_NAME { get; set; }
		/// <summary>
		/// Stored as text, so ordering by SHOW_ORDER compares characters: "10" sorts before "2".
		/// </summary>
		public string SHOW_ORDER { get; set; }
		public string ADDRESS { get; set; }
		public string PHNE_NO { get; set; }
		public string FAX_NO { get; set; }
		public string DOMAIN_NAME { get; set; }
		public string HOME_SERVER_NAME { get; set; }
		public string CUSTOM_ATTRIBUTE1 { get; set; }
		public string CUSTOM_ATTRIBUTE2 { get; set; }
		public string CUSTOM_ATTRIBUTE3 { get; set; }
		public string CUSTOM_ATTRIBUTE4 { get; set; }
		public string CUSTOM_ATTRIBUTE5 { get; set; }
		public string CUSTOM_ATTRIBUTE6 { get; set; }
		public string P_DEP_CODE { get; set; }
		public string POLICYSET_NAME { get; set; }
		/// <summary>
		/// POLICYSET_ID and PRIORITY_ID are strings, as they are in TBL_BF_COMPUTER_M, so no
		/// numeric check applies.
		/// </summary>
		public string POLICYSET_ID { get; set; }
		public string PRIORITY_ID { get; set; }
		public string IMPORT_FLAG { get; set; }
	}
}
