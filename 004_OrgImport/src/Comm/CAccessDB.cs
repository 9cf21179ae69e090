/*
 * Keeps one process-wide ODBC connection and at most one pending transaction in static fields.
 * Callers connect with ConnectDS (named DSN) or ConnectFDS (file DSN) and may call
 * BeginTransaction. They run Fill for result sets or NonQuery for changes, then Commit or
 * Rollback, and finally Close. Fill and NonQuery echo each statement to the console and enlist in
 * the pending transaction. When a transaction or command call fails, ReConnectDS tries to reopen a
 * closed connection before the same exception object is rethrown.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Odbc;

namespace OrgImport.Comm
{
	public class CAccessDB
	{
		public const int COMMAND_TIMEOUT = 2000;//2000單位秒
		/// <summary>
		/// Shared by every method here; ConnectDS and ConnectFDS replace it, while Close and a
		/// failed connect set it to null.
		/// </summary>
		public static OdbcConnection connection = null;
		/// <summary>
		/// Non-null only between BeginTransaction and Commit, Rollback, Close or a successful
		/// reopen in ReConnectDS. ADO.NET requires commands on a connection with a pending
		/// transaction to carry that transaction, which is why Fill and NonQuery attach it.
		/// </summary>
		public static OdbcTransaction myTransaction = null;
		public const string strSqlIniName = "sql.ini";
		private static string strSqlPath = Application.StartupPath + @"\SQLComm\";

		/// <summary>
		/// A pending transaction is committed here, not rolled back, so call Rollback first to
		/// discard its work; afterwards Connected reports false.
		/// </summary>
		public static void Close()
		{
			try
			{
				if (myTransaction!=null)
				{
					Commit();
				}
				if (connection.Database!="")
				{
					connection.Close();
				}
				connection = null;
			}
			catch(OdbcException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(e);
			}
		}

		public static void BeginTransaction()
		{
			try
			{
				myTransaction = connection.BeginTransaction();
			}
			catch(Exception e)
			{
				ReConnectDS();
				throw(e);
			}
		}

		public static void Commit()
		{
			try
			{
				if (myTransaction != null)
				{
					myTransaction.Commit();
					myTransaction = null;
				}
			}
			catch(Exception e)
			{
				ReConnectDS();
				throw(e);
			}
		}

		public static void Rollback()
		{
			try
			{
				if (myTransaction != null)
				{
					myTransaction.Rollback();
					myTransaction = null;
				}
			}
			catch(Exception e)
			{
				ReConnectDS();
				throw(e);
			}
		}

		/// <summary>
		/// The values in parameters are bound to the statement's "?" marks, in order.
		/// </summary>
		public static DataSet Fill(string QueryStr, params OdbcParameter[] parameters)
		{
            Console.WriteLine(QueryStr);
			try
			{
				DataSet Result = new DataSet();	
				OdbcCommand myCommand = new OdbcCommand(QueryStr,connection);
				myCommand.CommandTimeout = COMMAND_TIMEOUT;			 
 			   	if(myTransaction != null)
					myCommand.Transaction = myTransaction;
				myCommand.Parameters.AddRange(parameters);

				OdbcDataAdapter myAdapter = new OdbcDataAdapter(myCommand);
				myAdapter.Fill(Result);
				return Result;
			}
			catch(Exception e)
			{
				// The connection is reopened only if it has dropped to Closed, which also forgets
				// the transaction; the caller still receives the exception.
				ReConnectDS();
				throw(e);
			}
		}
	
		public static int NonQuery(string sqlStr, params OdbcParameter[] parameters)
		{			
            Console.WriteLine(sqlStr);
			try
			{
				OdbcCommand _sqlCommand = new OdbcCommand(sqlStr,connection);
				_sqlCommand.CommandTimeout = COMMAND_TIMEOUT;			
				if (myTransaction != null)
					_sqlCommand.Transaction = myTransaction;
				_sqlCommand.Parameters.AddRange(parameters);
				// Returns the affected row count reported by the driver.
				return _sqlCommand.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				ReConnectDS();
				throw(e);
			}
		}	

		public static void ConnectDS(string strDSN, string strUID, string strPWD)
		{
			try
			{
                connection = new OdbcConnection();
				string StrConn = "DSN=" + strDSN + ";uid=" + strUID + ";pwd=" + strPWD;
				connection.ConnectionString = StrConn;
				connection.Open();				
			}				
			catch(OdbcException e)
			{
				connection = null;
				throw(e);
			}			
			catch(Exception e)
			{
				connection = null;
				throw(e);
			}
		}//void ConnectDS

		public static int ReConnectDS()
		{
			// Returns -1 only when reopening fails; a null or still-open connection is left alone
			// and reports 0. The callers in this class ignore the result.
			if (connection!=null && connection.State== ConnectionState.Closed)
			{
				try
				{
					myTransaction = null;
					connection.Open();
					return 0;
				}
				catch
				{
					return -1;
				}
			}
			return 0;
		}//void ReConnectDS

		public static int ConnectFDS(string strDSNFile, string strUID, string strPWD)
		{
			try
			{
				connection = new OdbcConnection();
				string StrConn = "FILEDSN=" + strDSNFile + ";uid=" + strUID + ";pwd=" + strPWD;
				connection.ConnectionString = StrConn;
				connection.Open();
				return 0;
			}				
			catch(OdbcException e)
			{
				connection = null;
				throw(e);
			}			
			catch(Exception e)
			{
				connection = null;
				throw(e);
			}
		}//void ConnectFDS


		/// <summary>
		/// Tests only that a connection object exists, not its State, so it stays true after the
		/// link drops until Close runs.
		/// </summary>
		public static bool Connected
		{
			get
			{
				if(connection == null)
					return false;
				else
					return true;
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
			// Doubles single quotes so the text can sit inside a quoted SQL literal, e.g. it's
			// becomes it''s.
			str = str.Replace("'","''");
			return str;
		}

        public static void ShowErrMsg(IWin32Window owner, string strMsg)
        {
            MessageBox.Show(owner, Properties.Resources.MSG_COMM_DBERR + "\n" + strMsg,
                Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
	}
}
