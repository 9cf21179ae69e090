namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmSetPolicySet ﾌｫｰﾑ
	/// </summary>
	public class FrmSetPolicySet : System.Windows.Forms.Form
	{
		public FrmSetPolicySet()
		{
		}
	}
}
