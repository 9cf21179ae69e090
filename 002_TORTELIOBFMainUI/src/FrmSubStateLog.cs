namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmSubStateLog ﾌｫｰﾑ
	/// </summary>
	public class FrmSubStateLog : System.Windows.Forms.Form
	{
		public FrmSubStateLog()
		{
		}
	}
}
