/*
 * Static helpers for the UI. They load strings and images from the embedded BFMainUI resources and
 * keep grid column widths per grid name in HKLM through CAccessReg. They also compute a network
 * address from an IP and prefix length, quote CSV fields, and turn a hashtable value into a quoted
 * key for SQL. CreateUID allocates an identifier with prdGetUID, using CAccessDB's shared
 * connection and transaction. The remaining helpers are small string utilities and an error
 * dialog.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

namespace  TORTELIO.BFMainUI.Comm
{
	public class Common
	{
		const int IP_SPLIT_COUNT = 4;
		const int DEFAULT_COLWIDTH = 100;

		/// <summary>
		/// Replaced with a new manager on each call.
		/// </summary>
		private static ResourceManager myManager;

		public static string GetResourceString(string strKey)
		{
			string str = "";

			try
			{
				myManager = new ResourceManager(
					"TORTELIO.BFMainUI.res.BFMainUI",
					Assembly.GetExecutingAssembly());

				str = myManager.GetString(strKey);
			}
 
			catch
			{
				str = "";
			}

			// GetString returns null for an unknown key, so callers always receive a string.
			if(str == null)
				str = "";

			return str;
		}
		
		public static Image GetResourceIcon(string strIcon)
		{
			myManager = new ResourceManager(
				"TORTELIO.BFMainUI.res.BFMainUI",
				Assembly.GetExecutingAssembly());

			return (Image)myManager.GetObject(strIcon);
		}

		/// <summary>
		/// Fills nColWidth with the widths stored under value names 0, 1, 2 and so on. Any missing
		/// width is stored as 100 and returned as 100.
		/// </summary>
		public static bool GetGridColWidth(DataGrid dtGrid,ref int[] nColWidth,string strName)
		{
			try
			{
				string strRegKey = "SOFTWARE\\TORTELIO\\BarrierFrame\\UI\\" + strName;
				
				int count = nColWidth.Length;

				int nValue;

				int i;

				for(i = 0;i < count;i++)
				{
					nValue = CAccessReg.GetRegistryValueEx(strRegKey,i.ToString(),DEFAULT_COLWIDTH);

					nColWidth[i] = nValue;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}
	
		/// <summary>
		/// Saves the width of each column in the grid's first table style, with the column index as
		/// the value name.
		/// </summary>
		public static void SetGridColWidth(DataGrid dtGrid,string strName)
		{
			try
			{
				string strRegKey = "SOFTWARE\\TORTELIO\\BarrierFrame\\UI\\" + strName;

				int count = dtGrid.TableStyles[0].GridColumnStyles.Count;

				string strValue;

				for(int i = 0;i < count;i++)
				{
					strValue = dtGrid.TableStyles[0].GridColumnStyles[i].Width.ToString();

					CAccessReg.SetRegistryValueEx(strRegKey,i.ToString(),Convert.ToInt32( strValue ));
				}
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}
		
		/// <summary>
		///	Get AllIPs in sub net.
		/// </summary>
		/// <param name="IPAddress"></param>
		/// <param name="iSubNetMask"></param>
		/// <returns></returns>
		public static string GetSubNetIPAddress(string IPAddress, int iSubNetMask)
		{
			if(!DataCheck.CheckIPAddr(IPAddress))
				return "";

			int iSubMask = 0;
			// The mask has the top iSubNetMask bits set: 24 gives 0xFFFFFF00, 0 gives 0, and 32 or
			// more gives all bits.
			if(iSubNetMask >= 32)
				iSubMask = -1;
			else
				iSubMask = ((1 << iSubNetMask) - 1) << (32 - iSubNetMask);
			string[] strIP = IPAddress.Split('.');

			for(int i=0; i<IP_SPLIT_COUNT; i++)
			{
				int ip = Convert.ToInt32(strIP[i]);

				ip = ip & ((iSubMask >> 8*(3-i)) & 0x000000ff);

				strIP[i] = ip.ToString();
			}

			return String.Format("{0}.{1}.{2}.{3}", strIP[0],strIP[1],strIP[2],strIP[3]);
		}

		///<summary>
		/// Add '"' to Text data befor insert in csv files.
		///</summary>
		///<param name="strInput">Input string.</param>
		///<returns>Retuled string.</returns>
		public static string SetCSVField(string strInput)
		{
			try
			{
				string strOutput = "";
				// Wraps the field in quotes and doubles inner quotes: He said "hi" becomes "He
				// said ""hi""".
				strOutput = "\"" + strInput.Replace("\"", "\"\"") + "\"";
				return strOutput;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		///<summary>
		/// Packed data string.
		///</summary>
		///<param name="ht">Hashtable of list</param>
		///<param name="strValue">data string</param>
		///<returns>packed string (ex: 'xx')</returns>
		public static string GetHashKey(Hashtable ht, string strValue)
		{
			// The literal text null is returned when strValue is empty or matches no value, ready
			// for use in SQL.
			string strRetValue = "null";
			try
			{
				if(strValue != null && !strValue.Equals(string.Empty))
				{
					IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
					while ( myEnumerator.MoveNext())
					{
						if(myEnumerator.Value.Equals(strValue))
						{
							// The first key whose value matches is returned in single quotes; key
							// 3 gives '3'.
							strRetValue = "'";
							strRetValue+= myEnumerator.Key.ToString();
							strRetValue+= "'";
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return strRetValue;
		}

		public static string CreateUID(string strType,string strCoCode,string strCode,out string strReturn)
		{	
			strReturn = new string('0',256);

			try
			{
				OdbcCommand objHelperCmd = CAccessDB.connection.CreateCommand();

				objHelperCmd.CommandType = CommandType.StoredProcedure;

				objHelperCmd.Parameters.Add("@strUIDKind", OdbcType.VarChar, 2).Value = strType;
				objHelperCmd.Parameters.Add("@strCODE", OdbcType.VarChar,10).Value = strCode;
				objHelperCmd.Parameters.Add("@strCO_CODE", OdbcType.VarChar,10).Value = strCoCode;

				OdbcParameter prmUID = new OdbcParameter("@strUID",OdbcType.VarChar,10,ParameterDirection.Output,true,0,0,"",DataRowVersion.Current,null);
				OdbcParameter prmRet = new OdbcParameter("@strReturn",OdbcType.VarChar,100,ParameterDirection.Output,true,0,0,"",DataRowVersion.Current,null);

				objHelperCmd.Parameters.Add(prmUID);
				objHelperCmd.Parameters.Add(prmRet);
					
				// The five marks are bound by position in the order the parameters were added:
				// kind, code, company code, UID out and message out.
				objHelperCmd.CommandText = "{ call prdGetUID(?, ?, ?, ?, ?) }";
				objHelperCmd.CommandTimeout = CAccessDB.COMMAND_TIMEOUT;
				// The UID allocation joins any open CAccessDB transaction, so it commits or rolls
				// back with that work.
				objHelperCmd.Transaction = CAccessDB.myTransaction;
		
				objHelperCmd.ExecuteNonQuery();

				// An empty message means success: strReturn becomes null and the UID is returned.
				// Otherwise the message is thrown.
				if(prmRet.Value.ToString().Trim().Equals(string.Empty))
					strReturn = null;
				else
				{
					strReturn = prmRet.Value.ToString() ;
					throw new Exception(strReturn);
				}

				return prmUID.Value.ToString();
			}
			catch(Exception ex)
			{
                throw ex;
			}
		}

		/// <summary>
		/// Appends the end string unless the body already ends with it.
		/// </summary>
		/// <param name="strBody">body string</param>
		/// <param name="strEnd">end string</param>
		/// <returns>body string ending with the end string</returns>
		public static string EndWith(string strBody,string strEnd)
		{
			// A null end string yields "", whatever the body.
			if(strEnd == null) return "";

			if(strBody.EndsWith(strEnd))
				return strBody;
			else
				return strBody + strEnd;
		}

		///<summary>
		/// 错误信息提示窗口
		///</summary>
		///<param name="strMsg">提示信息</param>
		public static void ShowErrorMsg(IWin32Window owner,string strMsg)
		{
			System.Windows.Forms.MessageBox.Show(owner,strMsg,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}

		///<summary>
		/// Code zero suppress.
		///</summary>
		///<param name="strCode"></param>
		///<returns></returns>
		public static string FormatCodeStr(string strCode)
		{
			// Only a 10-character code loses a leading zero, and only one: 0000012345 becomes
			// 000012345.
			if(strCode.Length == 10 && strCode.StartsWith("0"))
			{
				return strCode.Substring(1);
			}
			else
			{
				return strCode;
			}
		}
	}	
}
