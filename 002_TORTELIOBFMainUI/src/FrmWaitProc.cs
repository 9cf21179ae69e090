namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmWaitProc ﾌｫｰﾑ
	/// </summary>
	public class FrmWaitProc : System.Windows.Forms.Form
	{
		public FrmWaitProc(string strExePath)
		{
		}
	}
}
