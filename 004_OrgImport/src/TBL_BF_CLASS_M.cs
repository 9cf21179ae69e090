namespace OrgImport
{
	/// <summary>
	/// One imported class row (BF_CLASS_M) with the company, department and policy set named in the
	/// CSV; every value stays text.
	/// </summary>
	public class TBL_BF_CLASS_M
	{
		public TBL_BF_CLASS_M()
		{
		}
		public string CLASS_ID { get; set; }
		public string DEP_UID { get; set; }
		public string CLASS_NAME { get; set; }
		public string POLICYSET_ID { get; set; }
		public string PRIORITY_ID { get; set; }
		public string CO_CODE { get; set; }
		public string DEP_CODE { get; set; }
		public string POLICYSET_NAME { get; set; }
		public string IMPORT_FLAG { get; set; }
	}
}
