/*
 * Static helpers for UI text: lookups in an embedded resource set, CSV field quoting and an error
 * message box.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Data.SqlClient;

using System.Reflection;
using System.Text;

namespace OrgImport.Comm
{
	public class Common
	{
		private static ResourceManager myManager;
		
		public static string GetResourceString(string strKey)
		{
			string strString = "";
			try
			{
				// A new ResourceManager is built on every call; a missing key or a failed lookup
				// ends as an empty string, never null.
				myManager = new ResourceManager("TORTELIO.OrgExport.res.OrgExport",
					Assembly.GetExecutingAssembly());
				strString = myManager.GetString(strKey);
			}
			catch (Exception e)
			{
                string errMsg = e.Message;
				strString = "";
			}
			if (strString == null)
				strString = "";
			
			return strString; 
		}

		public static System.Drawing.Image GetResourceIcon(string strIcon)
		{
            myManager = new ResourceManager("TORTELIO.OrgExport.res.OrgExport", Assembly.GetExecutingAssembly());
            return (System.Drawing.Image)myManager.GetObject(strIcon);
        }

		public static string SetCSVField(string strInput)
		{
			try
			{
				string strRtn = "";

				// Wraps the value in double quotes and doubles the inner ones, e.g. a"b becomes
				// "a""b"; null input throws.
				strRtn = "\"" + strInput.Replace("\"", "\"\"") + "\"";

				return strRtn ;
			}
			catch (Exception e)
			{
				throw(e);
			}
		}

        public static void ShowErrorMsg(IWin32Window owner, string strMsg)
        {
            // The title comes from GetResourceString, so a missing key gives an empty title.
            System.Windows.Forms.MessageBox.Show(owner, strMsg, Common.GetResourceString("MES_COMM_TITLE"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
	}
}
