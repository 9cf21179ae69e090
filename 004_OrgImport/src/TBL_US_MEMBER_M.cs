/*
 * Holds one record of twenty-six string properties with no logic; every property starts as null,
 * and no field is required, parsed or checked against another.
 */
namespace OrgImport
{
	public class TBL_US_MEMBER_M
	{
		public TBL_US_MEMBER_M()
		{
		}
		/// <summary>
		/// MBR_UID shares its name and string type with the property in TBL_US_ATTACHED_M; nothing
		/// here enforces uniqueness or the presence of a value.
		/// </summary>
		public string MBR_UID { get; set; }
		public string MBR_CODE { get; set; }
		public string MBR_NAME { get; set; }
		public string MBR_KANA { get; set; }
		public string REVERT_CO_UID { get; set; }
		public string DOM_LOGIN_NAME { get; set; }
		public string EXCHANGE_ADDR { get; set; }
		public string EMAIL_ADDR { get; set; }
		public string NOTES_ADDR { get; set; }
		public string PORTABLE_PHONE_NO { get; set; }
		public string CONTACT_PHONE_NO { get; set; }
		public string PHONE_NO { get; set; }
		public string FAX_NO { get; set; }
		public string ZIP_CODE { get; set; }
		public string LOCATION_NAME { get; set; }
		public string ADDRESS { get; set; }
		/// <summary>
		/// ENTRANCE_YEAR and DATE_OF_BIRTH are plain strings, so a value such as "abcd" is accepted
		/// and any date handling falls to the caller.
		/// </summary>
		public string ENTRANCE_YEAR { get; set; }
		public string DATE_OF_BIRTH { get; set; }
		public string SEX_DISTINCTION { get; set; }
		public string CUSTOM_ATTRIBUTE1 { get; set; }
		public string CUSTOM_ATTRIBUTE2 { get; set; }
		public string CUSTOM_ATTRIBUTE3 { get; set; }
		public string CUSTOM_ATTRIBUTE4 { get; set; }
		public string CUSTOM_ATTRIBUTE5 { get; set; }
		public string CUSTOM_ATTRIBUTE6 { get; set; }
		/// <summary>
		/// IMPORT_FLAG appears in all four classes of this namespace, always as an unchecked
		/// string.
		/// </summary>
		public string IMPORT_FLAG { get; set; }
	}
}
