using System.Data.Odbc;
using TORTELIO.BFMainUI.Comm;

namespace BarrierFrame.Tests
{
	// The stand-in's database for a test: the settings BFDBConnect saves (data source BarrierFrame, bf/bf), the console's
	// connection made from them as FrmMain.InitDB makes it, and none of the product's objects. The product creates its
	// objects as the login bf, so dropping what bf owns removes exactly those; the stand-in's built-ins (builtins.sql)
	// belong to the server's administrator and stay.
	public static class TestDatabase
	{
		public const string KEY_BF = @"SOFTWARE\TORTELIO\BarrierFrame\";

		public static void SaveSettings()
		{
			CAccessReg.SetRegistryValueEx(KEY_BF, "DSNName", "BarrierFrame");
			CAccessReg.SetRegistryValueEx(KEY_BF, "DBUserID", "bf");
			CAccessReg.SetRegistryValueEx(KEY_BF, "DBPWD", "bf");
		}

		// A connected CAccessDB on a database without the product's objects.
		public static void Fresh()
		{
			SaveSettings();
			if (CAccessDB.Connected)
				CAccessDB.Close();
			CAccessDB.ConnectDS(CAccessReg.GetRegistryValueEx(KEY_BF, "DSNName", ""),
				CAccessReg.GetRegistryValueEx(KEY_BF, "DBUserID", ""), CAccessReg.GetRegistryValueEx(KEY_BF, "DBPWD", ""));
			CAccessDB.NonQuery("DROP OWNED BY CURRENT_USER");
		}

		// The same with the product's objects, created by its own CreateDBObjects.
		public static void Created()
		{
			Fresh();
			CAccessDB.CreateDBObjects();
		}

		// A value for a statement's "?" mark.
		public static OdbcParameter P(object value)
		{
			return new OdbcParameter { Value = value };
		}
	}
}
