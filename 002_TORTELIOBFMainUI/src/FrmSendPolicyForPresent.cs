/*
 * Lists policy files found in each product's define directory in a grid and sends the one the user
 * selects. Each row is one matching file, and each product column is marked "○" when the file's
 * extension matches that product's extension. Send gets a new session ID and creates a temp folder
 * with a Settings subfolder. It copies the file there, writes bfset.xml, packs the folder into a
 * CAB, deletes the folder, records the send in the database in one transaction, then sends a
 * message to the BFENGINECLASS window. Computer IDs passed to the constructor become the target
 * list; saved column widths are restored on load and stored again on close.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using TORTELIO.BFMainUI.Comm;
using TORTELIO.BFMainUI.Comm.GridStyle;

namespace TORTELIO.BFMainUI {
    /// <summary>
    /// The parallel lists, the hashtable and dt are all filled by PopulateGrid, and the send steps
    /// later read them by row and column position.
    /// </summary>
    public class FrmSendPolicyForPresent : System.Windows.Forms.Form {
        private System.Windows.Forms.Label lblPolicy;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGrid grdPolicy;
        private System.Windows.Forms.DataGridTableStyle tableStyle;

        /// <summary>
        /// Backs the grid: column "Policy" holds the file name, then one column per product, named
        /// by product name, in ascending product ID order.
        /// </summary>
        private System.Data.DataTable dt = new DataTable();

        /// <summary>
        /// Full file paths with backslash separators, added in the same order as the rows of dt, so
        /// a dt row index is also an index here.
        /// </summary>
        private System.Collections.ArrayList aryFile = new ArrayList();
        /// <summary>
        /// aryProductName and aryExName keep the profile's product order; aryProductID is sorted
        /// after loading, so its index i matches grid column i + 1 instead.
        /// </summary>
        private System.Collections.ArrayList aryProductName = new ArrayList();
        private System.Collections.ArrayList aryExName = new ArrayList();
        private System.Collections.ArrayList aryProductID = new ArrayList();
        /// <summary>
        /// Product ID to product name; a duplicate ID makes Add throw, which PopulateGrid's catch
        /// turns into the load-error warning.
        /// </summary>
        private Hashtable myHT = new Hashtable();

        private DataGrid.HitTestInfo hit;
        /// <summary>
        /// SQL IN-list body, e.g. {"A", "B'C"} becomes 'A', 'B''C'.
        /// </summary>
        private string strMacIDs = "";
        private bool bGetComputerID = true;
        /// <summary>
        /// Set when loading the grid fails; the Closing handler then skips saving column widths.
        /// </summary>
        private bool bException = false;
        /// <summary>
        /// Row last selected by SelectCurRow; WndProc reselects it after a column header click.
        /// </summary>
        private int nLastRow;
        /// <summary>
        /// Updated on each grid KeyDown; ProcessMnemonic only handles mnemonics while it is true.
        /// </summary>
        private bool bAltKeyPress = false;
        private System.ComponentModel.Container components = null;

        private const string XML_FILENAME = "bfset.xml";
        private const string REGKEY_COLUMN = "TempPolicy\\Column";
        /// <summary>
        /// Pixels taken off the third column when widths are split evenly.
        /// </summary>
        private const int COL_WIDTH = 3;
        private const string WINDOWNAME_FOR_MAINSRV = "BFENGINECLASS";
        private const int WM_BFCMD_HAISIN = 3025;
        /// <summary>
        /// Set by a left click on a column header; WndProc clears it when it sees message 0x001C.
        /// </summary>
        private bool bColumnHeader = false;

        /// <summary>
        /// A null or empty ID array leaves bGetComputerID false, so btnSend_Click returns at once;
        /// null elements are quoted as empty strings.
        /// </summary>
        public FrmSendPolicyForPresent(string[] ComputerID) {
            InitializeComponent();
            bGetComputerID = true;
            if (ComputerID == null || ComputerID.Length == 0)
                bGetComputerID = false;
            else {
                int nCount = ComputerID.Length;
                for (int i = 0; i < nCount; i++) {
                    strMacIDs += string.Format("'{0}'", (ComputerID[i] ?? "").Replace("'", "''"));
                    if (i < nCount - 1)
                        strMacIDs += ", ";
                }
            }
            // Runs after InitializeComponent because it needs grdPolicy to exist.
            PopulateGrid();
        }
        /// <summary>
        /// Builds the product lists, scans each product's define path for files with its extension,
        /// then creates column styles and rows. Any exception shows one warning and leaves the
        /// widths untouched.
        /// </summary>
        private void PopulateGrid() {
            int nCount, iProductID;
            string[] strCurPath;
            ArrayList ProductList;
            DataGridLabelColumn columnStyle;
            TORTELIO.BFMainUI.Comm.GridStyle.DataGridLabelColumn[] gridCol;

            string strProductName, strProductExName;
            int i, j, nFileCount;
            string strFileName, strFilePath;
            string[] strCurrentFiles;
            string strColumnSortName;

            aryFile.Clear();
            aryProductName.Clear();
            aryExName.Clear();
            aryProductID.Clear();
            myHT.Clear();

            // *********************************************************
            // データグリットに表示するファイルを検索
            // *********************************************************
            try {
                // The product count sizes strCurPath and gridCol and bounds both column loops.
                nCount = TORTELIO.BFMainUI.Comm.CProfile.theProfile.GetAllProducts().Count;
                strCurPath = new String[nCount];
                ProductList = TORTELIO.BFMainUI.Comm.CProfile.theProfile.GetAllProducts();
                for (i = 0; i < nCount; i++) {
                    iProductID = ((TORTELIO.BFMainUI.Comm.CProfile.PRODUCT_INFO)ProductList[i]).nProductID;
                    aryProductID.Add(iProductID);
                    strProductName = ((TORTELIO.BFMainUI.Comm.CProfile.PRODUCT_INFO)ProductList[i]).strProductName;
                    myHT.Add(iProductID, strProductName);
                    aryProductName.Add(strProductName);
                    // For example extra name "ABC" becomes ".abc", compared below with the
                    // lowercased extension of each file.
                    strProductExName = "." + ((TORTELIO.BFMainUI.Comm.CProfile.PRODUCT_INFO)ProductList[i]).strProductExtraName.ToLower();
                    aryExName.Add(strProductExName);

                    strCurPath[i] = ((TORTELIO.BFMainUI.Comm.CProfile.PRODUCT_INFO)ProductList[i]).strProductDefinePath;

                    // Throws when the path does not exist; the catch below reports it and the
                    // remaining products are not scanned.
                    strCurrentFiles = Directory.GetFiles(strCurPath[i]);

                    nFileCount = strCurrentFiles.Length;
                    for (j = 0; j < nFileCount; j++) {
                        strFileName = System.IO.Path.GetExtension(strCurrentFiles[j]).ToLower();
                        if (strFileName == strProductExName) {
                            // パスは "\" 区切りで扱う(Mono は "/" で区切って返す)
                            aryFile.Add(strCurrentFiles[j].Replace(Path.DirectorySeparatorChar, '\\'));
                        }
                    }              
                } // end of i

                // *********************************************************
                // データグリットＩＦの設定
                // *********************************************************
                columnStyle = new TORTELIO.BFMainUI.Comm.GridStyle.DataGridLabelColumn();
                gridCol = new TORTELIO.BFMainUI.Comm.GridStyle.DataGridLabelColumn[nCount];

                tableStyle = new DataGridTableStyle();
                tableStyle.AllowSorting = true;
                grdPolicy.TableStyles.Add(tableStyle);
                tableStyle.MappingName = "";
                tableStyle.RowHeaderWidth = 5;
                tableStyle.RowHeadersVisible = false;
                tableStyle.GridColumnStyles.Clear();

                tableStyle.GridColumnStyles.Add(columnStyle);
                columnStyle.MappingName = "Policy";
                columnStyle.HeaderText = "ポリシー";
                columnStyle.ReadOnly = true;
                columnStyle.Width = 75;

                // Sorting fixes column order by ascending ID; AddColumnSort turns each ID back
                // into its product name, so two products with the same name make the column Add
                // throw.
                aryProductID.Sort();
                for (i = 0; i < nCount; i++) {
                    strColumnSortName = AddColumnSort(aryProductID[i].ToString());
                    gridCol[i] = new TORTELIO.BFMainUI.Comm.GridStyle.DataGridLabelColumn();
                    gridCol[i].MappingName = strColumnSortName;
                    gridCol[i].HeaderText = strColumnSortName;
                    gridCol[i].ReadOnly = true;
                    gridCol[i].Width = 75;
                    tableStyle.GridColumnStyles.Add(gridCol[i]);
                }

                // 始めは全部空白で作成する
                dt.Columns.Add(new DataColumn("Policy", typeof(string)));
                // Added in the same order as the column styles so each style's MappingName finds
                // its column.
                for (i = 0; i < nCount; i++) {
                    strColumnSortName = AddColumnSort(aryProductID[i].ToString());
                    dt.Columns.Add(new DataColumn(strColumnSortName, typeof(System.String)));
                }

                // *********************************************************
                // データグリッドにデータの表示
                // *********************************************************
                for (i = 0; i < aryFile.Count; i++) {
                    strFilePath = aryFile[i].ToString();
                    // nCount is reused here as the position of the last backslash.
                    nCount = strFilePath.LastIndexOf('\\');
                    strFileName = strFilePath.Substring(nCount + 1, strFilePath.Length - nCount - 1);
                    // Takes the last four characters, e.g. "Sample.ABC" gives ".abc", so a column
                    // is only marked when its product extension is a dot plus three characters.
                    strProductExName = strFileName.Substring(strFileName.Length - 4, 4).ToLower();

                    DataRow row = dt.NewRow();
                    row[0] = strFileName;

                    for (j = 0; j < aryProductName.Count; j++) {
                        // Maps profile position j to its sorted column; e.g. profile IDs 30, 10
                        // sort to 10, 30, so product j = 0 (ID 30) lands in column 2.
                        int nCol = aryProductID.IndexOf(((TORTELIO.BFMainUI.Comm.CProfile.PRODUCT_INFO)ProductList[j]).nProductID) + 1;
                        // A file is marked under every product that shares its extension.
                        if (aryExName[j].Equals(strProductExName))
                            row[nCol] = "○";
                        else
                            row[nCol] = "";
                    }
                    dt.Rows.Add(row);
                }

                DataView mDv = new DataView();
                mDv = dt.DefaultView;
                // The grid bound to dt shows its default view, so this removes the empty new-row
                // line.
                mDv.AllowNew = false;

                grdPolicy.DataSource = dt;
            }
            catch {
                // Returning here skips the width setup below.
                bException = true;
                ShowWarningMsg(TORTELIO.BFMainUI.Comm.Common.GetResourceString("MES_FRMSENDPOLICYFORPRESENT_GETFILERROR"));
                return;
            }

            // ***************************************
            // グリッドＩＦプロファイルの読み込み
            // ***************************************
            int[] arrColWidth = new int[grdPolicy.TableStyles[0].GridColumnStyles.Count];
            // Count is the Policy column plus one per product.
            int iColNum = grdPolicy.TableStyles[0].GridColumnStyles.Count;

            // プロファイルにカラム幅が記録された期間の動作
            if (TORTELIO.BFMainUI.Comm.Common.GetGridColWidth(grdPolicy, ref arrColWidth, REGKEY_COLUMN)) {
                for (i = 0; i < iColNum; i++) {
                    grdPolicy.TableStyles[0].GridColumnStyles[i].Width = arrColWidth[i];

                    // A zero width triggers an even split of all columns, but later iterations
                    // still restore their own stored widths.
                    if (grdPolicy.TableStyles[0].GridColumnStyles[i].Width == 0) {

                        // カラム幅は表示エリアを製品個数から分割
                        nCount = grdPolicy.Width / iColNum;
                        for (j = 0; j < iColNum; j++) {
                            grdPolicy.TableStyles[0].GridColumnStyles[j].Width = nCount;
                        }
                        if (iColNum > 2)
                            grdPolicy.TableStyles[0].GridColumnStyles[2].Width = nCount - COL_WIDTH;
                    }
                }
            }
            else {
                // プロファイルの指定がない場合
            
                // カラム幅は表示エリアを製品個数から分割
                nCount = grdPolicy.Width / iColNum;
                for (i = 0; i < iColNum; i++) {
                    grdPolicy.TableStyles[0].GridColumnStyles[i].Width = nCount;
                }
                if (iColNum > 2)
                    grdPolicy.TableStyles[0].GridColumnStyles[2].Width = nCount - COL_WIDTH;
            }
        }
        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.lblPolicy = new System.Windows.Forms.Label();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grdPolicy = new System.Windows.Forms.DataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grdPolicy)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPolicy
            // 
            this.lblPolicy.AutoSize = true;
            this.lblPolicy.Location = new System.Drawing.Point(9, 9);
            this.lblPolicy.Name = "lblPolicy";
            this.lblPolicy.Size = new System.Drawing.Size(87, 15);
            this.lblPolicy.TabIndex = 0;
            this.lblPolicy.Text = "ポリシー一覧(&L)：";
            // 
            // btnSend
            // 
            this.btnSend.Enabled = false;
            this.btnSend.Location = new System.Drawing.Point(434, 88);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(88, 23);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "配信(&D)";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(434, 192);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(88, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "閉じる(&C)";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grdPolicy
            // 
            this.grdPolicy.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdPolicy.CaptionVisible = false;
            this.grdPolicy.DataMember = "";
            this.grdPolicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.grdPolicy.Location = new System.Drawing.Point(9, 33);
            this.grdPolicy.Name = "grdPolicy";
            this.grdPolicy.RowHeadersVisible = false;
            this.grdPolicy.Size = new System.Drawing.Size(416, 182);
            this.grdPolicy.TabIndex = 1;
            this.grdPolicy.KeyDown += new KeyEventHandler(this.grdPolicy_KeyDown);
            this.grdPolicy.MouseDown += new MouseEventHandler(this.grdPolicy_MouseDown);
            this.grdPolicy.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdPolicy_KeyUp);
            this.grdPolicy.Click += new System.EventHandler(this.grdPolicy_Click);
            this.grdPolicy.DoubleClick += new System.EventHandler(this.grdPolicy_DoubleClick);
            this.grdPolicy.Leave += new EventHandler(this.grdPolicy_Leave);
            // 
            // FrmSendPolicyForPresent
            // 
            this.AcceptButton = this.btnSend;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(531, 224);
            this.Controls.Add(this.grdPolicy);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblPolicy);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSendPolicyForPresent";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ポリシー一時適用";
            this.Closing += new CancelEventHandler(this.FrmSendPolicyForPresent_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.grdPolicy)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region 配信処理
        /// <summary>
        /// Does nothing without target computers; success closes the form, failure removes the temp
        /// folder and CAB of this session ID.
        /// </summary>
        private void btnSend_Click(object sender, System.EventArgs e) {
            if (!bGetComputerID) 
                return;

            string strMaxID = "";
            try {
                // GetMaxID returns 0 on its own query failure instead of throwing, so that case
                // proceeds with session ID "0".
                strMaxID = GetMaxID().ToString(); // MAX SENDSESSIONIDを取得
            }
            catch (Exception e1) {
                ShowWarningMsg(Common.GetResourceString("MES_COMM_DBERR") + e1.Message);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            if (IsValidate(strMaxID)) {
                Cursor.Current = Cursors.Default;
                this.Close();
            }
            else {
                DeleteFailDirectory(strMaxID);
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// 配信前検査
        /// </summary>
        private bool IsValidate(string strMaxID) {
            // Order matters: the folder must exist before the copy and the XML, the CAB is built
            // from the folder, and database rows are only written once the CAB exists.
            if (!CreateForder(strMaxID))
                return false;
            if (!CopyFile(strMaxID))
                return false;
            if (!WriteXml(strMaxID))
                return false;
            if (!DoCAB(strMaxID))
                return false;
            try {
                DeleteDirectory(strMaxID);
            }
            catch (Exception e) {
                ShowWarningMsg(e.Message);
                return false;
            }
            // Failure here returns false, so btnSend_Click deletes the CAB already built.
            if (!InsertDB(strMaxID))    // データベースに配信情報を記録
                return false;
            // Once the rows are committed the CAB is kept; a failed notice is only shown as a warning.
            InfoMainService();     // サービスに配信を通知

            return true;
        }
        /// <summary>
        /// 配信タスクをTblに記録
        /// </summary>
        private bool InsertDB(string strMaxID) {
            try {
                TORTELIO.BFMainUI.Comm.CAccessDB.BeginTransaction();
                // MAX SENDSIONIDをセッターに追加
                long strSendeSessionID = Convert.ToInt64(strMaxID);
                string strPath = strMaxID + ".cab";
                // Session row names the file "<id>.cab" and takes its start time from the server's
                // getdate().
                string strSqlSession = "insert into BF_SEND_SESSION (SEND_SESSION_ID, SEND_FILE_NAME,"
                                                                   + "SEND_START_DATE, ALL_SEND_END_FLAG, "
                                                                   + "SEND_CANCEL, SEND_TYPE,SEND_CAN_CANCEL) values ("
                                                                   + strSendeSessionID + ", '" + strPath
                                                                   + "' ,getdate(), " + "'0', '0', '3', '0')";
                // SENDSIONIDのステータスを記録
                string strSqlStatus = "insert into BF_SEND_STATUS (SEND_SESSION_ID,SENDTO_COMPUTER_ID, SEND_AVTIVE_FLAG,"
                                                                 + "SEND_NONRCV_FLAG, MAN_ATTRIBUTE_FLAG,DOWNLOAD_END_FLAG)"
                                    + "(select distinct " + strSendeSessionID + ", COMPUTER_ID,'0', '0', '1', '0' from "
                                    + "BF_SUBMANAGER_M WHERE MAIN_FLAG = '0'"
                                    + "union select " + strSendeSessionID + ", COMPUTER_ID, '0', '0','0', '0' from BF_COMPUTER_M WHERE "
                                    + "COMPUTER_ID in(" + strMacIDs + "))";
                // 配信対象テーブルにレコードを挿入
                int nIndex = grdPolicy.CurrentRowIndex;
                // Column 0 of the current row is the policy file name; quotes are doubled before
                // it is embedded.
                string strFormat = grdPolicy[nIndex, 0].ToString();
                StringBuilder sql = new StringBuilder(512);
                sql.Append(" INSERT INTO BF_SEND_CONTENT");
                sql.Append(" (SEND_SESSION_ID, SEND_FILE_NAME)");
                // ポリシー名にシングルコーテーションが入っていた場合を考慮
                sql.AppendFormat(" VALUES ({0}, '{1}')", strSendeSessionID, strFormat.Replace("'", "''"));
                string strSendTargeTable = sql.ToString();

                CAccessDB.NonQuery(strSendTargeTable);

                CAccessDB.NonQuery(strSqlSession);    
                CAccessDB.NonQuery(strSqlStatus);    
                TORTELIO.BFMainUI.Comm.CAccessDB.Commit();
            }
            catch (Exception e) {
                TORTELIO.BFMainUI.Comm.CAccessDB.Rollback();
                ShowWarningMsg(Common.GetResourceString("MES_COMM_DBERR") + e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// SERVASRTに対して配信を通知
        /// </summary>
        private bool InfoMainService() {
            try {
                // Finds the window by class name; a non-positive handle is turned into an
                // exception so the same catch shows it.
                int nTarget = WinAPI.FindWindow(WINDOWNAME_FOR_MAINSRV, (string)null);
                if (nTarget <= 0)
                    throw new Exception(Common.GetResourceString("MES_COMM_MAINSRVNOTFIND"));

                int nWParam = 0;
                int nLParam = 0;
                // Both message parameters are zero; only the message number carries meaning.
                WinAPI.SendMessage(nTarget, WM_BFCMD_HAISIN, nWParam, nLParam);
                return true;
            }
            catch (Exception e) {
                ShowWarningMsg(e.Message);
                return false;
            }
        }

        /// <summary>
        /// temp内の一時ディレクトリを削除
        /// </summary>
        private void DeleteDirectory(string strMaxID) {
            // Exceptions propagate to IsValidate, which shows them and fails the send.
            string strDirectoryName = GetTempFolderName(strMaxID);
            TORTELIO.BFMainUI.Comm.CAccessFile.DeleteDirectory(strDirectoryName);
        }
        /// <summary>
        /// temp内の一時ディレクトリ、CABファイルを削除
        /// </summary>
        private void DeleteFailDirectory(string strMaxID) {
            // Builds the same temp path as GetTempFolderName and the same CAB path as DoCAB;
            // errors are shown but not rethrown.
            try {
                //削除temp内の一時ディレクトリ
                string strTempFolderPath = CAccessFile.PATH_TEMP;
                CAccessFile.DeleteDirectory(strTempFolderPath +"\\"+ strMaxID);

                //cabファイル削除
                string strCabFolderPath = CAccessFile.PATH_DEFINETEMP + "\\" + strMaxID + ".cab";
                CAccessFile.DeleteFile(strCabFolderPath);
            }
            catch (Exception e) {
                ShowWarningMsg(e.Message);
            }
            
        }
        /// <summary>
        /// 圧縮処理
        /// </summary>
        private bool DoCAB(string strMaxID) {
            bool bRet = false;
            try {
                string strDirectoryName = GetTempFolderName(strMaxID);
                string strCabFileFullPath = CAccessFile.PATH_DEFINETEMP + "\\" + strMaxID + ".cab";
                // The trailing backslash passes the folder itself; the CAB goes to
                // PATH_DEFINETEMP\<id>.cab.
                bRet = WinAPI.CompressDirectoryToCAB(strDirectoryName + "\\", strCabFileFullPath);
            }
            catch {
                bRet = false;
            }
            if (!bRet)
                ShowWarningMsg(Common.GetResourceString("MES_COMM_FILEOPTFAILINSEND"));

            return bRet;
        }
        /// <summary>
        /// ポリシー一時ファイルのコピー
        /// </summary>
        private bool CopyFile(string strMaxID) {
            // CurrentRowIndex is a position in the possibly sorted view; IndexOf maps it to the dt
            // row, which is also the aryFile index, e.g. view row 0 may be dt row 2.
            int nIndex = grdPolicy.CurrentRowIndex;
            int nFileIndex = dt.Rows.IndexOf(dt.DefaultView[nIndex].Row);
            try {
                string strDirectoryName = GetTempFolderName(strMaxID);
                string strFormat = grdPolicy[nIndex, 0].ToString();
                string strSource = strDirectoryName + "\\" + strFormat;
                // File.Copy throws if the destination already exists; the catch reports the source
                // path.
                System.IO.File.Copy((string)aryFile[nFileIndex], strSource);
                return true;
            }
            catch {
                ShowWarningMsg(string.Format(Common.GetResourceString("MES_COMM_FILEDESTROY"), aryFile[nFileIndex]));
                return false;
            }
        }
        /// <summary>
        /// 配信情報からbfset.xmlファイル作成
        /// </summary>
        private bool WriteXml(string strMaxID) {
            // Writes xml/policies(type="temporary")/policy with name, product and file attributes
            // into the Settings subfolder created by CreateForder.
            try {
                int nCount = dt.Columns.Count;
                int nIndex = grdPolicy.CurrentRowIndex;
                string strDirectoryName = GetTempFolderName(strMaxID);

                    string path = strDirectoryName + "\\Settings\\" + XML_FILENAME;
                    XmlTextWriter xmlText = null;
                    xmlText = new XmlTextWriter(path, System.Text.Encoding.UTF8);

                    // xml ファイル作成
                    xmlText.Formatting = Formatting.Indented;
                    xmlText.WriteStartDocument(); // xml
                    xmlText.WriteStartElement("xml");
                    xmlText.WriteStartElement("policies");
                    xmlText.WriteAttributeString("type", "temporary");


                xmlText.WriteStartElement("policy");

                string strProductFileName = grdPolicy[nIndex, 0].ToString(); // 拡張子までのファイル名取得
                // Drops the last four characters, e.g. "Sample.abc" gives "Sample".
                string strFileName = strProductFileName.Substring(0, strProductFileName.Length - 4); // 拡張子部分をカット
                string strProductID = "";
                int nCountName = aryProductName.Count;
                // Column i maps to aryProductID[i - 1] because columns follow the sorted IDs; the
                // first "○" wins and no mark leaves product empty.
                for (int i = 1; i < nCount; i++) {
                    if (grdPolicy[nIndex, i].Equals("○")) {
                        strProductID = aryProductID[i - 1].ToString();
                        break;
                    }
                }
                xmlText.WriteAttributeString("name", strFileName);

                xmlText.WriteAttributeString("product", strProductID);
                xmlText.WriteAttributeString("file", strProductFileName);
                xmlText.WriteEndElement(); // /policiy

                xmlText.WriteEndElement(); // /policies
                xmlText.Flush();
                xmlText.Close();
                return true;
            }
            catch {
                ShowWarningMsg(Common.GetResourceString("MES_COMM_FILEOPTFAILINSEND"));
                return false;
            }
        }

        /// <summary>
        /// Next ID is max + 1, so an empty table gives 1; a failed query or no rows gives 0.
        /// </summary>
        private long GetMaxID() {
            string strSql = "select ISNULL(max(SEND_SESSION_ID), 0) + 1 from BF_SEND_SESSION";
            long nMaxID = 0;
            try {
                DataSet dst = TORTELIO.BFMainUI.Comm.CAccessDB.Fill(strSql);
                if (dst != null && dst.Tables[0].Rows.Count > 0)
                    nMaxID = long.Parse(dst.Tables[0].Rows[0][0].ToString());
                }
            catch {
                return 0; 
            }
            return nMaxID;
        }

        private string GetTempFolderName(string strMaxID) {
            // e.g. ID 7 gives PATH_TEMP\7.
            string strFolderName = CAccessFile.PATH_TEMP + "\\" + strMaxID;
            return strFolderName;
        }

        /// <summary>
        /// 一時ディレクトリを作成する。
        /// 配信フォルダを作成する。
        /// </summary>
        private bool CreateForder(string strMaxID) {
            // CreateDirectory does nothing for folders that already exist, so a reused ID does not
            // fail here.
            try {
                // 一時ディレクトリを作成する。
                string strDirectoryName = GetTempFolderName(strMaxID);

                //配信フォルダを作成する。
                string strOutPath = CAccessFile.PATH_DEFINETEMP;
                System.IO.Directory.CreateDirectory(strDirectoryName);
                System.IO.Directory.CreateDirectory(strDirectoryName + "\\Settings");
                System.IO.Directory.CreateDirectory(strOutPath);
                return true;
            }
            catch (Exception e) {
                ShowWarningMsg(e.Message);
                return false;
            }
        }
        #endregion

        #region コントロールイベント
        /// <summary>
        /// 閉じる
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e) {
            this.Close();
        }
        // ***************************
        // 行選択を担当
        // ***************************

        private void grdPolicy_Click(object sender, System.EventArgs e) {
            SelectCurRow();
        }
        /// <summary>
        /// Clears every row's selection, selects the current row and enables Send only if it really
        /// is selected; an out-of-range index leaves the button as it was.
        /// </summary>
        private void SelectCurRow() {
            int nIndex = grdPolicy.CurrentRowIndex;
            if (nIndex >= 0 && nIndex < dt.Rows.Count) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    grdPolicy.UnSelect(i);
                }
                nLastRow = nIndex;
                grdPolicy.Select(nIndex);
                if (grdPolicy.IsSelected(nIndex))
                    btnSend.Enabled = true;
                else
                    btnSend.Enabled = false;
            }
        }
        private void grdPolicy_DoubleClick(object sender, System.EventArgs e) {
            SelectCurRow();
        }
        private void grdPolicy_KeyUp(object sender, KeyEventArgs e) {
            SelectCurRow();
        }
        /// <summary>
        /// Skipped when loading failed, so widths never read are not stored.
        /// </summary>
        private void FrmSendPolicyForPresent_Closing(object sender, CancelEventArgs e) {
            if (!bException) {
                try {
                    // グリッドＩＦ幅
                    TORTELIO.BFMainUI.Comm.Common.SetGridColWidth(grdPolicy, REGKEY_COLUMN);
                } 
                catch (Exception e1) {
                    ShowWarningMsg(e1.Message);
                }
            }
        }
        #endregion
        /// <summary>
        /// Modal warning owned by this form, titled with the MES_COMM_MSGTITLE resource.
        /// </summary>
        private void ShowWarningMsg(string strMsg) {
            MessageBox.Show(this, strMsg, TORTELIO.BFMainUI.Comm.Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        // カーソル移動時にメニューが開くのを防ぐ
        protected override bool ProcessMnemonic(char charCode) {
            // Mnemonics only fire when the last grid key press held Alt; otherwise the key is
            // reported as unhandled.
            if (bAltKeyPress) 
                return base.ProcessMnemonic(charCode);
            else
                return false;
        }
        // Ctrl+A、Ctrl+Shift+A キー無効化
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // Returning true swallows the key before the grid sees it.
            if (keyData == (Keys.A | Keys.Control))
                return true;
            else if (keyData == (Keys.A | Keys.Shift | Keys.Control))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Converts an ID string back to int to find its product name; only called with IDs loaded
        /// into myHT.
        /// </summary>
        private string AddColumnSort(string strID) {
            int iID = Convert.ToInt32(strID);
            string strColumnName = myHT[iID].ToString();
            return strColumnName;
        }

        // *********************************
        // ALT押下判定処理
        // *********************************
        private void grdPolicy_KeyDown(object sender, KeyEventArgs e) {
            bAltKeyPress = e.Alt;
        }
        // *********************************
        // ヘッダのクリック対応
        // *********************************
        private void grdPolicy_Leave(object sender, EventArgs e) {
            // Row 0 is excluded; another unselected current row is reselected and focus moves to
            // Send.
            int nCurRow = grdPolicy.CurrentRowIndex;
            // 先頭行以外で未選択なら選択しなおす
            if (nCurRow > 0 && !grdPolicy.IsSelected(nCurRow)) {
                grdPolicy.Select(nCurRow);
                btnSend.Focus();
            }
        }
        private void grdPolicy_MouseDown(object sender, MouseEventArgs e) {
            // Only left clicks on a header within the style's columns set the flag.
            hit = grdPolicy.HitTest(e.X, e.Y);
            if (DataGrid.HitTestType.ColumnHeader == hit.Type && hit.Column < tableStyle.GridColumnStyles.Count) {
                if (e.Button == MouseButtons.Left)
                    bColumnHeader = true;
            }
        }
        /// <summary>
        /// While the header flag is set, every message other than 0x001C re-applies the selection
        /// after base handling.
        /// </summary>
        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);
            if (0x001C != m.Msg && bColumnHeader) {
                int nRows = dt.Rows.Count;
                // 行数が未配置、または最終行なら
                if (nRows <= 0 || (grdPolicy.IsSelected(nRows - 1) && grdPolicy.CurrentCell.ColumnNumber == aryProductName.Count))
                    grdPolicy_Leave(null, null);
                else
                    grdPolicy.Select(nLastRow);	// 選択しなおす
            }
            // Message 0x001C ends the header-click state.
            if (0x001C == m.Msg && bColumnHeader)
                bColumnHeader = false;
        }
    }
}
