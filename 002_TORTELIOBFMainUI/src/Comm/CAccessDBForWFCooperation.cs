/*
 * Runs SQL through its own static ODBC connection and transaction, separate from CAccessDB's, so
 * the two can be connected to different data sources at the same time. ConnectDS or ConnectFDS
 * must open the connection before Fill, GetADataString or NonQuery are used. Each of those builds
 * a command, enlists it in the open transaction if there is one, and on error calls ReConnectDS
 * before rethrowing. Commands take SQL text only; this class has no parameter binding and no
 * script runner.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// Summary description for DataBase.
	/// </summary>
	public class CAccessDBForWFCooperation
	{
		public CAccessDBForWFCooperation()
		{

		}
		public const int COMMAND_TIMEOUT = 2000;

		/// <summary>
		/// Null until ConnectDS or ConnectFDS succeeds, and again after Close or a failed connect.
		/// </summary>
		public static OdbcConnection connection = null;
		/// <summary>
		/// Set by BeginTransaction and cleared by Commit, Rollback or ReConnectDS.
		/// </summary>
		public static OdbcTransaction myTransaction = null;
		public const string strSqlIniName = "sql.ini"; 

		private static string strSqlPath = System.Windows.Forms.Application.StartupPath + "\\SQLComm\\";

		public static void Close()
		{
			try
			{
				if(myTransaction != null)
				{
					// Open work is committed before the connection closes.
					Commit();
				}

				if(connection.Database != "")
				{
					connection.Close();
				}
				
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
				// Replaces any earlier reference; a failure still tries to reopen a closed
				// connection before rethrowing.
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
					myTransaction.Rollback();

					// Cleared so that a repeated Rollback or Commit becomes a no-op.
					myTransaction = null;
				}	
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}

		public static DataSet Fill(string QueryStr) 
		{
			try
			{
				DataSet dsData = new DataSet();

				OdbcCommand cmd = new OdbcCommand(QueryStr, connection);

				cmd.CommandTimeout = COMMAND_TIMEOUT;

				if(myTransaction != null)
				{	
					// A connection with a pending transaction accepts only commands that carry it.
					cmd.Transaction = myTransaction;
				}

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

		public static string GetADataString(string strSql)
		{
			try
			{
				OdbcCommand odbcCmd = new OdbcCommand(strSql,connection);

				odbcCmd.CommandTimeout = COMMAND_TIMEOUT;

				if(myTransaction != null)
				{	
					odbcCmd.Transaction = myTransaction;
				}

				// No rows gives null and so ""; a DBNull value also becomes "" through ToString.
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

		public static int NonQuery(string sqlStr)
		{
			try
			{
				OdbcCommand cmd = new OdbcCommand(sqlStr, connection);

				cmd.CommandTimeout = COMMAND_TIMEOUT;

				if(myTransaction != null)
				{	
					cmd.Transaction = myTransaction;
				}

				// Returns the driver's affected-row count.
				return cmd.ExecuteNonQuery();
			}
			catch(Exception exc)
			{
				ReConnectDS();
				throw exc;
			}
		}
	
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

		public static int ReConnectDS()
		{
			// Nothing to reopen unless a connection exists and has closed; both no-op and success
			// return 0.
			if(connection == null || connection.State != ConnectionState.Closed)
			{
				return 0;
			}

			try
			{
				myTransaction = null;

				connection.Open();
				
				return 0;
			}
			catch
			{
				// A failed reopen is reported as -1 rather than thrown.
				return -1;
			}		
		}

		public static int ConnectFDS(string strDSNFile,string strUID,string strPWD)
		{
			try
			{
				// On any failure below the field is reset to null, so Connected reports false.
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

		public static string SQL_STR(string str)
		{
			// Quotes are doubled for SQL literals: a'b becomes a''b.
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
				// True whenever a connection object is held, whether or not it is open.
				return (null == connection) ? false : true;
			}
		}
	}
}
