/*
 * Shows a dialog that lists the policy definition files for product ID 2, lets the user pick one
 * plus a start and end hour, and records one time-limited policy request per target computer in a
 * workflow database. The constructor stores the computer IDs and fills the grid through
 * PopulateGrid, and clicks and key releases on the grid enable the send button. Sending first
 * checks the times, then reads connection and submitter settings from two ini files and connects.
 * It numbers each request from the current database maximum, and SendPolicy writes four rows for
 * each computer inside one transaction. Grid column widths are restored from the registry on open
 * and saved back on close.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Data;
using Microsoft.Win32;
using TORTELIO.BFMainUI.Comm;
using TORTELIO.BFMainUI.Comm.GridStyle;

namespace TORTELIO.BFMainUI {

	/// <summary>
	/// 時限付きポリシー適用画面
	/// </summary>
	public class FrmSendPolicyForTimeLimit : System.Windows.Forms.Form {
		/// <summary>
		/// Registry key passed to Common.GetGridColWidth and Common.SetGridColWidth, so the widths
		/// saved on close are the ones restored the next time the dialog opens.
		/// </summary>
		const string REGKEY_COLUMN = @"TempPolicy\Column";//グリッドのカラム幅を保存するレジストリへのパス

		/// <summary>
		/// Pixels taken off the last column whenever widths are spread evenly, so the columns fit
		/// inside the grid's client area.
		/// </summary>
		private const int COL_WIDTH = 3;
		private System.Windows.Forms.Label lblPolicy;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.DataGrid grdPolicy;
		private System.Windows.Forms.DataGridTableStyle tableStyle;
		private System.Windows.Forms.DataGrid.HitTestInfo hit;
		/// <summary>
		/// Table bound to grdPolicy: column "Policy" holds file names and one further column per
		/// product, named after that product.
		/// </summary>
		DataTable dt = new DataTable();//定義DataTable
		/// <summary>
		/// Row selected by the last SelectCurRow call; WndProc selects this row again after a
		/// column header click.
		/// </summary>
		private int nLastRow;
		/// <summary>
		/// aryProductName, aryExName and aryProductID are parallel: index j in each refers to the
		/// same product, and aryExName[j] is the lowercase extension with a leading dot.
		/// </summary>
		private ArrayList aryFile= new ArrayList();
		private ArrayList aryProductName  = new ArrayList();
		private ArrayList aryExName  = new ArrayList();
		private ArrayList aryProductID =  new ArrayList();
		/// <summary>
		/// Maps product ID to product name; AddColumnSort reads it to name the grid columns.
		/// </summary>
		private Hashtable myHT=new Hashtable();
		private bool	  bGetComputerID = true;
		/// <summary>
		/// Computer IDs given to the constructor; SendPolicyAll creates one request for each of
		/// them.
		/// </summary>
		private string[] computers = null;
		/// <summary>
		/// Set when PopulateGrid fails, so the Closing handler does not save the widths of a grid
		/// that was never built.
		/// </summary>
		private bool      bException = false;
		/// <summary>
		/// Updated only by the grid's KeyDown; ProcessMnemonic handles access keys only while this
		/// is true.
		/// </summary>
		private bool 	  bAltKeyPress = false;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblBegin;
		private System.Windows.Forms.Label lblEnd;
		private System.Windows.Forms.DateTimePicker dtpBegin;
		private System.Windows.Forms.DateTimePicker dtpEnd;
		/// <summary>
		/// Raised by a left click on a column header and cleared in WndProc when a message with
		/// code 0x1C arrives.
		/// </summary>
		private bool bColumnHeader = false;//カラムヘッダーをクリックしたflag
		const string WINDOWNAME_FOR_MAINSRV = "BFENGINECLASS";
		const int WM_BFCMD_HAISIN   = 0x00000400 + 2001;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FrmSendPolicyForTimeLimit(string[] ComputerID) {
			// Must run before PopulateGrid, because PopulateGrid adds styles to grdPolicy and
			// reads its width.
			InitializeComponent();

			computers = ComputerID;
			PopulateGrid();

			// Defaults to the next two hours. The pickers show whole hours only, and SendPolicyAll
			// drops the minutes: at 10:25 the values sent are 11:00:00 and 12:00:00.
			dtpBegin.Value = DateTime.Now.AddHours(1);
			dtpEnd.Value = DateTime.Now.AddHours(2);
		}

		/// <summary>
		///   Grid にデータを詰める
		/// </summary>
		private void PopulateGrid()
		{
			// Clearing first means the lists and the map hold only what this call reads.
			aryFile.Clear();
			aryProductName.Clear();
			aryExName.Clear();
			aryProductID.Clear();
			myHT.Clear();
			try {
				int nCount = 1;
				int nMaxSize = CProfile.theProfile.GetAllProducts().Count;
				string[] podVarFilesPath = new string[nCount]; 
				ArrayList arrayList = CProfile.theProfile.GetAllProducts();
				
				for( int i = 0; i < nMaxSize; i++ )
				{
                    int iProductId = ((CProfile.PRODUCT_INFO)arrayList[i]).nProductID;
                    // Only product ID 2 is kept. A second product with ID 2 would make myHT.Add
                    // throw on the duplicate key. If no product has ID 2, aryProductID[0] throws
                    // in the column loop. Either way the catch path below runs.
                    if (iProductId != 2) continue;//メディア装置制御のみ
					aryProductID.Add(iProductId);
					
					string strProductName = ((CProfile.PRODUCT_INFO)arrayList[i]).strProductName; 
					myHT.Add (iProductId,strProductName);
					aryProductName.Add(strProductName);

					// Extension lowered and prefixed with a dot, so it can be compared directly
					// with Path.GetExtension output that has also been lowered.
					string strFileExtra = "." + ((CProfile.PRODUCT_INFO)arrayList[i]).strProductExtraName.ToLower();
					aryExName.Add(strFileExtra);
					// podVarFilesPath has nCount (1) slot, and it is indexed by the count of kept
					// products, so the first kept product goes into slot 0.
					podVarFilesPath[aryProductID.Count - 1] = ((CProfile.PRODUCT_INFO)arrayList[i]).strProductDefinePath;
					string[] files =  Directory.GetFiles (podVarFilesPath[aryProductID.Count - 1]);
					int nLen = files.Length;
					for (int j = 0; j < nLen ; j++) {
						string ext = Path.GetExtension(files[j]).ToLower();
						// パスは "\" 区切りで扱う(Mono は "/" で区切って返す)
						if (ext == strFileExtra)
							aryFile.Add(files[j].Replace(Path.DirectorySeparatorChar, '\\'));
					}
				}

				//テーブル・カラムスタイルの追加
				DataGridLabelColumn col1 = new DataGridLabelColumn();
				// nCount also sets how many product columns are built, here one, taken from the
				// first entry of the sorted aryProductID.
				DataGridLabelColumn[] cls = new DataGridLabelColumn[nCount];
				tableStyle = new DataGridTableStyle();
				tableStyle.AllowSorting = true;
				grdPolicy.TableStyles.Add(tableStyle);
				
				tableStyle.MappingName = "";
				tableStyle.RowHeaderWidth = 5;
				tableStyle.RowHeadersVisible = false;
				//ColumnStyleの定義：List
				tableStyle.GridColumnStyles.Clear();
				{
					//グリッドに対象とするデータセットのテーブル列の名前を与える
					tableStyle.GridColumnStyles.Add(col1);
					col1.MappingName = "Policy";
					//列の見出しテキストを与える
					col1.HeaderText = "ポリシー";
					col1.ReadOnly = true;//読み取り専用
					col1.Width = 75;
				}
				//ColumnStyleの定義：List
				//PODファイル一個 = 一つのグリッド
				aryProductID.Sort();
				// The column style's MappingName and the DataTable column name both come from
				// AddColumnSort, so the style binds to the matching table column.
				for(int i = 0; i < nCount; i++) {
					//列の見出しテキストを与える
					string strColName = AddColumnSort(aryProductID[i].ToString());
					cls[i] = new DataGridLabelColumn();
					//グリッドに対象とするデータセットのテーブル列の名前を与える
					cls[i].MappingName = strColName;
					//列の見出しテキストを与える
					cls[i].HeaderText = strColName;
					cls[i].ReadOnly = true;//読み取り専用
					cls[i].Width = 75;
					//ColumnStyleを追加する
					tableStyle.GridColumnStyles.Add(cls[i]);
				}
				// テーブルの定義
				//テーブルの追加
				//List
				dt.Columns.Add(new DataColumn("Policy",typeof(string)));
				// POD
				for( int i = 0; i < nCount; i++) {
					string strColName = AddColumnSort(aryProductID[i].ToString());
					dt.Columns.Add(new DataColumn(strColName, typeof(string)));
				}
					
				//データソースをテーブルで作成する
				for(int i = 0; i < aryFile.Count; i++){
					// Keeps only the part after the last backslash, which is why paths were
					// normalised to "\" above: "C:\defs\a.abc" becomes "a.abc".
					string strPODFileName = aryFile[i].ToString();
					int nLastPos = strPODFileName.LastIndexOf('\\');
					strPODFileName = strPODFileName.Substring (nLastPos + 1, strPODFileName.Length - nLastPos - 1);

					// Takes the last four characters, so "a.abc" gives ".abc". This matches
					// aryExName only for extensions of three characters.
					string strFileExtra = strPODFileName.Substring(strPODFileName.Length - 4,4).ToLower();

 					//行の新規作成
					DataRow row = dt.NewRow();

					//列の値を入力する
					row[0] = strPODFileName;

					//デバイス名をDataSourceのDataTableにセットしていく。
					for ( int j = 0 ; j  < aryProductName.Count; j++) {
						// Puts "○" in the column of each product whose extension matches the file,
						// and an empty string in the others.
						if (aryExName[j].Equals(strFileExtra))
							row[j+1] = "○";
						else
							row[j+1] = "";
					}

					//DataSourceのDataTableに行を加える
					dt.Rows.Add(row);
				}

				// A DataGrid bound to a DataTable displays the table's DefaultView, so setting
				// AllowNew to false there stops the grid from offering an append row.
				DataView dv = new DataView();
				dv = dt.DefaultView;
				dv.AllowNew = false;

				//データソースの追加
				grdPolicy.DataSource = dt;
			}
			catch
			{
				// Returning here skips width setup; the flag also keeps the Closing handler from
				// saving widths.
				bException = true;
				ShowWarningMsg(Common.GetResourceString("MES_FRMSENDPOLICYFORPRESENT_GETFILERROR"));
				return;
			}

			// With the single Policy column plus nCount product columns, there are two styles
			// here.
			int[] nColums = new int[tableStyle.GridColumnStyles.Count];
			int nCount2 = tableStyle.GridColumnStyles.Count;
			if (Common.GetGridColWidth(grdPolicy, ref nColums, REGKEY_COLUMN) ) {
				for (int i=0;i<nCount2;i++) {
					tableStyle.GridColumnStyles[i].Width = nColums[i];
					// A saved width of zero makes the code drop the saved set and spread all
					// columns evenly, the same as the fallback below.
					if (tableStyle.GridColumnStyles[i].Width == 0) {
						int nWid = (grdPolicy.Width) / nCount2;
						for (int j=0;j<nCount2;j++)
							tableStyle.GridColumnStyles[j].Width = nWid;
						tableStyle.GridColumnStyles[nCount2 - 1].Width = nWid - COL_WIDTH;
					}
						
				}
			}
			else {
				// No saved widths: the grid is 416 wide, so with two columns each gets 208 and the
				// last gets 208 − 3 = 205.
				int nWid = (grdPolicy.Width) / nCount2;
				for (int i=0;i<nCount2;i++)
					tableStyle.GridColumnStyles[i].Width = nWid;
				tableStyle.GridColumnStyles[nCount2 - 1].Width = nWid - COL_WIDTH;
			}
		}

		/// <summary>
		/// クリーンアップ処理
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		  if( disposing )
		  {
			if( components != null )
			  components.Dispose();
		  }
		  base.Dispose( disposing );
		}

		#region デザイナ
		/// <summary>
		/// btnSend starts disabled and is enabled only by SelectCurRow. It is also the
		/// AcceptButton, so Enter sends once a row is selected.
		/// </summary>
		private void InitializeComponent() {
			this.lblPolicy = new System.Windows.Forms.Label();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.grdPolicy = new System.Windows.Forms.DataGrid();
			this.lblBegin = new System.Windows.Forms.Label();
			this.lblEnd = new System.Windows.Forms.Label();
			this.dtpBegin = new System.Windows.Forms.DateTimePicker();
			this.dtpEnd = new System.Windows.Forms.DateTimePicker();
			((System.ComponentModel.ISupportInitialize)(this.grdPolicy)).BeginInit();
			this.SuspendLayout();
			// 
			// lblPolicy
			// 
			this.lblPolicy.AutoSize = true;
			this.lblPolicy.Location = new System.Drawing.Point(8, 63);
			this.lblPolicy.Name = "lblPolicy";
			this.lblPolicy.Size = new System.Drawing.Size(83, 15);
			this.lblPolicy.TabIndex = 4;
			this.lblPolicy.Text = "ポリシー一覧(&L):";
			// 
			// btnSend
			// 
			this.btnSend.Enabled = false;
			this.btnSend.Location = new System.Drawing.Point(432, 80);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(88, 23);
			this.btnSend.TabIndex = 6;
			this.btnSend.Text = "配信(&D)";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(432, 240);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 7;
			this.btnClose.Text = "閉じる(&C)";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// grdPolicy
			// 
			this.grdPolicy.BackgroundColor = System.Drawing.SystemColors.Window;
			this.grdPolicy.CaptionVisible = false;
			this.grdPolicy.DataMember = "";
			this.grdPolicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdPolicy.Location = new System.Drawing.Point(8, 80);
			this.grdPolicy.Name = "grdPolicy";
			this.grdPolicy.RowHeadersVisible = false;
			this.grdPolicy.Size = new System.Drawing.Size(416, 182);
			this.grdPolicy.TabIndex = 5;
			this.grdPolicy.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdPolicy_KeyDown);
			this.grdPolicy.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdPolicy_MouseDown);
			this.grdPolicy.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdPolicy_KeyUp);
			this.grdPolicy.Click += new System.EventHandler(this.grdPolicy_Click);
			this.grdPolicy.DoubleClick += new System.EventHandler(this.grdPolicy_DoubleClick);
			this.grdPolicy.Leave += new System.EventHandler(this.grdPolicy_Leave);
			// 
			// lblBegin
			// 
			this.lblBegin.AutoSize = true;
			this.lblBegin.Location = new System.Drawing.Point(9, 19);
			this.lblBegin.Name = "lblBegin";
			this.lblBegin.Size = new System.Drawing.Size(47, 15);
			this.lblBegin.TabIndex = 0;
			this.lblBegin.Text = "開始(&S):";
			// 
			// lblEnd
			// 
			this.lblEnd.AutoSize = true;
			this.lblEnd.Location = new System.Drawing.Point(240, 19);
			this.lblEnd.Name = "lblEnd";
			this.lblEnd.Size = new System.Drawing.Size(46, 15);
			this.lblEnd.TabIndex = 2;
			this.lblEnd.Text = "終了(&E):";
			// 
			// dtpBegin
			// 
			this.dtpBegin.CustomFormat = "yyyy年M月d日 H時";
			this.dtpBegin.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpBegin.Location = new System.Drawing.Point(64, 16);
			this.dtpBegin.Name = "dtpBegin";
			this.dtpBegin.Size = new System.Drawing.Size(152, 19);
			this.dtpBegin.TabIndex = 1;
			// 
			// dtpEnd
			// 
			this.dtpEnd.CustomFormat = "yyyy年M月d日 H時";
			this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpEnd.Location = new System.Drawing.Point(296, 16);
			this.dtpEnd.Name = "dtpEnd";
			this.dtpEnd.Size = new System.Drawing.Size(152, 19);
			this.dtpEnd.TabIndex = 3;
			// 
			// FrmSendPolicyForTimeLimit
			// 
			this.AcceptButton = this.btnSend;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(531, 280);
			this.Controls.Add(this.dtpBegin);
			this.Controls.Add(this.grdPolicy);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.lblPolicy);
			this.Controls.Add(this.lblBegin);
			this.Controls.Add(this.lblEnd);
			this.Controls.Add(this.dtpEnd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSendPolicyForTimeLimit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "時限付きポリシー適用";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSendPolicyForTimeLimit_Closing);
			((System.ComponentModel.ISupportInitialize)(this.grdPolicy)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 配信
		/// </summary>
		private void btnSend_Click(object sender, System.EventArgs e) {
			if(bGetComputerID !=true)
				return ;

			// Sending goes ahead only if the end time is in the future and after the start time.
			if (!CheckDateTime())
				return;

			// The wait cursor covers the whole database round-trip. The form then closes whether
			// the send succeeded or showed a warning.
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			this.SendPolicyAll();
			Cursor.Current = System.Windows.Forms.Cursors.Default;
			this.Close();
		}

		private bool CheckDateTime() {
			DateTime begin = this.dtpBegin.Value;
			DateTime end = this.dtpEnd.Value;
			// Compares the full picker values, minutes included, although only whole hours are
			// sent.
			if (end <= DateTime.Now) {
				this.ShowWarningMsg("終了日時は現在日時より大きくしてください。");
				return false;
			}
			else if (begin >= end) {
				this.ShowWarningMsg("開始日時は終了日時より小さくしてください。");
				return false;
			}
			else {
				return true;
			}
		}

		private void SendPolicyAll() {
			// The minutes are forced to 00: a picker at 14:37 becomes "yyyy/MM/dd 14:00:00".
			string strBeginTime = this.dtpBegin.Value.ToString("yyyy/MM/dd HH:00:00");
			string strEndTime = this.dtpEnd.Value.ToString("yyyy/MM/dd HH:00:00");
			// The policy sent is the file name in column 0 of the grid's current row.
			int row = this.grdPolicy.CurrentRowIndex;
			string policy = this.grdPolicy[row, 0].ToString();

			// WKSettings.ini ファイルから情報を取得する
			Hashtable htWFCooperationDBInfo = this.GetWFCooperationDBInfo();
			// Each settings helper has already shown its own warning, so a null result just ends
			// the send.
			if (htWFCooperationDBInfo == null)
				return;

			// WKInfoSettings.ini ファイルから情報を取得する
			Hashtable htApplicationInfo = this.GetApplicationInfo();
			if (htApplicationInfo == null)
				return;

			string userID = (string)htApplicationInfo["SUBMIT_USER_ID"];
			string userName = (string)htApplicationInfo["SUBMIT_USER_NAME"];
			string coCode = (string)htApplicationInfo["CO_CODE"];
			string businessCode = (string)htApplicationInfo["BUSINESS_CODE"];

			// WF の DB に接続する
			try {
				// Opens the workflow connection that the count query, SendPolicy and DBClose all
				// use.
				CAccessDBForWFCooperation.ConnectDS(
					(string)htWFCooperationDBInfo["DATASOURCE_WF"],
					(string)htWFCooperationDBInfo["USER_WF"],
					(string)htWFCooperationDBInfo["PASSWORD_WF"]);
			}
			catch (Exception ex) {
				this.ShowWarningMsg("データソースへの接続が失敗しました。");
				return;
			}

			try {
				// 案件番号の最大値を取得する
				int ankenCounter = 0;
				string sql = string.Empty;
				DataSet ds = null;
				// Gets the largest request number starting with "BF"; the number for the first new
				// request is derived from it.
				sql = "select max(ANKEN_NO) from RN_DAT_ANKEN_T where CHARINDEX('BF', ANKEN_NO) = 1";
				ds = CAccessDBForWFCooperation.Fill(sql);
				int iCount = ds.Tables[0].Rows[0].ItemArray.Length;
				object iValue = ds.Tables[0].Rows[0].ItemArray[0];
				
				if (ds.Tables[0].Rows[0].ItemArray.Length != 1 ||
					ds.Tables[0].Rows[0].ItemArray[0] is System.DBNull) {
					
					// データベースに案件番号が一件も登録されていない場合は
					// 新規に案件番号の末尾カウンターは 1 から始める
					ankenCounter = 1;
				}
				else {
					// データベースに案件番号が登録されている場合は 
					// 一番大きい案件番号の末尾のカウンターを取り出して
					// 一つ加算して、案件番号を生成していく
					string maxNumber = ds.Tables[0].Rows[0].ItemArray[0].ToString();
					// Reads the eight digits after the two-letter prefix: "BF00000041" gives 41,
					// so the first new request is "BF00000042".
					int counter = int.Parse(maxNumber.Substring(2, 8));
					ankenCounter = counter + 1;
				}

				// ポリシーを全て配信する
				foreach (string computerID in this.computers) {
					// Eight digits allow at most 99999999; on reaching 100000000 the loop stops
					// and the remaining computers get no request.
					if (ankenCounter >= 100000000) {
						MessageBox.Show("案件番号が上限に達しました。新しい案件番号を生成できません。");
						break;
					}

					// ポリシーを案件ごとに発行していくために新たにポリシー番号を作る
					string ankenNumber = string.Format("BF{0:00000000}", ankenCounter);

					// ComputerID からコンピュータ名を取得する
					sql = string.Format("select COMPUTER_NAME from " +
						"BF_COMPUTER_M " +
						"where COMPUTER_ID = '{0}'", (computerID ?? string.Empty).Replace("'", "''"));
					// The computer name comes from the database behind CAccessDB, which is
					// separate from the workflow connection. If SendPolicy throws for one
					// computer, the catch below ends the loop, so later computers get nothing
					// while earlier ones stay committed.
					ds = CAccessDB.Fill(sql);
					string computerName = ds.Tables[0].Rows[0].ItemArray[0].ToString();

					// ポリシーを配信する
					// WF などの操作をして配信を実行する
					this.SendPolicy(
						computerName, userID, userName, coCode, businessCode,
						ankenNumber, strBeginTime, strEndTime, policy);

					// 末尾の数字を一つ足して次のポリシーを生成する
					ankenCounter += 1;
				}
			}
			catch (Exception ex) {
				this.ShowWarningMsg("DB接続中にエラーが発生しました。");
				Console.WriteLine(ex.ToString());
			}

			this.DBClose();
		}

		// ワークフローからポリシーを配信する処理を行う
		private void SendPolicy(
			string computerName, string userID, string userName,
			string coCode, string businessCode, string ankenNumber,
			string startTime, string endTime, string policyName) {
			// トランザクションの中で DB 処理を開始する
			try {
				// The four inserts below (execution, request, history and popup rows) are
				// committed together, all sharing the same request number.
				CAccessDBForWFCooperation.BeginTransaction();
				// Insert 用の Hashtable とコマンドテキストを作りつつ
				// DB の変更を行う
				// 処理中のエラーに備えてトランザクションで保護する
				Hashtable htInsts = new System.Collections.Hashtable();
				htInsts["ANKEN_NO"] = ankenNumber;
				htInsts["OPERATION_FLAG"] = 0;
				htInsts["RETRY_COUNT"] = 0;
				string commandText = this.CreateInsertCommandText("RN_DAT_ANKEN_EXC_T", htInsts);
				CAccessDBForWFCooperation.NonQuery(commandText);

				htInsts = new Hashtable();
				// Fixed values identifying the property and the device classes; ITEM4 lists the
				// same three devices by name.
				htInsts["PROPERTY_NO"] = "1-1-1-5;1-1-1-3;1-1-1-4";
				htInsts["ACTION"] = 0;
				htInsts["START_TIME"] = startTime;
				htInsts["END_TIME"] = endTime;
				htInsts["USER_ID"] = string.Empty;
				htInsts["USER_NAME"] = string.Empty;
				htInsts["SUBMIT_USER_ID"] = userID;
				htInsts["SUBMIT_USER_NAME"] = userName;
				htInsts["ACCOUNT"] = string.Empty;
				htInsts["COMPUTER_NAME"] = computerName;
				htInsts["CO_CODE"] = coCode;
				htInsts["BUSINESS_CODE"] = businessCode;
				htInsts["ANKEN_NO"] = ankenNumber;
				htInsts["SUBMIT_TIME"] = DateTime.Now.ToString("yyyy/MM/dd");
				htInsts["ADMIT_USER_ID1"] = string.Empty;
				htInsts["ADMIT_USER_ID2"] = string.Empty;
				htInsts["ADMIT_USER_ID3"] = string.Empty;
				htInsts["ADMIT_USER_ID4"] = string.Empty;
				htInsts["ADMIT_USER_ID5"] = string.Empty;
				htInsts["ADMIT_USER_ID6"] = string.Empty;
				htInsts["ADMIT_USER_ID7"] = string.Empty;
				htInsts["ADMIT_USER_ID8"] = string.Empty;
				htInsts["ADMIT_USER_ID9"] = string.Empty;
				htInsts["ADMIT_USER_ID10"] = string.Empty;
				htInsts["ST_KIND"] = 10;
				htInsts["ERROR_CAUSE"] = string.Empty;
				htInsts["ITEM1"] = "時限付ポリシー適用";
				htInsts["ITEM2"] = policyName;
				htInsts["ITEM3"] = string.Empty;
				htInsts["ITEM4"] = "USB;内蔵CD/DVD;内蔵FD";
				htInsts["ITEM5"] = string.Empty;
				htInsts["ITEM6"] = string.Empty;
				htInsts["ITEM7"] = string.Empty;
				htInsts["ITEM8"] = string.Empty;
				htInsts["ITEM9"] = string.Empty;
				htInsts["ITEM10"] = string.Empty;
				htInsts["ITEM11"] = string.Empty;
				htInsts["ITEM12"] = string.Empty;
				htInsts["ITEM13"] = string.Empty;
				htInsts["ITEM14"] = string.Empty;
				htInsts["ITEM15"] = string.Empty;
				htInsts["ITEM16"] = string.Empty;
				htInsts["ITEM17"] = string.Empty;
				htInsts["ITEM18"] = string.Empty;
				htInsts["ITEM19"] = string.Empty;
				htInsts["ITEM20"] = string.Empty;
				htInsts["ITEM21"] = string.Empty;
				htInsts["ITEM22"] = string.Empty;
				htInsts["ITEM23"] = string.Empty;
				htInsts["ITEM24"] = string.Empty;
				htInsts["ITEM25"] = string.Empty;
				htInsts["ITEM26"] = string.Empty;
				htInsts["ITEM27"] = string.Empty;
				htInsts["ITEM28"] = string.Empty;
				htInsts["ITEM29"] = string.Empty;
				htInsts["ITEM30"] = string.Empty;
				commandText = this.CreateInsertCommandText("RN_DAT_ANKEN_T", htInsts);
				CAccessDBForWFCooperation.NonQuery(commandText);

				htInsts = new Hashtable();
				// A null value is left out of the INSERT by CreateInsertCommandText, so STATUS_ID
				// gets no value from this statement.
				htInsts["STATUS_ID"] = null;
				htInsts["ANKEN_NO"] = ankenNumber;
				htInsts["COMMIT_TIME"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
				htInsts["RECEIVE_TIME"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
				htInsts["ST_KIND"] = 10;
				htInsts["ERROR_CAUSE"] = string.Empty;
				htInsts["COMMIT_KIND"] = 1;
				commandText = this.CreateInsertCommandText("RN_EXEC_CAREER_T", htInsts);
				CAccessDBForWFCooperation.NonQuery(commandText);

				htInsts = new Hashtable();
				htInsts["ANKEN_NO"] = ankenNumber;
				htInsts["SHOW_LOAD_POPUP"] = 1;
				htInsts["SHOW_UNLOAD_POPUP"] = 1;
				htInsts["LOAD_POPUP_CONTENT"] = "ポリシーが適用されました。";
				htInsts["UNLOAD_POPUP_CONTENT"] = "ポリシーが解除されました。";
				commandText = this.CreateInsertCommandText("RN_WK_SHOW_POPUP", htInsts);
				CAccessDBForWFCooperation.NonQuery(commandText);

				CAccessDBForWFCooperation.Commit();
			}
			catch (Exception ex) {
				// Passes the error up to the catch in SendPolicyAll, which shows the warning and
				// stops the loop.
				throw ex;
			}
		}

		/// <summary>
		/// DB を閉じる
		/// </summary>
		private void DBClose() {
			try {
				// Errors on close are ignored so that closing the connection never shows a second
				// message.
				CAccessDBForWFCooperation.Close();
			}
			catch (Exception ex) {
			}
		}

		/// <summary>
		/// DB へ挿入する SQL 文を生成して返却する
		/// </summary>
		/// <param name="tableName">テーブル名</param>
		/// <param name="columns">カラム（キー）とその値（バリュー）</param>
		private string CreateInsertCommandText(string tableName, Hashtable columns) {
			// Builds the column list and the VALUES list from the same arrayColumns, so names and
			// values stay paired even though Hashtable key order is not fixed.
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("INSERT INTO {0} (", tableName);

			ArrayList arrayColumns = new ArrayList();
			// Keys whose value is null are dropped here, so they appear in neither list.
			foreach (string column in columns.Keys) {
				object columnValue = columns[column];
				
				// NULL 値の場合は INSERT 文を作る際に無視する
				if (columnValue != null) {
					arrayColumns.Add(column);
				}
			}

			for (int i = 0; i < arrayColumns.Count; i++) {
				builder.Append((string)arrayColumns[i]);
				if (i < arrayColumns.Count - 1)
					builder.Append(",");
			}
			builder.Append(") VALUES (");

			// Strings are quoted with each ' doubled, ints are written as is, and anything else
			// becomes NULL. Example: {ANKEN_NO:"BF00000042", RETRY_COUNT:0} gives INSERT INTO T
			// (ANKEN_NO,RETRY_COUNT) VALUES ('BF00000042',0), with the pairs possibly in the other
			// order.
			for (int i = 0; i < arrayColumns.Count; i++) {
				string column = (string)arrayColumns[i];
				object columnValue = columns[column];

				// 文字列を判断して ' で囲むかどうかを決める
				if (columnValue is string)
					builder.AppendFormat("'{0}'", ((string)columnValue).Replace("'", "''"));
				else if (columnValue is int)
					builder.Append(columnValue.ToString());
				else
					builder.Append("NULL");

				if (i < arrayColumns.Count - 1)
					builder.Append(",");
			}
			builder.Append(")");

			return builder.ToString();
		}

		/// <summary>
		/// WKSettings.ini ファイルから、
		/// WF の DB へ接続するための情報を取得する
		/// </summary>
		/// <returns>
		/// WF の DB へ接続するための情報。
		/// ただし、取得に失敗した場合は null
		/// </returns>
		private Hashtable GetWFCooperationDBInfo() {
			Hashtable ht = new Hashtable();
			string path = this.GetWKFlowMMInstallPath();

			if (path == null)
				return null;

			// The settings file sits under the Setting folder of the install path read from the
			// registry.
			string iniFile = path + @"\Setting\WKSettings.ini";

			if (!File.Exists(iniFile)) {
				this.ShowWarningMsg("WKSettings.ini が見つかりませんでした。");
				return null;
			}

			try {
				ht["DATASOURCE_WF"] = CProfile.GetValueString("DATABASE_WF", "DATASOURCE_WF", iniFile);
				ht["USER_WF"] = CProfile.GetValueString("DATABASE_WF", "USER_WF", iniFile);
				ht["PASSWORD_WF"] = CProfile.GetValueString("DATABASE_WF", "PASSWORD_WF", iniFile);
			}
			catch (Exception ex) {
				this.ShowWarningMsg("WKSettings.ini の読み込みに失敗しました。");
				return null;
			}

			return ht;
		}

		/// <summary>
		/// WKFlow の MainManager がインストールされているパスを返却する
		/// </summary>
		private string GetWKFlowMMInstallPath() {
			RegistryKey regkey = null;
			object val = null;

			// インストール先のパスをレジストリから取得する
			try {
				// Read from HKEY_LOCAL_MACHINE. A missing key or missing value shows a warning and
				// returns null, and any other exception returns null with no message.
				regkey = Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\TORTELIO\WKFlow\MainManager");
				if (regkey == null) {
					this.ShowWarningMsg(
						@"レジストリ SOFTWARE\TORTELIO\WKFlow\MainManager\INSTALLPATH "
						+ "が見つかりません。");
					return null;
				}

				val = regkey.GetValue(@"INSTALLPATH");
				if (val == null) {
					this.ShowWarningMsg(
						@"レジストリ SOFTWARE\TORTELIO\WKFlow\MainManager\INSTALLPATH " 
						+ "が見つかりません。");
					regkey.Close();
					return null;
				}
	
				regkey.Close();
			}
			catch (Exception ex) {
				return null;
			}

			return val.ToString();
		}

		/// <summary>
		/// WKInfoSettings.ini ファイルから情報を取得する
		/// </summary>
		/// <returns>
		/// WKInfoSettings.ini ファイルからの取得情報。
		/// ただし、取得に失敗した場合は null
		/// </returns>
		private Hashtable GetApplicationInfo() {
			Hashtable ht = new Hashtable();
			// The ini file used here lives in the application's own settings folder, not under the
			// install path used by GetWFCooperationDBInfo.
			string path = CAccessFile.PATH_SETTING;
			if (path == null)
				return null;

			string iniFile = path + @"\WKInfoSettings.ini";
			if (!File.Exists(iniFile)) {
				this.ShowWarningMsg("WKInfoSettings.ini が見つかりませんでした。");
				return null;
			}

			try {
				ht["SUBMIT_USER_ID"] = CProfile.GetValueString("SEND_POLICY_FOR_TIME_LIMIT_INFO", "SUBMIT_USER_ID", iniFile);
				ht["SUBMIT_USER_NAME"] = CProfile.GetValueString("SEND_POLICY_FOR_TIME_LIMIT_INFO", "SUBMIT_USER_NAME", iniFile);
				ht["CO_CODE"] = CProfile.GetValueString("SEND_POLICY_FOR_TIME_LIMIT_INFO", "CO_CODE", iniFile);
				ht["BUSINESS_CODE"] = CProfile.GetValueString("SEND_POLICY_FOR_TIME_LIMIT_INFO", "BUSINESS_CODE", iniFile);
			}
			catch (Exception ex) {
				this.ShowWarningMsg("WKInfoSettings.ini の読み込みに失敗しました。");
				return null;
			}

			// The four values are checked in this order. The first one that is missing or empty is
			// reported and null is returned, so a send never goes ahead with a blank submitter or
			// code.
			if (ht["SUBMIT_USER_ID"] == null || (string)ht["SUBMIT_USER_ID"] == string.Empty) {
				this.ShowWarningMsg("WKInfoSettings.ini からSUBMIT_USER_ID(ユーザーID)が取得できませんでした。");
				return null;
			}
			else if (ht["SUBMIT_USER_NAME"] == null || (string)ht["SUBMIT_USER_NAME"] == string.Empty) {
				this.ShowWarningMsg("WKInfoSettings.ini からSUBMIT_USER_NAME(ユーザー名)が取得できませんでした。");
				return null;
			}
			else if (ht["CO_CODE"] == null || (string)ht["CO_CODE"] == string.Empty) {
				this.ShowWarningMsg("WKInfoSettings.ini からCO_CODE(会社コード)が取得できませんでした。");
				return null;
			}
			else if (ht["BUSINESS_CODE"] == null || (string)ht["BUSINESS_CODE"] == string.Empty) {
				this.ShowWarningMsg("WKInfoSettings.ini からBUSINESS_CODE(業務コード)が取得できませんでした。");
				return null;
			}
			return ht;
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e) {
			Close();
		}

/////////////////////////////////////////////////////////////////////////////////////////////
//////////////////////////grid関係の処理/////////////////////////////////////////////////////
/////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// grid中のアクティブ行をセットする
		/// </summary>
		private void grdPolicy_Click(object sender, System.EventArgs e)
		{
			SelectCurRow();
		}

		/// <summary>
		/// Used by click, double-click and key release. Out-of-range rows, such as -1 on an empty
		/// grid, are ignored.
		/// </summary>
		private void SelectCurRow() {
			int iRow = grdPolicy.CurrentRowIndex;
			if(iRow >=0 && iRow < dt.Rows.Count) 
			{
				// Unselecting every row first keeps the selection to a single row.
				for (int i = 0; i < dt.Rows.Count; i++)
					grdPolicy.UnSelect(i);

				// Remembered so WndProc can select this row again after a column header click
				// changes the selection.
				nLastRow = iRow;
				grdPolicy.Select(iRow);
				if(grdPolicy.IsSelected(iRow)) {
					this.btnSend.Enabled = true;
				}
				else{
					this.btnSend.Enabled = false;
				}
			}
		}

		/// <summary>
		/// グリッドをダブルクリックしたとき、
		/// 現在の行を選択する
		/// </summary>
		private void grdPolicy_DoubleClick(object sender, System.EventArgs e)
		{
			SelectCurRow();
		}

		private void grdPolicy_KeyUp(object sender, KeyEventArgs e)
		{
			SelectCurRow();
		}

		//////////////////////////////////////////////////////////////////////////////
		
		private void FrmSendPolicyForTimeLimit_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// When the grid failed to build, nothing is saved, so the last good widths remain in
			// the registry.
			if (bException)	return;

			try {
			//グリッドのカラム幅を保存する
				Common.SetGridColWidth (grdPolicy, REGKEY_COLUMN);
			}
			catch (Exception ex) {
				ShowWarningMsg(ex.Message);
			}
		}

		/// <summary>
		/// フレームに出力するメッセージ（警告）
		/// </summary>
		private void ShowWarningMsg(string strMsg) {
			MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"),
				System.Windows.Forms.MessageBoxButtons.OK, 
				System.Windows.Forms.MessageBoxIcon.Warning);
		}

		/// <summary>
		/// アクセスキーを処理する（Alt+文字、単独のAltキー）
		/// </summary>
		protected override bool ProcessMnemonic( char charCode ) {
			// Access keys work only while the last grid KeyDown had Alt pressed; otherwise the
			// form reports the key as not handled.
			if(true == bAltKeyPress) {
				return base.ProcessMnemonic( charCode );
			}
			return false;
		}

		/// <summary>
		/// 特定のキーを無効とする
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true marks Ctrl+A and Ctrl+Shift+A as handled, so no control receives
			// them.
			if(keyData == (Keys.Control | Keys.A)) {
				return true;//コントロールに対応しない処理は、放棄する
			}
			if(keyData == (Keys.Control | Keys.Shift | Keys.A))
			{
				return true;
			}
			else {
			    return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		/// <summary>
		/// 製品IDから製品名を取得する
		/// </summary>
		/// <returns>製品名</returns>
		private string AddColumnSort(String strID) {
			// The ID comes in as text from aryProductID and is turned back into an int, because
			// myHT is keyed by int; the product name is then used as both column name and header.
			int nID = System.Convert.ToInt32(strID);
			string strName = myHT[nID].ToString();

			return strName;
		}

		private void grdPolicy_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Records whether Alt was held, for ProcessMnemonic.
			bAltKeyPress = e.Alt;
		}

		private void grdPolicy_Leave(object sender, System.EventArgs e) {
			int iRow = grdPolicy.CurrentRowIndex;
			// When focus leaves the grid with a row current but not selected, the row is selected
			// again and focus moves to the send button.
			if(iRow > 0 && !grdPolicy.IsSelected(iRow)) {
				grdPolicy.Select(iRow);
				this.btnSend.Focus ();
			}
		}

		private void grdPolicy_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Only a left click on a header within the styled columns sets bColumnHeader; the
			// WndProc override then acts on it.
			hit = grdPolicy.HitTest(e.X, e.Y);

			if (DataGrid.HitTestType.ColumnHeader == hit.Type
				&& hit.Column < tableStyle.GridColumnStyles.Count
				&& MouseButtons.Left == e.Button) {
				bColumnHeader = true;
			}

		}

		protected override void WndProc(ref Message m) {
			// The base handling runs first, so the grid has applied its own reaction to the header
			// click before the selection is restored.
			base.WndProc (ref m);

			//カラムヘッダーをクリックしたとき
			if (m.Msg != 0x0000001C && bColumnHeader) {
				// With no rows, or with the last row selected and the current cell in the last
				// product column, the Leave logic runs; otherwise the row saved in nLastRow is
				// selected again.
				int iRow = this.dt.Rows.Count;
				if(iRow <= 0) {//グリッドに行が無いとき
					this.grdPolicy_Leave(null,null);
				}
				else if(grdPolicy.IsSelected(iRow - 1)//かつ、最終行が選択されいて
					&& grdPolicy.CurrentCell.ColumnNumber == this.aryProductName.Count) {//かつ、カレントセルの列が最終列のとき
					this.grdPolicy_Leave(null,null);
				}
				else {
					//直前にセットされていた行に再度セットする
					grdPolicy.Select(nLastRow);
				}
				
			}

			// The header-click flag stays set, and the reselect above keeps running on each
			// message, until a message with code 0x1C arrives.
			if (m.Msg == 0x0000001C && bColumnHeader) {
				bColumnHeader = false;
			}
		}
	}
}
