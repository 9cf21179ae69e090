/*
 * Registry paths, value names and fallback values for the BarrierFrame database settings, plus a
 * nested set for the main manager install path.
 */
using System.Windows.Forms;
using System.Resources;

namespace TORTELIO.BFDBConnect.Comm
{
	public struct BARRIERFRAME_KEYSET
	{
		#region 定数

		/// <summary>
		/// FrmDBConnect uses its own REG_PATH with identical text, so changing this constant alone
		/// does not move where it stores values.
		/// </summary>
		public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\";
		public const string KEY_DSNNAME = "DSNName";
		public const string KEY_DBUSERID = "DBUserID";
		public const string KEY_DBPWD = "DBPWD";

		public const string DSNNAME_DEFAULT = "";
		public const string DBUSERID_DEFAULT = "";
		public const string DBPWD_DEFAULT = "";

        public struct MainManager
        {
            public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\MainManager\";
            public const string KEY_INSTALLPATH = "InstallPath";
        }

		#endregion
	}
}
