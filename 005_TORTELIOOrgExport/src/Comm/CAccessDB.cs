using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;

namespace TORTELIO.OrgExport.Comm
{
	/// <summary>
	/// ODBC でアクセスするためのクラス
	/// </summary>
	public class CAccessDB
	{
		/// <summary>
		/// データベースとの接続オブジェクト
		/// </summary>
		public static OdbcConnection connection = null;
		/// <summary>
		/// トランザクション
		/// </summary>
		public static OdbcTransaction myTransaction = null;	
		/// <summary>
		/// Command のタイムアウト
		/// </summary>
		public const int COMMAND_TIMEOUT = 2000;
		/// <summary>
		/// sql情報ファイル
		/// </summary>
		public const string strSqlIniName = "sql.ini";
		/// <summary>
		/// SQL：.iniファイルパス
		/// </summary>
		private static string strSqlPath = Application.StartupPath + "\\SQLComm\\";
		/// <summary>
		/// サーバ接続を切る。
		/// </summary>
		public static void Close()
		{
			// Requires a successful ConnectDS or ConnectFDS first; connection must not be null
			// here.
			try
			{
				if (null != myTransaction)
				{
					// A pending transaction is committed, not rolled back, when the connection is
					// closed.
					Commit();
				}
				if ( ""  != connection.Database )
				{
					connection.Close();
				}
				connection = null;
			}
			catch(OdbcException oe)
			{
				throw oe;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// トランザクションを開始する。
		/// </summary>
		public static void BeginTransaction()
		{
			try
			{
				myTransaction = connection.BeginTransaction();
			}
			catch( Exception e)
			{
				// The reconnect result is ignored; the caller always receives the original
				// exception.
				ReConnectDS();
				throw e;
			}
		}
		/// <summary>
		/// トランザクションをコミットする。
		/// </summary>
		public static void Commit()
		{
			try
			{
				if(null!=myTransaction)
				{
					myTransaction.Commit();
					myTransaction=null;
				}
			}
			catch( Exception e)
			{
				ReConnectDS();
				throw e;
			}
		}
		/// <summary>
		/// トランザクション中に更新した内容をロールバックする。
		/// </summary>
		public static void Rollback()
		{
			try
			{
				if(null!=myTransaction)
				{
					myTransaction.Rollback();
					myTransaction=null;
				}
			}
			catch( Exception e)
			{
				ReConnectDS();
				throw e;
			}
		}
		/// <summary>
		/// DataSetを作成する。
		/// </summary>
		/// <param name="QueryStr">
		/// クエリ文
		/// </param>
		/// <returns>DataSet</returns>
		public static System.Data.DataSet Fill( string QueryStr)
		{
			try
			{
				DataSet DS = new DataSet();
				OdbcCommand myCommand = new OdbcCommand(QueryStr,connection);
				// CommandTimeout is in seconds, so 2000 allows about 33 minutes per query.
				myCommand.CommandTimeout=COMMAND_TIMEOUT;
				// While a local transaction is pending, a command must be enlisted in it or
				// execution throws.
				if(null!=myTransaction) myCommand.Transaction = myTransaction;
				OdbcDataAdapter myAdapter = new OdbcDataAdapter(myCommand);
				myAdapter.Fill(DS);
				return DS;
			}
			catch( Exception e)
			{
				ReConnectDS();
				throw e;
			}
		}
		/// <summary>
		/// データベースの指定したDSNのセットを開く
		/// </summary>
		/// <param name="strDSN">
		///		DSN名。
		/// </param>
		/// <param name="strUid">
		///		ユーザID
		/// </param>
		/// <param name="strPwd">
		///		パスワード
		/// </param>
		public static void ConnectDS(string strDSN,string strUID, string strPWD)
		{
			string strCon;
			try
			{
				connection = new OdbcConnection();
				strCon = "DSN="+strDSN+";uid="+strUID+";pwd="+strPWD;
				connection.ConnectionString = strCon;
				connection.Open();
			}
			catch(OdbcException e)
			{
				// Reset so that Connected reports false after a failed open.
				connection = null;
				throw e;
			}
			catch( Exception e)
			{
				connection=null;
				throw e;
			}
		}
		/// <summary>
		///	データベースセットへ再接続する。
		/// </summary>
		/// <returns>
		///	０＝成功、−１＝失敗
		/// </returns>
		public static int ReConnectDS()
		{
			// 作成されたセット情報がない場合は何もしない
			if(null != connection )
			{
				if (System.Data.ConnectionState.Closed == connection.State)
				{
					try
					{
						// The transaction belonged to the connection that closed and cannot go on
						// after reopening, so the reference is dropped.
						myTransaction=null;
						connection.Open();
					}
					catch
					{
						return -1;
					}
				}
				else
				{
					// An open connection is left as is. 0 is also returned when no connection
					// exists, so -1 means only a failed reopen.
					return 0;
				}
			}
			// 成功
			return 0;
		}			
		/// <summary>
		/// データベースセットを作る
		/// </summary>
		/// <param name="strDSNFile">
		///		DSNファイル名。
		/// </param>
		/// <param name="strUid">
		///		ユーザID
		/// </param>
		/// <param name="strPwd">
		///		パスワード
		/// </param>
		/// <returns>
		///	０＝成功、−１＝失敗
		/// </returns>
		public static int ConnectFDS(string strDSNFile,string strUID, string strPWD)
		{
			string strCon;
			try
			{
				connection = new OdbcConnection();
				strCon = "FILEDSN="+strDSNFile+";uid="+strUID+";pwd="+strPWD;
				connection.ConnectionString = strCon;
				connection.Open();
				// Failure surfaces as an exception, so 0 is the only value returned.
				return 0;
			}
			catch(OdbcException e)
			{
				connection = null;
				throw e;
			}
			catch( Exception e)
			{
				connection=null;
				throw e;
			}
		}
		///<summary>
		///トランザクションを参照する
		///</summary>
		public static System.Data.Odbc.OdbcTransaction Transaction
		{
			get
			{
				return myTransaction;
			}
		}
		/// <summary>
		/// SQL文字列中の「'」をエスケープする
		/// </summary>
		/// <param name="str">
		///　対象文字列。
		/// </param>
		/// <returns>
		///	エスケープ後の文字列
		/// </returns>
		public static string SQL_STR(string str)
		{
			//「'」を「''」に置き換え
			str = str.Replace("'", "''");
			// Example: it's becomes it''s, and the caller supplies the enclosing quotes. A null
			// argument throws.
			return  str;
		}
		///<summary>
		///DBエラー発生時のメッセージボックスを表示する
		///</summary>
		/// <param name="owner">System.Windows.Forms.IWin32Window</param>
		/// <param name="strMsg">string</param>
		public static void ShowErrMsg(IWin32Window owner, string strMsg)
		{
			// The resource text goes on its own line above the driver message.
			System.Windows.Forms.MessageBox.Show(owner, Common.GetResourceString("MES_COMM_DBERR") + "\n" + strMsg
				, Common.GetResourceString("MES_COMM_TITLE")
				, System.Windows.Forms.MessageBoxButtons.OK
				, System.Windows.Forms.MessageBoxIcon.Warning);
		}
		public static bool Connected
		{
			get
			{
				// True only means a connection object exists. After a failed ReConnectDS it may
				// still be closed.
				return  null != connection;
			}
		}
	}
}
