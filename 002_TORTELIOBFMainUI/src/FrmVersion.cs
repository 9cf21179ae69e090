namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmVersion ﾌｫｰﾑ
	/// </summary>
	public class FrmVersion : System.Windows.Forms.Form
	{
		public FrmVersion()
		{
		}
	}
}
