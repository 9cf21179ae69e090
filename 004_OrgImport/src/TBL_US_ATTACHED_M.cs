/*
 * Holds one record of twenty-one string properties with no logic; several names, such as DEP_UID,
 * CO_CODE and MBR_UID, also appear as string properties in the other classes of this namespace.
 */
namespace OrgImport
{
	public class TBL_US_ATTACHED_M
	{
		public TBL_US_ATTACHED_M()
		{
		}
		/// <summary>
		/// MBR_UID has the same name and type as the property in TBL_US_MEMBER_M, but nothing here
		/// checks that a matching member exists.
		/// </summary>
		public string MBR_UID { get; set; }
		public string DEP_UID { get; set; }
		public string DEP_CODE { get; set; }
		public string DEP_NAME { get; set; }
		public string DEP_ALIAS { get; set; }
		public string CO_UID { get; set; }
		public string CO_CODE { get; set; }
		public string CO_NAME { get; set; }
		public string MBR_NAME { get; set; }
		public string POST_UID { get; set; }
		public string POST_NAME { get; set; }
		/// <summary>
		/// SHOW_ORDER is a string, so sorting by it directly puts "10" before "9" unless the caller
		/// converts it to a number.
		/// </summary>
		public string SHOW_ORDER { get; set; }
		public string EXTENSION_NO { get; set; }
		public string CUSTOM_ATTRIBUTE1 { get; set; }
		public string CUSTOM_ATTRIBUTE2 { get; set; }
		public string CUSTOM_ATTRIBUTE3 { get; set; }
		public string CUSTOM_ATTRIBUTE4 { get; set; }
		public string CUSTOM_ATTRIBUTE5 { get; set; }
		public string CUSTOM_ATTRIBUTE6 { get; set; }
		public string MBR_CODE { get; set; }
		public string IMPORT_FLAG { get; set; }
	}
}
