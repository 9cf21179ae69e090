/*
 * Runs a desktop import that loads eight CSV files from a chosen folder and writes them into an
 * ODBC database in one transaction, either as a fresh load or as an update. The OK handler first
 * has CheckValues validate the inputs, which calls CheckExistFile to record in ImportTableCount
 * which files are present; it then connects, and ReadFromCSV fills the static row lists and checks
 * each row's field count. Two threads then start: ThreadMain reconnects, opens a transaction and
 * runs NewImport or UPdateImport table by table, while ThreadProgress has the UI thread show an
 * IBPRG dialog and feeds it prgValue every 50 ms. The worker reports the outcome through
 * IBPRG.bCloseFlag: 1 after commit, 2 after rollback or an error. Closing the form shows and
 * activates the window whose handle is in parHandle and posts that window a message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Threading;
using System.IO;

using OrgImport.CsvHelper;
using OrgImport.Comm;

using Microsoft.VisualBasic.Compatibility.VB6;

namespace OrgImport
{
    public partial class OrgImport : Form
    {

        // DBインポート設定
        public static List<List<string>> DeptList = new List<List<string>>();
        /// <summary>
        /// Each list holds one inner list of field strings per CSV record. ReadFromCSV replaces all
        /// eight with new empty lists on every run before reading, and the import steps pass them
        /// to the matching SetData calls.
        /// </summary>
        public static List<List<string>> MemberList = new List<List<string>>();
        public static List<List<string>> AttachList = new List<List<string>>();
        public static List<List<string>> ComputerList = new List<List<string>>();
        public static List<List<string>> PolicyList = new List<List<string>>();
        public static List<List<string>> UserList = new List<List<string>>();
        public static List<List<string>> ClassList = new List<List<string>>();
        public static List<List<string>> ClassUserList = new List<List<string>>();

        // ODBC設定
        private string strDSNName = "";
        /// <summary>
        /// These three start with registry values in the constructor. btnOK_Click overwrites them
        /// with the text box contents once CheckValues passes, so ConnectDB uses what was on screen
        /// when OK was pressed.
        /// </summary>
        private string strDBUserID = "";
        private string strDBPassword = "";

        /// <summary>
        /// Window handle that OrgImport_FormClosing shows, brings to the foreground and posts a
        /// message to. It is public and static so it can be set from outside the form, and its
        /// initial value is 0.
        /// </summary>
        public static int parHandle = 0;

        /// <summary>
        /// btnOK_Click creates an instance here, but ShowProcessBar replaces it with the instance
        /// it actually shows and sets it back to null once ShowDialog returns.
        /// </summary>
        private IBPRG PG = null;

        /// <summary>
        /// Matches the signature of IBPRG.Increase: it takes the current progress value and returns
        /// a bool, and ThreadProgress keeps polling while that bool is true.
        /// </summary>
        private delegate bool IncreaseHandle(int nValue);
        /// <summary>
        /// Assigned only inside ShowProcessBar on the UI thread. ThreadProgress sets it to null and
        /// then waits until it is non-null, which is how the two threads agree that the dialog
        /// exists.
        /// </summary>
        private OrgImport.IncreaseHandle myIncrease = null;
        /// <summary>
        /// The worker thread advances this counter and ThreadProgress reads it. In new mode it goes
        /// from 0 to 10 after the CSV read, rises by 10 after each of the eight NewImport steps to
        /// reach 90, and reaches 100 after commit. In update mode UPdateImport adds nothing, so it
        /// goes from 10 to 20.
        /// </summary>
        private int prgValue = 0;

        /// <summary>
        /// Each row of the matching CSV must have exactly this many fields, and ReadFromCSV rejects
        /// the whole run if any row differs. COMPUTERItemCount is also used as the step of 10 added
        /// to prgValue.
        /// </summary>
        private const int DeptItemCount = 11;
        private const int MBRItemCount = 5;
        private const int ATTItemCount = 5;
        private const int POLItemCount = 5;
        private const int CLASSItemCount = 7;
        private const int COMPUTERItemCount = 10;
        private const int USERItemCount = 9;
        private const int CLASSUSERItemCount = 6;
        /// <summary>
        /// Maps each CSV file name resource to whether that file was found. CheckExistFile fills it
        /// and ReadFromCSV indexes it directly, so CheckExistFile must have run first or the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, bool> ImportTableCount = new Dictionary<string, bool>();

        // DLL API
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(int hWnd, uint msg, int wParam, int lParam);
        /// <summary>
        /// Within this class these Win32 calls are used only by OrgImport_FormClosing, to hand the
        /// window in parHandle back to the front.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr handle, int command);
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr handle);


        /// <summary>
        /// 
        /// </summary>
        public OrgImport()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            //6.0でのINI情報取得
            strDSNName = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DSNName", "");
            strDBUserID = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DBUserID", "");
            strDBPassword = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DBPWD", "");

            // The registry values are placed in the text boxes so the user can edit the data
            // source, user and password before pressing OK.
            txtBoxODBCResource.Text = strDSNName;
            txtBoxUser.Text = strDBUserID;
            txtBoxPwd.Text = strDBPassword;
            // New mode is preselected, so unless the user changes it the run is a fresh load, and
            // that requires all eight CSV files.
            radNew.Checked = true;
            dirCSV.SelectedIndex = 0;
        }

        
        /// <summary>
        /// [キャンセル]ボタンクリック押下時のイベント
        /// </summary> 
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so Cancel also runs the parent-window handoff in
            // OrgImport_FormClosing.
            Close();
        }
        /// <summary>
        /// [OK]ボタンクリック押下時のイベント
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Runs on the UI thread. It validates, asks the user to confirm, connects, loads every
            // CSV into the static lists and only then starts the two threads. It returns right
            // after starting them, so the import itself finishes after this handler has exited.
            SysLog.Info("btnOK_Click IN.");
            string title = Properties.Resources.MSG_COMM_TITLE;
            string msg = "";

            // Progress restarts from zero on every press so a second run does not continue the
            // previous count.
            prgValue = 0;
            PG = new IBPRG();

            //チェック条件
            if (CheckValues() == false)
            {
                // CheckValues has already shown the reason in a message box, so this path only
                // writes the log.
                SysLog.Info(Properties.Resources.MSG_CHECK_FAIL);
                SysLog.Info("btnOK_Click OUT.");
                return;
            }
            SysLog.Info(Properties.Resources.MSG_CHECK_OK);
            // Text box values are copied only after validation and replace the registry values
            // read in the constructor. ConnectDB, here and again in ThreadMain, uses these fields.
            strDSNName = txtBoxODBCResource.Text;
            strDBUserID = txtBoxUser.Text;
            strDBPassword = txtBoxPwd.Text;

            if (radNew.Checked == true)
            {
                // The new-mode confirmation joins two resource strings with a newline. Only a
                // Cancel answer stops the run.
                msg = Properties.Resources.MSG_PRECOMMENT_NEW1 + "\n" + Properties.Resources.MSG_PRECOMMENT_NEW2;
                DialogResult dr = MessageBox.Show(msg, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                {
                    SysLog.Info("btnOK_Click OUT.");
                    return;
                }
            }
            // The two mode checks are separate ifs, but both radio buttons sit in one group box
            // and so exclude each other, which means at most one prompt appears.
            if (radUpdate.Checked == true)
            {
                msg = Properties.Resources.MSG_PRECOMMENT_UPDATE;
                DialogResult dr = MessageBox.Show(msg, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                {
                    SysLog.Info("btnOK_Click OUT.");
                    return;
                }
            }

	        try
            {            
                // The wait cursor covers connecting and reading the CSVs. The finally block resets
                // it to Arrow on every path out of the try.
                Cursor.Current = Cursors.WaitCursor;

	            //DB接続
                if (ConnectDB() == false)
		        {
			        SysLog.Info(Properties.Resources.MSG_DB_CONNECTFAIL);
			        Cursor.Current = Cursors.Arrow;
			        SysLog.Info("btnOK_Click OUT.");
			        return;
		        }
                // This connection tests the settings before any thread starts; ThreadMain connects
                // again on its own before it opens the transaction.
                SysLog.Info(Properties.Resources.MSG_DB_CONNECT_OK);

                // CSV読み込み
                //
                if (ReadFromCSV() == false)
                {
                    // ReadFromCSV has already shown or logged its own messages, so this path only
                    // restores the cursor and leaves.
                    Cursor.Current = Cursors.Arrow;
                    SysLog.Info("btnOK_Click OUT.");
                    return;
                }
                // The first step of 10 marks the CSV read as done before the progress dialog
                // appears.
                prgValue = COMPUTERItemCount;
                SysLog.Info(Properties.Resources.MSG_COMM_CSV_READ_OK);


                // objWork1 drives the progress dialog and objWork2 does the import. Both are
                // default foreground threads and neither is joined, so their results reach the
                // user only through IBPRG.bCloseFlag and the log.
                Thread objWork1, objWork2;
                // プログレスバースレッド開始
                objWork1 = new Thread(new ThreadStart(ThreadProgress));
                // The progress thread starts first. It posts ShowProcessBar to this UI thread,
                // which can run it only after this handler returns.
                objWork1.Start();
                
                // インポート処理スレッド開始
                objWork2 = new Thread(new ThreadStart(ThreadMain));
                objWork2.Start();
                
                Cursor.Current = Cursors.Arrow;

            }
            catch (Exception ex)
            {
                // An exception from connecting, reading or starting the threads sets the dialog
                // flag to 2 and shows the database error text together with the exception message.
                IBPRG.bCloseFlag = 2;
                Cursor.Current = Cursors.Arrow;
                msg = Properties.Resources.MSG_COMM_DBERR + ex.Message;
		        Comm.Common.ShowErrorMsg(this.Owner, msg);
                SysLog.Info("btnOK_Click OUT.");
                return;
            }
	        finally
	        {
		        Cursor.Current = Cursors.Arrow;
	        }
            SysLog.Info("btnOK_Click OUT.");
        }
        /// <summary>
        /// 対象テーブルのCSVファイルが存在しているか確認する
        /// </summary>
        private bool CheckExistFile()
        {
            // Looks for each of the eight CSV files directly under dirCSV.Path and records the
            // result in ImportTableCount. In new mode the first missing file ends the check with
            // false, and later files are not recorded. In update mode a missing file is recorded
            // as false and the check goes on, failing only when none of the eight exists. Its
            // results feed ReadFromCSV.
            SysLog.Info("CheckExistFile IN.");
            // A backslash is appended before each file name, so a directory of C:\data gives
            // C:\data\ followed by the resource file name.
            string path = dirCSV.Path + "\\";
            string str = "";
            // Cleared on each check so entries from an earlier press, possibly for another folder,
            // do not carry over.
            ImportTableCount.Clear();

            // 部署
            str = path + Properties.Resources.CSV_DEPARTMENT_FILE_NAME;
            bool fileresult;
            fileresult = System.IO.File.Exists(str);

            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_NO_DATA);
                // The missing file is logged and recorded as false before the mode decides whether
                // to stop; every file below follows the same pattern.
                ImportTableCount[Properties.Resources.CSV_DEPARTMENT_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_DEPARTMENT_FILE_NAME] = true;
            }
            // メンバー
            str = path + Properties.Resources.CSV_MEMBER_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_MEMBER_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_MEMBER_FILE_NAME] = true;
            }
            // 添付ファイル
            str = path + Properties.Resources.CSV_ATTACHED_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_ATTACHED_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_ATTACHED_FILE_NAME] = true;
            }
            // コンピュータ

            str = path + Properties.Resources.CSV_COMPUTER_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_COMPUTER_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_COMPUTER_FILE_NAME] = true;
            }
            // ポリシー
            str = path + Properties.Resources.CSV_POLICY_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_POLICY_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_POLICY_FILE_NAME] = true;
            }
            // ユーザー
            str = path + Properties.Resources.CSV_USER_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_USER_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_USER_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_USER_FILE_NAME] = true;
            }
            // クラステーブル
            str = path + Properties.Resources.CSV_CLASSTABLE_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_CLASSTABLE_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_CLASSTABLE_FILE_NAME] = true;
            }
            // クラスユーザー
            str = path + Properties.Resources.CSV_CLASSUSER_FILE_NAME;
            fileresult = System.IO.File.Exists(str);
            if (fileresult == false)
            {
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_NO_DATA);
                ImportTableCount[Properties.Resources.CSV_CLASSUSER_FILE_NAME] = false;
                // 新規作成モードの場合
                if (radNew.Checked == true)
                {
                    SysLog.Info("CheckExistFile OUT.");
                    return false;
                }
            }
            else
            {
                ImportTableCount[Properties.Resources.CSV_CLASSUSER_FILE_NAME] = true;
            }
            // Update mode needs at least one file. For example, if only the member CSV exists,
            // ContainsValue(true) holds and the check passes with only that table marked for
            // reading.
            if (ImportTableCount.ContainsValue(true) == false && radUpdate.Checked == true)
            {
                SysLog.Info("CheckExistFile OUT.");
                return false;
            }
            // 新規作成モードかつインポート確認対象フィアルが存在しない場合
            else if (ImportTableCount.ContainsValue(false) == true && radNew.Checked == true)
            {
                SysLog.Info("CheckExistFile OUT.");
                return false;
            }
            SysLog.Info("CheckExistFile OUT.");
            return true;
        }
        /// <summary>
        /// DB接続
        /// </summary>
        private bool ConnectDB()
        {
            SysLog.Info("ConnectDB IN.");
	        // This check uses the values taken from the text boxes when OK was pressed.
	        // An empty user ID fails here, while an empty password is allowed.
	        if (strDSNName.Length == 0 || strDBUserID.Length == 0)
            {
                Comm.Common.ShowErrorMsg(this.Owner, Properties.Resources.MSG_COMM_DBINFONULL);
                SysLog.Info("ConnectDB OUT.");
                return false;
            }
	        try
	        {
		        // Opens the data source through CAccessDB. No connection object is kept on this
		        // form, and the later static CAccessDB transaction calls in ThreadMain rely on
		        // this call.
		        CAccessDB.ConnectDS(strDSNName, strDBUserID, strDBPassword);
	        }
	        catch 
	        {
                // Any exception from ConnectDS lands here. Only a fixed connection-failure message
                // is shown, and the exception itself is not logged.
                Comm.Common.ShowErrorMsg(this.Owner, Properties.Resources.MSG_COMM_DBCONNECTFAIL);
                SysLog.Info("ConnectDB OUT.");
                return false;
            }
            SysLog.Info("ConnectDB OUT.");
            return true;
        }

        /// <summary>
        /// CSV部分読み込みサブ関数
        /// </summary> 
        /// <param name="FilePath">文件路劲</param>
        private List<List<string>> _ReadFromCSV(string FilePath)
        {
            // Reads every record of one CSV file with CsvReader using Encoding.Default and returns
            // one entry per record. An empty file gives an empty list. Any exception is logged
            // with the path and the message and turns into a null result, which ReadFromCSV
            // reports as a read error.
            List<List<string>> CSVList = new List<List<string>>();
            try
            {
                CSVList = new List<List<string>>();
                // The using block disposes the reader even when reading throws midway.
                using (CsvReader reader = new CsvReader(FilePath, Encoding.Default))
                {
                    while (reader.ReadNextRecord())
                    {
                        // The record's Fields value is stored as that row; ReadFromCSV later
                        // compares its Count with the expected item count for the table.
                        CSVList.Add(reader.Fields);
                    }
                }
            }
            catch (Exception e)
            {
                SysLog.Error(FilePath + Properties.Resources.MSG_COMM_CSV_READ_ERR);
                SysLog.Error(e.Message);
                return null;
            }
            return CSVList;
        }
        /// <summary>
        /// CSV読み込み
        /// </summary>
        private bool ReadFromCSV()
        {
            // Fills the eight static lists from the files that CheckExistFile marked as present,
            // then checks that every row in every list has its table's exact field count. A read
            // error shows a message and an empty file is logged; both set result to false, but
            // reading goes on with the next file. A row with the wrong field count shows a message
            // and returns false at once. In update mode the method returns true once the field
            // counts pass, whatever result holds, so there an empty file that exists does not stop
            // the import.
            SysLog.Info("ReadFromCSV IN.");
	        string path="";
            bool result=true;
            // Every list is reset first, so a table whose file is absent is imported from an empty
            // list and not from data left by an earlier run.
            DeptList = new List<List<string>>();
            MemberList = new List<List<string>>();
            AttachList = new List<List<string>>();
            ComputerList = new List<List<string>>();
            PolicyList = new List<List<string>>();
            UserList = new List<List<string>>();
            ClassList = new List<List<string>>();
            ClassUserList = new List<List<string>>();
            // 読み込みCSV対象フィアルのパス取得
            if (ImportTableCount[Properties.Resources.CSV_DEPARTMENT_FILE_NAME] == true)
            {
                // 部署
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_DEPARTMENT_FILE_NAME;
                // A list is only replaced when its file exists. Otherwise it stays the empty list
                // set at the start of this method.
                DeptList = _ReadFromCSV(path);
                // 部署CSVファイルが見つかりません。
                if (DeptList == null)
                {
                    // A null list means _ReadFromCSV caught an exception while reading this file.
                    MessageBox.Show(
                        Properties.Resources.MSG_DEPARTMENT_CSV_READ_ERR,
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (DeptList.Count == 0)
                {
                    // An existing but empty file is only logged here; in new mode it still fails
                    // the method through result.
                    SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_MEMBER_FILE_NAME] == true)
            {
                // ユーザー
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_MEMBER_FILE_NAME;
                MemberList = _ReadFromCSV(path);
                // ユーザーCSVファイルが見つかりません。
                if (MemberList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_MEMBER_CSV_READ_ERR,
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (MemberList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_ATTACHED_FILE_NAME] == true)
            {
                // 添付ファイル
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_ATTACHED_FILE_NAME;
                AttachList = _ReadFromCSV(path);
                // 添付ファイルCSVファイルが見つかりません。
                if (AttachList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_ATTACHED_CSV_READ_ERR,
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (AttachList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_COMPUTER_FILE_NAME] == true)
            {
                // コンピュータ
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_COMPUTER_FILE_NAME;
                ComputerList = _ReadFromCSV(path);
                // コンピュータCSVファイルが見つかりません。
                if (ComputerList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_COMPUTER_CSV_READ_ERR,
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (ComputerList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_NO_DATA);
                    result = false;
                }
            }

            if (ImportTableCount[Properties.Resources.CSV_POLICY_FILE_NAME] == true)
            {
                // ポリシー
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_POLICY_FILE_NAME;
                PolicyList = _ReadFromCSV(path);
                // ポリシーCSVファイルが見つかりません。
                if (PolicyList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_POLICY_CSV_READ_ERR,
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (PolicyList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_POLICY_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_USER_FILE_NAME] == true)
            {
                // ユーザー
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_USER_FILE_NAME;
                UserList = _ReadFromCSV(path);
                // ユーザーCSVファイルが見つかりません。
                if (UserList == null)
                {
                    MessageBox.Show(
                       Properties.Resources.MSG_USER_CSV_READ_ERR,
                       Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (UserList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_USER_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_CLASSTABLE_FILE_NAME] == true)
            {
                // クラステーブル
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_CLASSTABLE_FILE_NAME;
                ClassList = _ReadFromCSV(path);
                // クラステーブルCSVファイルが見つかりません。
                if (ClassList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_CLASS_CSV_READ_ERR, 
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (ClassList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_CLASS_CSV_NO_DATA);
                    result = false;
                }
            }
            if (ImportTableCount[Properties.Resources.CSV_CLASSUSER_FILE_NAME] == true)
            {
                // クラスユーザー
                path = dirCSV.Path + "\\" + Properties.Resources.CSV_CLASSUSER_FILE_NAME;
                ClassUserList = _ReadFromCSV(path);
                // クラスユーザーCSVファイルが見つかりません。
                if (ClassUserList == null)
                {
                    MessageBox.Show(
                        Properties.Resources.MSG_CLASSUSER_CSV_READ_ERR, 
                        Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    result = false;
                }
                else if (ClassUserList.Count == 0)
                {
                    SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_NO_DATA);
                    result = false;
                }
            }

	            // The field-count checks run over all eight lists. Tables whose file is absent
	            // have empty lists, so their loops do nothing. For example, a department row with
	            // 10 fields instead of 11 stops here with the department data error message.
	            for(int i=0;i<DeptList.Count;i++)
		            if (DeptList[i].Count !=DeptItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_DEPARTMENT_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
	            for(int i=0;i<MemberList.Count;i++)
		            if (MemberList[i].Count != MBRItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_MEMBER_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
	            for(int i=0;i<AttachList.Count;i++)
		            if (AttachList[i].Count !=ATTItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_ATTACHED_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
	            
	            for(int i=0;i<ComputerList.Count;i++)
		            if (ComputerList[i].Count !=COMPUTERItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_COMPUTER_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
	            for(int i=0;i<PolicyList.Count;i++)
		            if (PolicyList[i].Count !=POLItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_POLICY_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
	            for(int i=0;i<UserList.Count;i++)
		            if (UserList[i].Count !=USERItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_USER_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
	            for(int i=0;i<ClassList.Count;i++)
		            if (ClassList[i].Count !=CLASSItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_CLASS_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
	            for(int i=0;i<ClassUserList.Count;i++)
		            if (ClassUserList[i].Count!=CLASSUSERItemCount)
		            {
                        MessageBox.Show(
                            Properties.Resources.MSG_CLASSUSER_CSV_FILE_DATA_ERROR,
                            Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SysLog.Info("ReadFromCSV OUT.");
                        return false;
                    }
		
            // Update mode returns true here, before the OUT log line, whether or not result was
            // set to false above.
            if (radUpdate.Checked == true)
            {
                return true;
            }
            SysLog.Info("ReadFromCSV OUT.");
	        // New mode returns result, so any read error or empty file found above fails the run.
	        return result;
        }
        /// <summary>
        /// 入力文字列チェック
        /// </summary>
        private bool CheckValues()
        {
            // Runs the checks in a fixed order and stops at the first one that fails, showing its
            // message: CSV files first, then the import mode, then the data source name, user ID
            // and password, each of which must be non-empty. Because the file check comes first, a
            // missing file is reported even when the connection fields are blank too. The file
            // check also fills ImportTableCount, which ReadFromCSV needs.
            SysLog.Info("CheckValues IN.");
            //プロジェクトのタイトルを取得
            string title = Properties.Resources.MSG_COMM_TITLE;
            // CSVファイルが存在しないやつがある場合(CSVのパスを設定したときのみ)
            if (CheckExistFile() == false)
            {
                MessageBox.Show(
                            Properties.Resources.MSG_FRM_IMPORT_FILE_NOT_EXIST, 
                            title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                
                SysLog.Info("CheckValues OUT.");
                return false;
	        }
            //インポートモードが作成かアップテートか否か
	        if (radNew.Checked == false && radUpdate.Checked == false)
	        {
                // インポートモードが選択されていません。
                MessageBox.Show(
                    Properties.Resources.MSG_NEW_UPDATE_MODE_SELECT, 
                    title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                SysLog.Info("CheckValues OUT.");
                return false;
	        }
	        //ODBC設定が有るか否か
	        if (txtBoxODBCResource.Text == "") 
	        { 
                MessageBox.Show(
                            Properties.Resources.MSG_ODBC_RESOURCE_NAME_NONE,
                            title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                SysLog.Info("CheckValues OUT.");
                return false;
	        }
	        //ユーザー名設定が有るか否か
	        if (txtBoxUser.Text == "") 
	        { 
                MessageBox.Show(
                            Properties.Resources.MSG_USER_NAME_NONE, 
                            title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                SysLog.Info("CheckValues OUT.");
                return false;
	        }
	        //パスワード設定が有るか否か
	        if (txtBoxPwd.Text == "") 
	        { 
                MessageBox.Show(
                        Properties.Resources.MSG_PWD_NONE, 
                        title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                SysLog.Info("CheckValues OUT.");
                return false;
	        }
            SysLog.Info("CheckValues OUT.");
            return true;
        }
        /// <summary>
        /// [drvCSV_Change]
        /// </summary>
        private void driveListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            //6.0にてドライブを変更する
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Pointing the directory list at the chosen drive changes the folders offered for
                // the CSV path. Any exception from setting Path is shown with its message and
                // changes nothing else here.
                dirCSV.Path = drvCSV.Drive;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // The cursor is reset outside the try, so it returns to Default after both success and
            // failure.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// ImportDept
        /// </summary>
        public bool NewImport()
        {
            // Runs the eight table imports in a fixed order on the worker thread, inside
            // ThreadMain's transaction: department, member, attachment, policy, class, computer,
            // user and class user. Each step clears its importer, gives it its list and runs the
            // new-mode import. A return of -1 stops the whole run with false, 1 logs success, and
            // any other value logs failure but continues.
            SysLog.Info("NewImport IN.");
	        //GRインポートファイルを読み込んで、変数に代入	
	        //=========================================
	        int ret = 0;

	        // 部署インポート
            SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_START);
            ImportDeptSql.Dept_Clean();
            ImportDeptSql.Dept_SetData(DeptList);
	        // 部署コード最大値取得
            ImportDeptSql.Dept_GetMaxCODE(true);
	        // メンバーコード最大値取得
            ImportMBRSql.MBR_GetMaxCODE(true);
    
	        // Both maximum-code lookups run with true before this first step; UPdateImport makes
	        // the same calls with false.
	        ret = ImportDeptSql.Dept_New_Import_Step_1();
	        if (ret == -1) 
	        {
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
            } 
	        else if (ret == 1)
	        {
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_OK);
            }
	        else 
	        {
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_FAILED);
	        }
	        // Each finished step, including one logged as failed, advances progress by 10.
	        prgValue += COMPUTERItemCount;
	        

	        // メンバーインポート	
            SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_START);
            ImportMBRSql.MBR_Clean();
            ImportMBRSql.MBR_SetData(MemberList);

            ret = ImportMBRSql.MBR_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_OK);
	        }
	        else 
	        {
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_FAILED); 
	        }
	        prgValue += COMPUTERItemCount;

	        // 添付インポート	
            SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_START);
            ImportATTSql.ATT_Clean();
            ImportATTSql.ATT_SetData(AttachList);

            ret = ImportATTSql.ATT_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	
	        }
	        else if (ret == 1)
	        {
		        //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_OK);
	        }
	        else 
            { 
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_FAILED); 
	        }
	        prgValue += COMPUTERItemCount;

	        // ポリシーインポート	
            SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_START);
            ImportPOLSql.POL_Clean();
            ImportPOLSql.POL_SetData(PolicyList);
            
            ret = ImportPOLSql.POL_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_OK);
	        }
	        else
            { 
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_FAILED); 
	        }
	        prgValue += COMPUTERItemCount;
	        
	        // クラスインポート
            SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_START);
            ImportClassSql.CLASS_Clean();
            ImportClassSql.CLASS_SetData(ClassList);
	        
            ret = ImportClassSql.CLASS_New_Import();
	        if (ret == -1) 
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_FAILED);
            }
	        prgValue += COMPUTERItemCount;
	        
	        // コンピュータインポート
            SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_START);
            ImportComputerSql.Computer_Clean();
            ImportComputerSql.Computer_SetData(ComputerList);
            
            ret = ImportComputerSql.Computer_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_FAILED); 
	        }
	        prgValue += COMPUTERItemCount;
	        
	        // ユーザーインポート
            SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_START);
            ImportUserSql.USER_Clean();
            ImportUserSql.USER_SetData(UserList);
            
            ret = ImportUserSql.USER_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if( ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_FAILED);
            }
	        prgValue += COMPUTERItemCount;
	        
	        // クラスユーザーインポート
            SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_START);
            ImportClassUserSql.CLASSUSER_Clean();
            ImportClassUserSql.CLASSUSER_SetData(ClassUserList);
	        
            ret = ImportClassUserSql.CLASSUSER_New_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_FAILED);
                SysLog.Info("NewImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_OK);
            }
	        else if (ret != 1)
            {
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_FAILED); 
	        }
            // 処理結果ログ出力
            ImportDeptSql.Dept_ResultLog(1);
            // Result logs for all eight tables are written only when no step returned -1. The
            // argument is 1 here and 2 in UPdateImport.
            ImportMBRSql.MBR_ResultLog(1);
            ImportATTSql.ATT_ResultLog(1);
            ImportPOLSql.POL_ResultLog(1);
            ImportClassSql.CLASS_ResultLog(1);
            ImportComputerSql.Computer_ResultLog(1);
            ImportUserSql.USER_ResultLog(1);
            ImportClassUserSql.CLASSUSER_ResultLog(1);
            // This last step brings progress to 90; ThreadMain adds the final 10 after commit.
            prgValue += COMPUTERItemCount;
            SysLog.Info("NewImport OUT.");
            return true;
        }

        public bool UPdateImport()
        {
            // The update-mode counterpart of NewImport, with the same table order and the same
            // handling of -1, 1 and other values. Before their imports, department and member data
            // are first checked with their CheckUIDEnable calls; a failed check logs and shows a
            // formatted message and returns false. It does not advance prgValue.
            SysLog.Info("UPdateImport IN.");
	        //GRインポートファイルを読み込んで、変数に代入	
	        //=========================================
	        int ret =0;

	        // 部署インポート
            SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_START);

            ImportDeptSql.Dept_Clean();
            ImportDeptSql.Dept_SetData(DeptList);
            // 部署コード最大値取得
            ImportDeptSql.Dept_GetMaxCODE(false);
            // メンバーコード最大値取得
            ImportMBRSql.MBR_GetMaxCODE(false);

            // The check fills row_number, strKey and Err_msg. The row index is shown plus one, so
            // an index of 4 appears as row 5 in the message.
            int row_number = -1;
            string strKey = ""; 
            string Err_msg = "";
            
            // The check runs after Dept_SetData and both maximum-code lookups, so it sees the
            // department rows about to be imported.
            bool UIDEnable = ImportDeptSql.Dept_CheckUIDEnable(ref row_number, ref strKey, ref Err_msg);
            if (!UIDEnable)
            {
                //６：ＮＯ＋１行　被設定者：名前　部署名は既に存在します。事前にﾚｺｰﾄﾞを削除しておいて下さい。
                StringBuilder buf = new StringBuilder();
                // AppendFormat places the one-based row, the key and the error text into the
                // resource format string.
                buf.AppendFormat(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_UID_ERROR,
                                                row_number + 1,strKey ,Err_msg);


                SysLog.Info(buf.ToString());
                SysLog.Info("UPdateImport OUT.");
                // The message box is shown from the import thread. The false returned here makes
                // ThreadMain roll back.
                MessageBox.Show(buf.ToString());
                return false;
            }

            ret = ImportDeptSql.Dept_Update_Import_Step_1();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_OK);
	        }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_DEPARTMENT_CSV_IMPORT_FAILED);
	        }
	        
	        
	        // メンバーインポート
            SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_START);

            ImportMBRSql.MBR_Clean();
            ImportMBRSql.MBR_SetData(MemberList);

           

            // データのエラーをチェック
            row_number = -1;
            // Reset before reuse so values from the department check do not carry into the member
            // message.
            strKey = "";
            Err_msg = "";
            
            // This runs after MBR_SetData, so it checks the member CSV rows, and after the
            // department update import in the same transaction.
            UIDEnable = ImportMBRSql.MBR_CheckUIDEnable(ref row_number, ref strKey, ref Err_msg);
            if (!UIDEnable)
            {
                //６：ＮＯ＋１行　被設定者：名前　部署名は既に存在します。事前にﾚｺｰﾄﾞを削除しておいて下さい。
                StringBuilder buf = new StringBuilder();
                buf.AppendFormat(Properties.Resources.MSG_MEMBER_CSV_IMPORT_UID_ERROR,
                                                row_number + 1, strKey, Err_msg);

                SysLog.Info(buf.ToString());
                SysLog.Info("UPdateImport OUT.");
                MessageBox.Show(buf.ToString());
                return false;
            }

            ret = ImportMBRSql.MBR_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_OK);
	        }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_MEMBER_CSV_IMPORT_FAILED); 
	        }
	        
	        // 添付インポート	
            SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_START);

            ImportATTSql.ATT_Clean();
            ImportATTSql.ATT_SetData(AttachList);
            
            ret = ImportATTSql.ATT_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_OK);
	        }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_ATTACHED_CSV_IMPORT_FAILED);
	        }
	        
	        // ポリシーインポート	
            SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_START);

            ImportPOLSql.POL_Clean();
            ImportPOLSql.POL_SetData(PolicyList);
            
            ret = ImportPOLSql.POL_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_OK);
	        }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_POLICY_CSV_IMPORT_FAILED);
	        }
	        
	        // クラスインポート
            SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_START);

            ImportClassSql.CLASS_Clean();
            ImportClassSql.CLASS_SetData(ClassList);
	        
            ret = ImportClassSql.CLASS_Update_Import();
	        if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_CLASS_CSV_IMPORT_FAILED);
            }
	        
	        // コンピュータインポート
            SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_START);

            ImportComputerSql.Computer_Clean();
            ImportComputerSql.Computer_SetData(ComputerList);
            
            ret = ImportComputerSql.Computer_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_COMPUTER_CSV_IMPORT_FAILED);
	        }
	        
	        // ユーザーインポート
            SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_START);

            ImportUserSql.USER_Clean();
            ImportUserSql.USER_SetData(UserList);
            
            ret = ImportUserSql.USER_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if (ret == 1)
	        {
                //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_USER_CSV_IMPORT_FAILED);
	        }
	        
	        // クラスユーザーインポート
            SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_START);

            ImportClassUserSql.CLASSUSER_Clean();
            ImportClassUserSql.CLASSUSER_SetData(ClassUserList);
	        
            ret = ImportClassUserSql.CLASSUSER_Update_Import();
            if (ret == -1)
	        {
                //書き込み失敗。処理終了
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_FAILED);
                SysLog.Info("UPdateImport OUT.");
                return false;
	        }
	        else if(ret == 1)
	        {
		        //書き込み成功、次へ
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_OK);
            }
	        else
            {
                SysLog.Info(Properties.Resources.MSG_CLASSUSER_CSV_IMPORT_FAILED);
            }
            
            // 処理結果ログ出力
            ImportDeptSql.Dept_ResultLog(2);
            ImportMBRSql.MBR_ResultLog(2);
            ImportATTSql.ATT_ResultLog(2);
            ImportPOLSql.POL_ResultLog(2);
            ImportClassSql.CLASS_ResultLog(2);
            ImportComputerSql.Computer_ResultLog(2);
            ImportUserSql.USER_ResultLog(2);
            ImportClassUserSql.CLASSUSER_ResultLog(2);

            SysLog.Info("UPdateImport OUT.");
            return true;
            
        }
        /// <summary>
        /// プログレスバー表示
        /// </summary>
        private void ShowProcessBar()
        {
            // Runs on the UI thread through BeginInvoke from ThreadProgress. myIncrease is set
            // before ShowDialog so the waiting thread can start calling Increase once the modal
            // loop runs. ShowDialog blocks here until the dialog closes, and then PG is cleared.
            PG = new IBPRG();
            myIncrease = PG.Increase;
            PG.ShowDialog();
            PG = null;
        }
        /// <summary>
        /// プログレスバースレッド
        /// </summary>
        private void ThreadProgress()
        {
            // Runs on its own thread. It asks the UI thread to open the dialog, waits for the
            // delegate, then every 50 ms calls Increase on the UI thread with the current
            // prgValue, and stops once Increase returns false.
            MethodInvoker invoker = new MethodInvoker(this.ShowProcessBar);
            // Reset before posting so the wait loop below cannot see a delegate left from an
            // earlier run.
            myIncrease = null;
            this.BeginInvoke(invoker);

            // ShowProcessBar runs asynchronously via BeginInvoke, and myIncrease is assigned
            // inside it. This thread waits until the UI thread has created the window and set
            // the delegate before the first Invoke uses it.
            while (myIncrease == null)
            {
                System.Threading.Thread.Sleep(50);
            }

            bool result = false;

            // プログレスバー表示ループ
            do
            {
                System.Threading.Thread.Sleep(50);

                // Invoke blocks this thread until Increase has run on the UI thread, and returns
                // its bool boxed as object, which is why the cast is needed.
                result = (bool)this.Invoke(myIncrease,prgValue );
            }
            while (result == true);
        }
        
        /// <summary>
        /// メインスレッド
        /// </summary>
        private void ThreadMain()
        {
            // Does the import on a worker thread in one database transaction. It reconnects,
            // begins the transaction, prepares numbering data, runs the import for the chosen mode
            // and then the shared follow-up steps, and commits. A false result or any exception
            // rolls back. IBPRG.bCloseFlag is set to 1 after commit and to 2 on any failure.
            SysLog.Info("ThreadMain IN.");
            try
            {
                SysLog.Info(Properties.Resources.MSG_IMPORT_START);
                // データベースへ接続
                if (ConnectDB() == false)
                {
                    SysLog.Info(Properties.Resources.MSG_DB_CONNECTFAIL);
                    // The flag value 2 reports the failure to the dialog. No transaction has begun
                    // yet, so nothing is rolled back.
                    IBPRG.bCloseFlag = 2;
                    SysLog.Info("ThreadMain OUT.");
                    return;
                }
                CAccessDB.BeginTransaction();

                // Numbering data is initialised only in new mode; both modes then read it with the
                // two Select calls that follow.
                if (radNew.Checked == true)
                {
                    ImportComSql.US_NUMBERING_Init();
                    ImportComSql.BF_NUMBERING_Init();
                }

                ImportComSql.BF_NUMBERING_Select();
                ImportComSql.US_NUMBERING_Select();
                // Company data is stored in the shared static ImportComSql.tbl_Company before any
                // table import runs.
                ImportComSql.tbl_Company = ImportComSql.US_COMPANY_M_Select();

                //モード別立ち上がり
                bool bRet = false;
                // radNew.Checked selects NewImport; in every other case UPdateImport runs.
                if (radNew.Checked == true)
                {
                    bRet = NewImport();
                }
                else
                {
                    bRet = UPdateImport();
                }

                if (bRet == true)
                {
                    // These follow-up steps run only after a successful import and before commit:
                    // the attachment insert, department step 2 with the mode flag, then both
                    // numbering updates. They all fall inside the same transaction and are undone
                    // with it.
                    ImportComSql.US_CO_ATTACHED_M_Insert();
                    ImportDeptSql.Dept_Import_Step_2(radNew.Checked);

                    ImportComSql.US_NUMBERING_Update();
                    ImportComSql.BF_NUMBERING_Update();
                    
                    // DBコミット
                    CAccessDB.Commit();
                    // The last 10 of progress, for example 90 to 100 in new mode, is added after
                    // the commit, and the close flag is set after that.
                    prgValue += COMPUTERItemCount;
                    IBPRG.bCloseFlag = 1;
                }
                else
                {
                    // 実失敗
                    CAccessDB.Rollback();
                    // A false from the import routine rolls back everything done since
                    // BeginTransaction.
                    IBPRG.bCloseFlag = 2;
                }

            }
            catch (Exception ex)
            {
                // The close flag is set before the rollback. The error text with the exception
                // message is only logged here, not shown.
                IBPRG.bCloseFlag = 2;
                CAccessDB.Rollback();
                string msg = Properties.Resources.MSG_COMM_DBERR + ex.Message;
                SysLog.Error(msg);
                SysLog.Info("ThreadMain OUT.");
                return;
            }
            finally
            {
                // The end-of-import log line is written after success, failure and exceptions
                // alike.
                SysLog.Info(Properties.Resources.MSG_IMPORT_END);
            }
            SysLog.Info("ThreadMain OUT.");
        }

        /// <summary>
        ///  モジュールを閉じます。
        /// </summary>
        private void OrgImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            //6.0での強制交替
            ShowWindow((IntPtr)parHandle, 5);
            // Runs on every close of this form, including Cancel. The handle is the int parHandle
            // cast to IntPtr, and the close is never cancelled here.
            SetForegroundWindow((IntPtr)parHandle);
            // PostMessage queues the message and returns without waiting for the target window to
            // handle it.
            PostMessage(parHandle, 0xEA62, 1, 0);
        }
    }
}
