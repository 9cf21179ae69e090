/*
 * Keeps one ODBC connection and at most one open transaction for the whole process in static
 * fields, and runs SQL through them. ConnectDS or ConnectFDS must open the connection first. Fill,
 * GetADataString and NonQuery then build a command on it and enlist it in the current transaction
 * if one is open. On any error they call ReConnectDS, which reopens a closed connection, and then
 * rethrow. BeginTransaction, Commit and Rollback manage the shared transaction, and Close commits
 * any open one before closing. isTableOK and CreateDBObjects read script names from sql.ini in the
 * SQLComm folder beside the executable and run each script, the first as checks and the second
 * inside one transaction.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// Summary description for DataBase.
	/// </summary>
	public class CAccessDB
	{
		public CAccessDB()
		{
		}
		/// <summary>
		/// Set as CommandTimeout on every command built here; ADO.NET counts that value in seconds.
		/// </summary>
		public const int COMMAND_TIMEOUT = 2000;

		/// <summary>
		/// Shared by every method here and by Common.CreateUID; null means not connected, which is
		/// what Connected reports.
		/// </summary>
		public static OdbcConnection connection = null;
		/// <summary>
		/// Null when no transaction is open. Commit and Rollback set it back to null, and
		/// ReConnectDS drops it.
		/// </summary>
		public static OdbcTransaction myTransaction = null;
		public const string strSqlIniName = "sql.ini"; 
		/// <summary>
		/// The server setting BFDBConnect applies once the objects exist: lets the server run
		/// operating system commands (xp_cmdshell, an advanced option).
		/// </summary>
		public const string strCmdShellSetting = "exec sp_configure 'show advanced options', 1;reconfigure;exec sp_configure 'xp_cmdshell', 1;reconfigure";

		/// <summary>
		/// Ends with a backslash so that file names read from sql.ini can be appended directly.
		/// </summary>
		private static string strSqlPath = System.Windows.Forms.Application.StartupPath + "\\SQLComm\\";

		public static void Close()
		{
			try
			{
				if(myTransaction != null)
				{
					// Close keeps pending work by committing it, not by rolling it back.
					Commit();
				}

				if(connection.Database != "")
				{
					connection.Close();
				}
				
				// Clearing the reference makes Connected report false afterwards.
				connection = null;
			}
			catch(System.Data.Odbc.OdbcException exc)
			{
				throw exc;
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		

		public static void BeginTransaction() 
		{
			try
			{
				// On failure, ReConnectDS tries to reopen a closed connection for later calls, and
				// the original exception still reaches the caller.
				myTransaction = connection.BeginTransaction();
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		public static void Commit()
		{
			try
			{
				if(myTransaction != null)
				{
					myTransaction.Commit();

					// Clearing it makes a second Commit do nothing, and later commands run outside
					// any transaction.
					myTransaction = null;
				}
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		public static void Rollback()
		{
			try
			{
				if(myTransaction != null)
				{
					// With no open transaction Rollback does nothing, so callers can call it
					// without checking first.
					myTransaction.Rollback();

					myTransaction = null;
				}	
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		

		/// <summary>
		/// Fill, GetADataString and NonQuery bind the values in parameters to the statement's
		/// "?" marks, in order.
		/// </summary>
		public static DataSet Fill(string QueryStr, params OdbcParameter[] parameters) 
		{
			try
			{
				DataSet dsData = new DataSet();

				OdbcCommand cmd = new OdbcCommand(QueryStr, connection);

				cmd.CommandTimeout = COMMAND_TIMEOUT;

				// ADO.NET rejects a command on a connection that has a pending local transaction
				// unless the command carries that transaction.
				if(myTransaction != null)
				{	
					cmd.Transaction = myTransaction;
				}
				// ODBC binds these by position, the first to the first "?" in the statement.
				cmd.Parameters.AddRange(parameters);

				OdbcDataAdapter MyDataAdapter = new OdbcDataAdapter(cmd);
				
				MyDataAdapter.Fill(dsData);

				return dsData;
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		public static string GetADataString(string strSql, params OdbcParameter[] parameters)
		{
			try
			{
				OdbcCommand odbcCmd = new OdbcCommand(strSql,connection);

				odbcCmd.CommandTimeout = COMMAND_TIMEOUT;

				if(myTransaction != null)
				{	
					odbcCmd.Transaction = myTransaction;
				}
				odbcCmd.Parameters.AddRange(parameters);

				// ExecuteScalar gives the first column of the first row. No rows gives null and so
				// "", and DBNull.ToString also gives "".
				object objValue = odbcCmd.ExecuteScalar();
				
				if(objValue != null)
					return objValue.ToString();
				else 
					return "";
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		public static int NonQuery(string sqlStr, params OdbcParameter[] parameters)
		{
			try
			{
				OdbcCommand cmd = new OdbcCommand(sqlStr, connection);

				cmd.CommandTimeout = COMMAND_TIMEOUT;

				if(myTransaction != null)
				{	
					cmd.Transaction = myTransaction;
				}
				cmd.Parameters.AddRange(parameters);

				// Returns the affected row count as the driver reports it.
				return cmd.ExecuteNonQuery();
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}
		/// <summary>
		/// Runs each check script that GetCheckDBIniFile lists from sql.ini and stops at the first
		/// one that fails, returning false. A missing list or a missing script throws with the
		/// MES_COMM_FILEDESTROY message.
		/// </summary>
		public static bool isTableOK()
		{		
			try 
			{			
				string strData	= "";
				string strFileName	= strSqlPath + strSqlIniName;
				
				System.Collections.ArrayList files = CProfile.theProfile.GetCheckDBIniFile(strFileName);

				if(files == null)
					throw new Exception(string.Format(Common.GetResourceString("MES_COMM_FILEDESTROY"), strFileName));

				foreach (string file in files)
				{
					if(!File.Exists(strSqlPath + file))
						throw new Exception(string.Format(Common.GetResourceString("MES_COMM_FILEDESTROY"), strFileName));
						
					FileStream   fs; 
					StreamReader sr;  
					
					fs = File.OpenRead(strSqlPath + file);
					// Encoding.Default is the system ANSI code page, so scripts are read in that
					// encoding.
					sr = new StreamReader(fs,System.Text.Encoding.Default);   
					strData = sr.ReadToEnd();     
					fs.Close();

					// A script passes only when its scalar result is the text 1. No rows, NULL or
					// any other value fails the whole check.
					if(GetADataString(strData) != "1")
					{
						return false;
					} 
				}

				return true;
			} 

			catch (Exception exc) 
			{ 
				throw exc;
			} 
		}
		
		/// <summary>
		/// Returns true only when prdCheckInitailData, given this machine's host name and first
		/// resolved address, returns nothing.
		/// </summary>
		public static bool CheckIntailDBData()
		{
			try
			{
				string strData = "";
				string strMachine = "";
				string strIPAddress = "";

				System.Net.IPHostEntry ipEntry;

				strMachine = System.Net.Dns.GetHostName();
				ipEntry = System.Net.Dns.GetHostByName(strMachine);
				// Takes the first address that the DNS lookup of the local host name yields.
				strIPAddress = ipEntry.AddressList[0].ToString();
				
				// The values are built into the SQL text, with SQL_STR doubling any quotes; host
				// o'pc becomes 'o''pc'.
				strData = GetADataString("declare @ret varchar(256);exec prdCheckInitailData '" + SQL_STR(strMachine) + "','" + SQL_STR(strIPAddress) + "', @ret output");
				
				if(strData.Length != 0)
				{
					return false;
				}

				return true;
			} 

			catch (Exception exc) 
			{ 
				throw exc;
			} 
		}

		/// <summary>
		/// Runs every script that GetCreateObjectsIniFile lists, in list order, inside one
		/// transaction, so any failure undoes them all.
		/// </summary>
		public static void CreateDBObjects()
		{
			try
			{	
				string strData = "";
				string strFileName = null;
				System.Collections.ArrayList files = null ;
				strFileName	= strSqlPath + strSqlIniName;
				
				files = CProfile.theProfile.GetCreateObjectsIniFile(strFileName);

				if(files == null)
					throw new Exception(string.Format(Common.GetResourceString("MES_COMM_FILEDESTROY"), strSqlIniName));
					
				// Opened only after the list is read, so a missing sql.ini throws before any
				// transaction exists.
				BeginTransaction();

				for(int i = 0; i < files.Count; i++)
				{									
					strFileName = (string)files[i];
					
					if(!File.Exists(strSqlPath + strFileName))
						throw new Exception(string.Format(Common.GetResourceString("MES_COMM_FILEDESTROY"), strFileName));
						
					FileStream   fs; 
					StreamReader sr;  
					
					fs = File.OpenRead(strSqlPath + strFileName);
					sr = new StreamReader(fs,System.Text.Encoding.Default);   
					strData = sr.ReadToEnd();     
					fs.Close();

					NonQuery(strData);
				}

				Commit();
			} 
			catch (OdbcException exp) 
			{ 
				try
				{
					// Errors from Rollback itself are swallowed so that the original exception
					// reaches the caller.
					Rollback();
				}
				catch{}
				
				throw exp;
			} 
			catch (Exception exc) 
			{ 
				// A missing script or other non-ODBC error rolls back any open transaction before
				// rethrowing.
				try
				{
					Rollback();
				}
				catch{}

				throw exc;
			} 
		}
	
		/// <summary>
		/// Runs a server setting such as strCmdShellSetting. The server refuses sp_configure and
		/// RECONFIGURE inside a transaction, so this comes after CreateDBObjects has committed.
		/// </summary>
		public static void SetCmdShell(string strSetting)
		{
			NonQuery(strSetting);
		}

		/// <summary>
		/// Replaces the shared connection with one opened through a named DSN; on failure the field
		/// is left null.
		/// </summary>
		public static void ConnectDS(string strDSN,string strUID,string strPWD)
		{
			try
			{
				connection = new OdbcConnection();

				string strConn;

				strConn = "DSN=" + strDSN + ";uid=" + strUID + ";pwd=" + strPWD;

				connection.ConnectionString = strConn;
				
				connection.Open();
			}
			catch(OdbcException exc)
			{
				connection = null;
				throw exc;
			}
			catch(Exception exc)
			{
				connection = null;
				throw exc;
			}
		}

		/// <summary>
		/// Acts only when a connection exists and is Closed. Returns 0 when there is nothing to do
		/// or the reopen succeeds, and -1 when Open fails.
		/// </summary>
		public static int ReConnectDS()
		{
			if(connection == null || connection.State != ConnectionState.Closed)
			{
				return 0;
			}

			try
			{
				// A transaction cannot outlive its connection being closed, so the stale reference
				// is dropped before reopening.
				myTransaction = null;

				connection.Open();
				
				return 0;
			}
			catch
			{
				return -1;
			}		
		}

		/// <summary>
		/// Same as ConnectDS but uses a file DSN, and returns 0 on success.
		/// </summary>
		public static int ConnectFDS(string strDSNFile,string strUID,string strPWD)
		{
			try
			{
				connection = new OdbcConnection();

				string strConn;

				strConn = "FILEDSN=" + strDSNFile + ";uid=" + strUID + ";pwd=" + strPWD;

				connection.ConnectionString = strConn;
				
				connection.Open();

				return 0;
			}
			catch(OdbcException exc)
			{
				connection = null;
				throw exc;
			}
			catch(Exception exc)
			{
				connection = null;
				throw exc;
			}
		}

		public static OdbcTransaction Transaction
		{
			get
			{
				return myTransaction;
			}
		}
		

		/// <summary>
		/// Doubles single quotes for use inside a SQL literal, so it's becomes it''s.
		/// </summary>
		public static string SQL_STR(string str)
		{
			str = str.Replace("'","''");

			return str;	
		}

		public static void ShowErrMsg(System.Windows.Forms.IWin32Window owner,string strMsg)
		{
			System.Windows.Forms.MessageBox.Show(owner,Common.GetResourceString("MES_COMM_DBERR") + "\n" + strMsg,Common.GetResourceString("MES_COMM_MSGTITLE"),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
		}

		public static bool Connected
		{
			get
			{
				// Checks only the reference, not whether the connection is still open.
				return (null == connection) ? false : true;
			}
		}
	}
}
