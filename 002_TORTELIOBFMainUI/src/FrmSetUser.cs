namespace TORTELIO.BFMainUI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// FrmSetUser ﾌｫｰﾑ
	/// </summary>
	public class FrmSetUser : System.Windows.Forms.Form
	{
		public FrmSetUser(string strDepUID, string strClassUID, string strUserUID, int nType, bool bCreate)
		{
		}
	}
}
