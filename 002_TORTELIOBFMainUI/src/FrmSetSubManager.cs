namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmSetSubManager ﾌｫｰﾑ
	/// </summary>
	public class FrmSetSubManager : System.Windows.Forms.Form
	{
		public static string m_strNetInfoEdit = "";

		public FrmSetSubManager()
		{
		}

		public void SetEditedNetInfo()
		{
		}
	}
}
