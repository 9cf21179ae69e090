/*
 * Shows the delivery history and per-computer delivery status stored in the database, and lets the
 * user stop a running file delivery or delete a history entry. The constructor builds the grid's
 * DataTable and column styles, restores the grid sort from the registry and fills the history list
 * once; FrmSendResult_Load then restores the window size and splitter positions. Picking a history
 * item clears the status table, sets the button states from flags kept in the item's sub-items,
 * and then reloads the status grid and the detail text box for that session ID. Stop and delete
 * write straight to the database and then update the list in place, and closing the form saves
 * column widths, sort, window state and splitter sizes back to the registry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TORTELIO.BFMainUI.Comm.GridStyle;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// FrmSendResult の概要の説明です。
	/// </summary>
	public class FrmSendResult : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblSendHistory;
		private System.Windows.Forms.Label lblSendStatus;
		private System.Windows.Forms.DataGrid grdSendStatus;
		/// <summary>
		/// Scratch row reused by LoadSendStatus for each status row it copies into dataTable; it is
		/// only valid until the next NewRow call.
		/// </summary>
		private DataRow dr;

        private System.Windows.Forms.Button btnStopSend;
		private System.Windows.Forms.Button btnClose;
		private DataGridTableStyle tableStyle;
		private DataTable dataTable;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.ListView lsvSendHistory;
		private DataView dataView;
		/// <summary>
		/// N_SENDENDFLAG through N_CANCEL index the columns of the LoadSendHistory query result,
		/// not the list item's sub-items, whose order is date-and-type, end flag, session ID,
		/// can-cancel, cancel, send type.
		/// </summary>
		private const int N_SENDENDFLAG = 0;
		private const int N_DATE = 1;
		private const int N_TYPE = 2;
		private const int N_SESSIONID = 3;
        private const int N_CAN_CANCEL = 4;
        private const int N_CANCEL = 5;
        /// <summary>
        /// Holds "s" or "c" when the last key pressed in the grid was an unmodified S or C;
        /// btnStopSend_Click and btnClose_Click consume it and skip their action once when it
        /// matches.
        /// </summary>
        private string m_strKeyDown = "";
		/// <summary>
		/// Full registry path used to store the grid's sort column ("Sort") and direction
		/// ("Order"); REGKEY_COL below is the shorter form handed to Common for the column widths.
		/// </summary>
		private const string REGKEY_COLUMN = @"SOFTWARE\TORTELIO\BarrierFrame\UI\ResultSendCmd\Column";
        private const string REGKEY_COL = @"ResultSendCmd\Column";
		private TextColumnStyle columnStyleComputerName;
		private TextColumnStyle columnStyleGroupName;
		private TextColumnStyle columnStyleResult;
		private ColumnHeader columnHeaderType;
		/// <summary>
		/// Result of the hit test in DrawRect, kept between paints only as a field.
		/// </summary>
		private DataGrid.HitTestInfo hit;
		private ImageList imageList;
		/// <summary>
		/// Starts as the three header text lengths and is passed by reference to
		/// Common.GetGridColWidth; when that call returns true, its three entries are used as the
		/// column widths.
		/// </summary>
		private int[] nColWidth;
		private Button btnDelete;
		private Panel panMain;
		private Panel panLeft;
		private RichTextBox rtfSessionInfo;
		private Splitter sptLeftDataGrid;
		private Splitter sptListRichTextBox;

		/// <summary>
		/// Registry names and defaults for the window geometry; Closing writes these values and
		/// FrmSendResult_Load reads them back.
		/// </summary>
		private struct FrmSendResultPos
		{
			//** DefaultUI(ResultSendCmd)レジストリ **
			public const string PATH				= @"SOFTWARE\TORTELIO\BarrierFrame\UI\ResultSendCmd";
			public const string KEY_WIDTH			= "Width";
			public const string KEY_HEIGHT			= "Height";
			public const string KEY_LEFTWIDTH		= "LeftWidth";
			public const string KEY_LEFTHEIGHT		= "LeftHeight";
			public const string KEY_STATE			= "State";
			public const string KEY_TOP				= "Top";
			public const string KEY_LEFT			= "Left";
			public const int WIDTH_DEFAULT			= 640;
			public const int HEIGHT_DEFAULT			= 480;
			public const int TOP_DEFAULT			= 0;
			public const int LEFT_DEFAULT			= 0;
			public const int LEFTWIDTH_DEFAULT		= 200;
			public const int LEFTHEIGHT_DEFAULT		= 200;
			public const int STATE_DEFAULT			= 0;		// Normal
		}

		#region コンストラクタ/デストラクタ
		public FrmSendResult()
		{

			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();

			// アイコンファイルを読み込みます。
            try
            {
                // Icon loading sits inside a catch-all, so a failure leaves the form without its
                // icon and the list without images, but the form still opens. The three images are
                // added in order and become image indices 0, 1 and 2, which LoadSendHistory uses
                // for the completed, stopped and running states.
                IconHandler icons = new IconHandler(IconHandler.BF_ICON_FILE);
                this.Icon = icons.IconsFromFile((IntPtr)119);
                this.imageList.Images.Add(icons.IconsFromFile((IntPtr)107));
                this.imageList.Images.Add(icons.IconsFromFile((IntPtr)104));
                this.imageList.Images.Add(icons.IconsFromFile((IntPtr)116));
            }
            catch { }

			// The wait cursor covers the table setup and the first database read in
			// ShowSendHistory, and it is reset at the end of the constructor.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			dataTable = new DataTable();
			dataTable.TableName = "SendResult";

			// スキーマを作成
			dataTable.Columns.Add("ComputerName", typeof(string));
			dataTable.Columns.Add("GroupName", typeof(string));
			dataTable.Columns.Add("Result", typeof(string));
			// SendID is held in the table but has no column style, so the grid shows only the
			// first three columns.
			dataTable.Columns.Add("SendID", typeof(string));

			// Every column defaults to an empty string, so a new row never holds DBNull in a
			// column that is not set.
			for ( int i = 0; i < dataTable.Columns.Count; i++ )
				dataTable.Columns[i].DefaultValue = "";

			// スタイルを作成
			tableStyle = new DataGridTableStyle();

			columnStyleComputerName = new TextColumnStyle();		// ﾃｷｽﾄﾎﾞｯｸｽ
			columnStyleGroupName = new TextColumnStyle();
			columnStyleResult = new TextColumnStyle();

			grdSendStatus.TableStyles.AddRange(new DataGridTableStyle[]{tableStyle});
			tableStyle.DataGrid = grdSendStatus;

			// DataTableStyleの設定
			tableStyle.AllowSorting = true;
			tableStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[]{ columnStyleComputerName, columnStyleGroupName, columnStyleResult });
			tableStyle.HeaderForeColor = SystemColors.ControlText;
			tableStyle.SelectionBackColor = SystemColors.Highlight;
			tableStyle.SelectionForeColor = SystemColors.HighlightText;
			// The style only applies because MappingName equals the DataTable's TableName
			// "SendResult"; renaming the table without changing this leaves the grid with default
			// columns.
			tableStyle.MappingName = dataTable.TableName;
			tableStyle.RowHeadersVisible = false;
			tableStyle.RowHeaderWidth = 0;

			// TextColumnStyleの設定
			columnStyleComputerName.Format = "";
			columnStyleComputerName.FormatInfo = null;
			columnStyleComputerName.HeaderText = "コンピュータ名";
			columnStyleComputerName.MappingName = dataTable.Columns[0].ColumnName;
			columnStyleComputerName.Width = 100;
            columnStyleComputerName.TextBox.MaxLength = 30;
			columnStyleComputerName.CanEdit = false;
			columnStyleComputerName.TextBox.ImeMode = ImeMode.Disable;
			columnStyleComputerName.Alignment = HorizontalAlignment.Center;

			columnStyleGroupName.HeaderText = "部署";
			columnStyleGroupName.MappingName = dataTable.Columns[1].ColumnName;
			columnStyleGroupName.Width = 200;
			columnStyleGroupName.TextBox.MaxLength = 8;
			columnStyleGroupName.CanEdit = false;
			columnStyleGroupName.TextBox.ImeMode = ImeMode.Disable;
			columnStyleGroupName.Alignment = HorizontalAlignment.Center;

			columnStyleResult.HeaderText = "結果";
			columnStyleResult.MappingName = dataTable.Columns[2].ColumnName;
			columnStyleResult.Width = 100;
			columnStyleResult.TextBox.MaxLength = 8;
			columnStyleResult.CanEdit = false;
			columnStyleResult.TextBox.ImeMode = ImeMode.Disable;
			columnStyleResult.Alignment = HorizontalAlignment.Center;
			
			dataView = dataTable.DefaultView;
			grdSendStatus.DataSource = dataTable;

			// カラム幅の設定
			nColWidth = new int[]{	columnStyleComputerName.HeaderText.Length,
									columnStyleGroupName.HeaderText.Length,
									columnStyleResult.HeaderText.Length};

			// If no saved widths are found, the three columns share the grid's client width evenly
			// through SetColumnWidth.
			if(!Common.GetGridColWidth(grdSendStatus, ref nColWidth, REGKEY_COL))
			{
				SetColumnWidth();
			}
			else
			{
				columnStyleComputerName.Width	= nColWidth[0];
				columnStyleGroupName.Width		= nColWidth[1];
				columnStyleResult.Width			= nColWidth[2];
			}

			// ソートの順序を取得する
			string strOrder;
			string strSort;
			string strSortOrder;
			string strOrderOrder;

			// Sort selects the column (0 ComputerName, 1 GroupName, 2 Result) and Order the
			// direction; FrmSendResult_Closing writes both values back.
			strSort = CAccessReg.GetRegistryValueEx(REGKEY_COLUMN, "Sort", "0");		// デフォルトで「コンピュータ名(ないと思うけど)
			strOrder = CAccessReg.GetRegistryValueEx(REGKEY_COLUMN, "Order", "0");		// デフォルト値は「ソートなし(オリジナル)」ケースによってはデータベースの生成ミスで落ちてしまう。
			strSortOrder = "";
			strOrderOrder = "";

			if(strOrder == "0")	// 0:なし, 1:昇順, 2:降順
			{
				// ソートはしない
			}
			else
			{
				if (strSort == "0")
				{
					strSortOrder = "ComputerName";	//コンピュータ名
				}
				else if (strSort == "1")
				{
					strSortOrder = "GroupName";		//部署名
				}
				else if (strSort == "2")
				{
					strSortOrder = "Result";		//結果
				}

				if (strOrder == "2")
				{
					strOrderOrder = " DESC";		//降順
				}

                // Example: Sort "1" and Order "2" give "[GroupName] DESC"; Sort "0" and Order "1"
                // give "[ComputerName]".
                dataTable.DefaultView.Sort = string.Format("[{0}]{1}", strSortOrder, strOrderOrder);
			}

			// The history list is filled here in the constructor, before FrmSendResult_Load runs.
			ShowSendHistory();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}
		#endregion

		#region "Dispose"
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the DataTable and the style objects
			// built in the constructor are not added to it.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblSendHistory = new System.Windows.Forms.Label();
			this.lblSendStatus = new System.Windows.Forms.Label();
			this.grdSendStatus = new System.Windows.Forms.DataGrid();
			this.btnStopSend = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lsvSendHistory = new System.Windows.Forms.ListView();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.btnDelete = new System.Windows.Forms.Button();
			this.panMain = new System.Windows.Forms.Panel();
			this.sptLeftDataGrid = new System.Windows.Forms.Splitter();
			this.panLeft = new System.Windows.Forms.Panel();
			this.rtfSessionInfo = new System.Windows.Forms.RichTextBox();
			this.sptListRichTextBox = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.grdSendStatus)).BeginInit();
			this.panMain.SuspendLayout();
			this.panLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSendHistory
			// 
			this.lblSendHistory.Location = new System.Drawing.Point(9, 16);
			this.lblSendHistory.Name = "lblSendHistory";
			this.lblSendHistory.Size = new System.Drawing.Size(100, 16);
			this.lblSendHistory.TabIndex = 0;
			this.lblSendHistory.Text = "配信履歴(&L):";
			// 
			// lblSendStatus
			// 
			this.lblSendStatus.Location = new System.Drawing.Point(216, 16);
			this.lblSendStatus.Name = "lblSendStatus";
			this.lblSendStatus.Size = new System.Drawing.Size(100, 16);
			this.lblSendStatus.TabIndex = 2;
			this.lblSendStatus.Text = "配信状態(&P):";
			// 
			// grdSendStatus
			// 
			this.grdSendStatus.BackgroundColor = System.Drawing.SystemColors.Window;
			this.grdSendStatus.CaptionVisible = false;
			this.grdSendStatus.DataMember = "";
			this.grdSendStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdSendStatus.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdSendStatus.Location = new System.Drawing.Point(208, 0);
			this.grdSendStatus.Name = "grdSendStatus";
			this.grdSendStatus.ReadOnly = true;
			this.grdSendStatus.RowHeadersVisible = false;
			this.grdSendStatus.Size = new System.Drawing.Size(406, 374);
			this.grdSendStatus.TabIndex = 3;
			this.grdSendStatus.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdSendStatus_KeyDown);
			this.grdSendStatus.Click += new System.EventHandler(this.grdSendStatus_Click);
			this.grdSendStatus.DoubleClick += new System.EventHandler(this.grdSendStatus_DoubleClick);
			this.grdSendStatus.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdSendStatus_KeyUp);
			this.grdSendStatus.Leave += new System.EventHandler(this.grdSendStatus_Leave);
			this.grdSendStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.grdSendStatus_Paint);
			// 
			// btnStopSend
			// 
			this.btnStopSend.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnStopSend.Enabled = false;
			this.btnStopSend.Location = new System.Drawing.Point(8, 422);
			this.btnStopSend.Name = "btnStopSend";
			this.btnStopSend.Size = new System.Drawing.Size(88, 23);
			this.btnStopSend.TabIndex = 4;
			this.btnStopSend.Text = "配信中止(&S)";
			this.btnStopSend.Click += new System.EventHandler(this.btnStopSend_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.Location = new System.Drawing.Point(534, 422);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "閉じる(&C)";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lsvSendHistory
			// 
			this.lsvSendHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeaderType});
			this.lsvSendHistory.Dock = System.Windows.Forms.DockStyle.Top;
			this.lsvSendHistory.HideSelection = false;
			this.lsvSendHistory.Location = new System.Drawing.Point(0, 0);
			this.lsvSendHistory.MultiSelect = false;
			this.lsvSendHistory.Name = "lsvSendHistory";
			this.lsvSendHistory.Size = new System.Drawing.Size(200, 200);
			this.lsvSendHistory.SmallImageList = this.imageList;
			this.lsvSendHistory.TabIndex = 1;
			this.lsvSendHistory.View = System.Windows.Forms.View.Details;
			this.lsvSendHistory.SelectedIndexChanged += new System.EventHandler(this.lsvSendHistory_SelectedIndexChanged);
			this.lsvSendHistory.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvSendHistory_ColumnClick);
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = "履歴";
			this.columnHeaderType.Width = 178;
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(104, 422);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(88, 23);
			this.btnDelete.TabIndex = 5;
			this.btnDelete.Text = "履歴削除(&D)";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.grdSendStatus,
																				  this.sptLeftDataGrid,
																				  this.panLeft});
			this.panMain.Location = new System.Drawing.Point(8, 40);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(614, 374);
			this.panMain.TabIndex = 7;
			// 
			// sptLeftDataGrid
			// 
			this.sptLeftDataGrid.Location = new System.Drawing.Point(200, 0);
			this.sptLeftDataGrid.Name = "sptLeftDataGrid";
			this.sptLeftDataGrid.Size = new System.Drawing.Size(8, 374);
			this.sptLeftDataGrid.TabIndex = 1;
			this.sptLeftDataGrid.TabStop = false;
			this.sptLeftDataGrid.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// panLeft
			// 
			this.panLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.rtfSessionInfo,
																				  this.sptListRichTextBox,
																				  this.lsvSendHistory});
			this.panLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panLeft.Location = new System.Drawing.Point(0, 0);
			this.panLeft.Name = "panLeft";
			this.panLeft.Size = new System.Drawing.Size(200, 374);
			this.panLeft.TabIndex = 4;
			// 
			// rtfSessionInfo
			// 
			this.rtfSessionInfo.BackColor = System.Drawing.SystemColors.Control;
			this.rtfSessionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtfSessionInfo.Location = new System.Drawing.Point(0, 208);
			this.rtfSessionInfo.MaxLength = 999999999;
			this.rtfSessionInfo.Name = "rtfSessionInfo";
			this.rtfSessionInfo.ReadOnly = true;
			this.rtfSessionInfo.Size = new System.Drawing.Size(200, 166);
			this.rtfSessionInfo.TabIndex = 3;
			this.rtfSessionInfo.Text = "";
			this.rtfSessionInfo.WordWrap = false;
			// 
			// sptListRichTextBox
			// 
			this.sptListRichTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.sptListRichTextBox.Location = new System.Drawing.Point(0, 200);
			this.sptListRichTextBox.Name = "sptListRichTextBox";
			this.sptListRichTextBox.Size = new System.Drawing.Size(200, 8);
			this.sptListRichTextBox.TabIndex = 2;
			this.sptListRichTextBox.TabStop = false;
			// 
			// FrmSendResult
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(632, 453);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnClose,
																		  this.btnDelete,
																		  this.btnStopSend,
																		  this.panMain,
																		  this.lblSendStatus,
																		  this.lblSendHistory});
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "FrmSendResult";
			this.ShowInTaskbar = false;
			this.Text = "配信結果";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSendResult_Closing);
			this.Load += new System.EventHandler(this.FrmSendResult_Load);
			this.Click += new System.EventHandler(this.grdSendStatus_Click);
			this.DoubleClick += new System.EventHandler(this.grdSendStatus_DoubleClick);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdSendStatus_KeyUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmSendResult_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.grdSendStatus)).EndInit();
			this.panMain.ResumeLayout(false);
			this.panLeft.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region ShowSendHistory
		/// <summary>
		/// Wraps LoadSendHistory so that a database error is shown as a warning and reported as
		/// false instead of escaping the constructor.
		/// </summary>
		private bool ShowSendHistory()
		{
			try
			{
				LoadSendHistory();
			}
			catch(Exception ex)
			{
				MessageBox.Show(Common.GetResourceString("MES_COMM_DBERR") + ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.btnStopSend.Enabled = false;
				return false;
			}

			return true;
		}
		#endregion

		#region ToSqlNumber
		/// <summary>
		/// SQL に埋め込む数値を検証する
		/// </summary>
		private static string ToSqlNumber(string strValue)
		{
			// Parses the text as a long and returns its canonical digits, so "42" gives "42" and "
			// 42 " gives "42", while "abc" or an empty string gives the literal NULL, which turns
			// the callers' "= value" into "= NULL".
			long nValue;
			if(long.TryParse(strValue, out nValue))
				return nValue.ToString();
			return "NULL";
		}
		#endregion

		#region LoadSendHistory
		private void LoadSendHistory()
		{
            // Type 1 sessions are excluded, and SEND_CAN_CANCEL is forced to 0 for every type
            // except 2. Because of this, only file deliveries can pass the stop check in
            // lsvSendHistory_SelectedIndexChanged.
            string sql = "select ALL_SEND_END_FLAG, replace(CONVERT(varchar(19), SEND_START_DATE,120), '-', '/') AS SEND_START_DATE, " +
                "(case SEND_TYPE " +
				" when 1 then 'ポリシー全配信' " +
                " when 2 then 'ファイル配信'" +
				" when 3 then 'ポリシー一時適用'" +
				" when 4 then 'コマンド配信'" +
                " when 5 then 'サブマネージャ設定配信'" +
                " else '状態更新コマンド配信'" +
                " end) as Type," +
                "SEND_SESSION_ID," +
				"(case SEND_TYPE " +
				" when 2 then " +
				" SEND_CAN_CANCEL " +
				" else " +
				" 0 " +
                " end) as SEND_CAN_CANCEL, " +
                "SEND_CANCEL , SEND_TYPE " +
                "from BF_SEND_SESSION where SEND_TYPE<>1";	// ポリシー全配信のデータを除外する
			
			// Newest sessions come first; the list shows them in this order until a header click
			// sets a ListView sort.
			sql += " order by SEND_START_DATE desc";

			DataSet dsTemp = CAccessDB.Fill(sql);

			ListViewItem lsiTemp;
			foreach(DataRow dr in dsTemp.Tables[0].Rows)
			{
				// 配信履歴リストビューに配信履歴データを読み込む
				lsiTemp = new ListViewItem();
				// スペースが無い場合はバグります。
				string strSendEndFlag = string.Format("{0}", dr[N_SENDENDFLAG].GetHashCode());

				// The date from the query has the form yyyy/MM/dd HH:mm:ss, so sorting the list by
				// this text also sorts it by time. LoadSendInfo later splits this text at its last
				// space.
				lsiTemp.SubItems[0].Text = dr[N_DATE].ToString() + " " + dr[N_TYPE].ToString();
				lsiTemp.SubItems.Add(strSendEndFlag);
				lsiTemp.SubItems.Add(dr[N_SESSIONID].ToString());
				lsiTemp.SubItems.Add(dr[N_CAN_CANCEL].ToString());

                string strCancel = string.Format("{0}", dr[N_CANCEL].GetHashCode());
                lsiTemp.SubItems.Add(strCancel);
                lsiTemp.SubItems.Add(dr["SEND_TYPE"].ToString());

                // The cancel flag wins over the end flag because a stop sets both flags to 1; a
                // session that is neither cancelled nor ended shows the running icon.
                if (strCancel == "1")		// 送信履歴のキャンセルフラグが1:指定ならば
                {
                    lsiTemp.ImageIndex = 1;	// 停止アイコンを表示する
                }
                else if (strSendEndFlag == "1")
                {
                    lsiTemp.ImageIndex = 0;	// 完了アイコンを表示する
                }
                else
                {
                    lsiTemp.ImageIndex = 2;	// 実行中アイコンを表示する。
                }

				lsvSendHistory.Items.Add(lsiTemp);
			}

			// A width of -1 sizes the column to its longest item; with no items, the column fills
			// the list instead so that the header is not collapsed.
			if(lsvSendHistory.Items.Count != 0)
				lsvSendHistory.Columns[0].Width = -1;
			else
				lsvSendHistory.Columns[0].Width = this.lsvSendHistory.Width-5;
		}
		#endregion

		#region LoadSendStatus
		/// <summary>
		/// Relies on the caller having cleared dataTable, because rows are only appended here. When
		/// nothing is selected, the table stays empty.
		/// </summary>
		private void LoadSendStatus()
		{
			try
			{
				int nCountItm = lsvSendHistory.SelectedItems.Count;

				if (nCountItm > 0)
				{
					string strsendID = lsvSendHistory.SelectedItems[0].SubItems[2].Text;	// 配信セッションID
					// A status row with no matching computer still appears, because of the LEFT
					// JOIN, with the placeholder name. DOWNLOAD_END_FLAG 0 maps to waiting, 1 to
					// complete and anything else to failed.
					string strsql = "SELECT          ISNULL(COMPUTER_NAME, '削除済') AS COMPUTER_NAME, " +
						"DEP_NAME, " +
						"(CASE DOWNLOAD_END_FLAG WHEN 0 THEN '待機中' WHEN 1 THEN '完了'  ELSE '実行失敗' END)  AS Result, SEND_ID FROM            BF_SEND_STATUS LEFT JOIN BF_COMPUTER_M ON BF_SEND_STATUS.SENDTO_COMPUTER_ID = BF_COMPUTER_M.COMPUTER_ID LEFT JOIN US_DEPARTMENT_M ON BF_COMPUTER_M.DEP_UID = US_DEPARTMENT_M.DEP_UID WHERE           SEND_SESSION_ID = ";
					// The session ID comes from sub-item 2 of the selected item and goes through
					// ToSqlNumber before it is placed in the query.
					strsql += ToSqlNumber(strsendID);
					strsql += " AND  MAN_ATTRIBUTE_FLAG = '0'";

					DataSet dsTemp = CAccessDB.Fill(strsql);

					// Mono の DataGrid は空の一覧に最初の行が入ると行を表示せず現在行も動かなくなるため、読み込んでからつなぐ
					grdSendStatus.DataSource = null;
					foreach(DataRow dr in dsTemp.Tables[0].Rows)
					{
						// 配信状態データグリッドに配信状態データを読み込む
						this.dr = dataTable.NewRow();
						// Each value is copied with ToString, so a NULL department comes in as an
						// empty string rather than DBNull.
						this.dr[0] = dr[0].ToString();
						this.dr[1] = dr[1].ToString();
						this.dr[2] = dr[2].ToString();
						this.dr[3] = dr[3].ToString();
						dataTable.Rows.Add(this.dr);
					}
					grdSendStatus.DataSource = dataTable;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, Common.GetResourceString("MES_COMM_DBERR") + ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.btnStopSend.Enabled = false;
			}
			// Runs even after a failed load, so any rows that were already added still get a
			// current row.
			if(dataTable.Rows.Count > 0)
				this.grdSendStatus.CurrentRowIndex = 0;
		}
		#endregion

		#region lsvSendHistory_SelectedIndexChanged
		private void lsvSendHistory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			// Clearing first means the grid is empty whenever nothing is selected; this also
			// happens while ListView passes through an empty selection when the user moves from
			// one item to another.
			dataTable.Rows.Clear();

			// Stop is offered only when the session has not ended, can be cancelled and is not yet
			// cancelled; delete is offered only when stop is not. With no selection, both buttons
			// are disabled.
			if(lsvSendHistory.SelectedItems.Count > 0)
				if(lsvSendHistory.SelectedItems[0].SubItems[1].Text.Equals("0") 		// 配信終了フラグ
					&& lsvSendHistory.SelectedItems[0].SubItems[3].Text.Equals("1")		// 中止可能フラグ
                    && lsvSendHistory.SelectedItems[0].SubItems[4].Text.Equals("0"))	// キャンセルフラグ
			{
				this.btnStopSend.Enabled = true;	// 一時時適用も配信途中も中断できるように変更
				this.btnDelete.Enabled = false;		// 履歴の削除(動作中は削除できないようにする)
			}
			else
			{
				this.btnStopSend.Enabled = false;	// 配信終了もしくは実行キャンセルはしない。
				this.btnDelete.Enabled = true;		// 履歴の削除(履歴しか削除できないようにする)
			}
			else
			{
				this.btnStopSend.Enabled = false;
				this.btnDelete.Enabled = false;
			}
			// The status grid must be loaded before the detail text, and both read the current
			// selection.
			LoadSendStatus();
            LoadSendInfo();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}
		#endregion

		#region btnStopSend_Click
		private void btnStopSend_Click(object sender, System.EventArgs e)
		{
			// Swallows one click that follows an unmodified S key in the grid, then clears the
			// flag.
			if(this.m_strKeyDown.ToLower().Equals("s"))
				this.m_strKeyDown = "";
			else
			{
				if(((MessageBox.Show(this, Common.GetResourceString("MES_FRMSENDRESULT_SENDSTOP"), Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning)).Equals(DialogResult.Yes)))
				{
					try
					{
						// The ALL_SEND_END_FLAG=0 condition means a session that ended in the
						// meantime is left unchanged by this update.
						string sql = "update BF_SEND_SESSION set SEND_CANCEL=1,ALL_SEND_END_FLAG=1 from BF_SEND_SESSION where SEND_SESSION_ID=";
						sql += ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text);
						sql += " and ALL_SEND_END_FLAG=0";
						CAccessDB.NonQuery(sql);

						// The list item is updated to match the database (stopped icon, end and
						// cancel flags set to "1"), so selecting it again enables delete and not
						// stop.
						lsvSendHistory.SelectedItems[0].ImageIndex	= 1;
						lsvSendHistory.SelectedItems[0].SubItems[1].Text = "1";
						lsvSendHistory.SelectedItems[0].SubItems[4].Text = "1";
						btnStopSend.Enabled = false;
						this.btnDelete.Enabled = true;
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, Common.GetResourceString("MES_COMM_DBERR") + ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.btnStopSend.Enabled = false;
					}
				}
			}
		}
		#endregion

		#region SelectRow
		/// <summary>
		/// Unselects every row and then selects one, so at most one grid row is highlighted at a
		/// time.
		/// </summary>
		private void SelectRow(int nRowIndex)
		{
			for(int i = 0; i < dataTable.Rows.Count; i++ )
				this.grdSendStatus.UnSelect(i);

			this.grdSendStatus.Select(nRowIndex);
		}
		#endregion

		#region SetColumnWidth
		private void SetColumnWidth()
		{
			// Example: a client width of 410 gives 406, and each column gets 406/3 = 135, with the
			// leftover pixel unused.
			int nWidth = grdSendStatus.ClientSize.Width-4;

			columnStyleComputerName.Width = (nWidth)/3;
			columnStyleGroupName.Width = (nWidth)/3;
			columnStyleResult.Width = (nWidth)/3;
		}
		#endregion

		#region btnClose_Click
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// As with the stop button, one click after an unmodified C key in the grid only clears
			// the flag.
			if(this.m_strKeyDown.ToLower().Equals("c"))
				this.m_strKeyDown = "";
			else
				this.Close();
		}
		#endregion
		#region grdSendStatus_Click
		private void grdSendStatus_Click(object sender, System.EventArgs e)
		{
			// Reselects the current row only when it is not already highlighted. The form's own
			// Click, DoubleClick and KeyUp events are wired to these same handlers.
			if(grdSendStatus.CurrentRowIndex > -1
				&& !grdSendStatus.IsSelected(grdSendStatus.CurrentRowIndex))
				SelectRow(grdSendStatus.CurrentRowIndex);
		}
		#endregion

		#region grdSendStatus_DoubleClick
		private void grdSendStatus_DoubleClick(object sender, System.EventArgs e)
		{
			if(grdSendStatus.CurrentRowIndex > -1
				&& !grdSendStatus.IsSelected(grdSendStatus.CurrentRowIndex))
				SelectRow(grdSendStatus.CurrentRowIndex);
		}
		#endregion

		#region grdSendStatus_KeyUp
		private void grdSendStatus_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(grdSendStatus.CurrentRowIndex > -1
				&& !grdSendStatus.IsSelected(grdSendStatus.CurrentRowIndex))
				SelectRow(grdSendStatus.CurrentRowIndex);
		}
		#endregion

		#region FrmSendResult_Closing
		private void FrmSendResult_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// カラム幅を保管する
			try
			{
				// A failure to save the widths is only shown, so the rest of the state is still
				// saved and closing goes ahead.
				Common.SetGridColWidth(grdSendStatus, REGKEY_COL);
			}
			catch(Exception ex)				// サイズを保存できないことで止まってはいけない。
			{
				MessageBox.Show(this, ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// 現在のソート状態を保持する。
			string strSort;
			// The sort string is the one the grid or the constructor left on the default view,
			// such as "[Result] DESC".
			strSort = dataTable.DefaultView.Sort;		// DESC

			// Example: "[Result] DESC" stores Order 2 and Sort 2. An empty string stores Order 0
			// and leaves the saved Sort value unchanged.
			if(strSort.Length == 0)
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Order", "0");		// ソートなし
			else if(strSort.IndexOf("DESC") > -1)
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Order", "2");		// 2:降順
			else
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Order", "1");		// 1:昇順


			if(strSort.IndexOf("ComputerName") > -1)
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Sort", "0");
			else if(strSort.IndexOf("GroupName") > -1)
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Sort", "1");
			else if(strSort.IndexOf("Result") > -1)
				CAccessReg.SetRegistryValueEx(REGKEY_COLUMN, "Sort", "2");

			// ウインドウのサイズとポジションを保存
			int			nState;
			// 最小化では記録はしない（見る方向として）
			if(WindowState.Equals(FormWindowState.Maximized) == true)
				nState = (int)FormWindowState.Maximized;
			else
				nState = (int)FormWindowState.Normal;
			
			// Only Maximized or Normal is stored, so a minimized window opens as Normal next time.
			CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_STATE, nState);
			// サイズと場所の記録。
			CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFTWIDTH, lsvSendHistory.Width);
			CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFTHEIGHT, lsvSendHistory.Height);
			// Size and position are saved only when not maximized, so the last normal bounds are
			// kept for the next time the window opens un-maximized.
			if(nState != (int)FormWindowState.Maximized)
			{
				// 最大サイズで無ければ保存
				CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_WIDTH, this.Width);
				CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_HEIGHT, this.Height);
				CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFT, this.Left);
				CAccessReg.SetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_TOP, this.Top);
			}
		}
		#endregion

		#region DrawRect
		/// <summary>
		/// Draws a 2-pixel outline in the window color, inset by one pixel, over the current cell,
		/// but only when a hit test at the cell's left-top point maps back to that same cell. It
		/// does nothing when the table is empty.
		/// </summary>
		private void DrawRect(Graphics g)
		{
			if( dataTable.Rows.Count < 1 )
				return;

			DataGridCell dgc = this.grdSendStatus.CurrentCell;
			Rectangle rectTemp = this.grdSendStatus.GetCurrentCellBounds();
			// When the cell's left edge is 0 or less, x = 3 is tested instead, so the point stays
			// inside the grid.
			hit = this.grdSendStatus.HitTest((rectTemp.Left > 0 ? rectTemp.Left : 3), rectTemp.Y);

			if(hit.Column == dgc.ColumnNumber && hit.Row == dgc.RowNumber)
			{
				Pen pen = new Pen(SystemColors.Window);
				pen.Width = 2;
				rectTemp.X = rectTemp.X + 1;
				rectTemp.Y = rectTemp.Y + 1;
				rectTemp.Width = rectTemp.Width - 2;
				rectTemp.Height = rectTemp.Height - 2;
				g.DrawRectangle(pen, rectTemp);
				pen.Dispose();
			}
		}
		#endregion

		#region grdSendStatus_Paint
		private void grdSendStatus_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawRect(e.Graphics);
		}
		#endregion

		#region grdSendStatus_KeyDown
		private void grdSendStatus_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// キャンセルおよび停止のキーのアルファベットだけを記憶
			if(!e.Alt && (e.KeyCode == Keys.S || e.KeyCode == Keys.C))
				this.m_strKeyDown = e.KeyCode.ToString().ToLower();
			else
				this.m_strKeyDown = "";
		}
		#endregion

		#region FrmSendResult_KeyDown
		private void FrmSendResult_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so Escape closes the form from any control.
			if(e.KeyCode == Keys.Escape)
				this.Close();
		}
		#endregion

		#region grdSendStatus_Leave
		private void grdSendStatus_Leave(object sender, System.EventArgs e)
		{
			try
			{
				// Keeps the current row highlighted when focus leaves the grid; any exception from
				// this is ignored.
				grdSendStatus.Select(grdSendStatus.CurrentCell.RowNumber);
			}
			catch
			{
			}
		}
		#endregion

		#region btnDelete_Click
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The confirmation is asked only when an item is selected; answering No does
				// nothing.
				if(lsvSendHistory.SelectedItems.Count > 0 && ((MessageBox.Show(this, Common.GetResourceString("MES_FRMSENDRESULT_DEL"), Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning)).Equals(DialogResult.Yes)))
				{
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					
					// 子から
					string strSql = "delete from BF_SEND_STATUS where SEND_SESSION_ID = ";
					// Status rows are deleted before the session row and then the content rows,
					// all for the same parsed session ID, as three separate statements.
					strSql += ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text);
					CAccessDB.NonQuery(strSql);

					// 親
					strSql = "delete from BF_SEND_SESSION where SEND_SESSION_ID = ";
					strSql += ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text);
					CAccessDB.NonQuery(strSql);
					
                    //リモートインストールの設定のデータを削除
                    string strInstSql = string.Format("DELETE FROM BF_SEND_CONTENT WHERE (SEND_SESSION_ID = {0})",
                        ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text));
                    CAccessDB.NonQuery(strInstSql);

					int nSelect = lsvSendHistory.SelectedIndices[0];

					lsvSendHistory.Items.RemoveAt(nSelect);

					int nCount = lsvSendHistory.Items.Count;
					if(nCount != 0)
					{
						// Keeps the same position after a removal, or steps back when the last
						// item was removed. Example: with three items, deleting index 2 leaves two
						// items, so index 1 is selected. Selecting it raises SelectedIndexChanged,
						// which reloads the grid and the detail text.
						if(nSelect == nCount)
							nSelect--;
						
						lsvSendHistory.Items[nSelect].Selected = true;
					}
					else
						lsvSendHistory.Columns[0].Width = this.lsvSendHistory.Width-5;

					System.Windows.Forms.Cursor.Current = Cursors.Default;
				}
			}
			catch
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				MessageBox.Show(this, Common.GetResourceString("MES_FRMSENDRESULT_DELERR"), Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				btnDelete.Enabled = false;
			}
		}
		#endregion

		#region lsvSendHistory_ColumnClick
		private void lsvSendHistory_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == 0)
			{
				// The handler is detached while sorting so that re-sorting does not reload the
				// grid. The first click gives ascending, and later clicks switch between the two
				// directions, sorting by the date-and-type text.
				lsvSendHistory.SelectedIndexChanged -= new EventHandler(lsvSendHistory_SelectedIndexChanged);
				if (lsvSendHistory.Sorting != SortOrder.Ascending)
					lsvSendHistory.Sorting = SortOrder.Ascending;
				else
					lsvSendHistory.Sorting = SortOrder.Descending;
				lsvSendHistory.SelectedIndexChanged += new EventHandler(lsvSendHistory_SelectedIndexChanged);
			}
		}
		#endregion

		#region splitter1_SplitterMoved
		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Keeps the status label aligned with the grid's left edge. A width of -2 sizes the
			// column to fit its header.
			this.lblSendStatus.Left = this.grdSendStatus.Left+this.panMain.Left;
			lsvSendHistory.Columns[0].Width = -2;
		}
		#endregion

		#region FrmSendResult_Load
		private void FrmSendResult_Load(object sender, System.EventArgs e)
		{
			// ウインドウのサイズとポジション
			//** State **
			int nState = CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_STATE, FrmSendResultPos.STATE_DEFAULT);

			// 最小とセットされていた場合はノーマルで扱う。
			if(nState == (int)FormWindowState.Maximized)
			{
				// A stored Maximized state only maximizes the window. Any other state restores the
				// saved size and position, defaulting to 640 by 480 at 0,0.
				this.WindowState = FormWindowState.Maximized;
			}
			else
			{
				// サイズ　Normal or Minimum
				this.Width	= CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_WIDTH, FrmSendResultPos.WIDTH_DEFAULT);
				this.Height	= CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_HEIGHT, FrmSendResultPos.HEIGHT_DEFAULT);
				this.Left	= CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFT, FrmSendResultPos.LEFT_DEFAULT);
				this.Top	= CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_TOP, FrmSendResultPos.TOP_DEFAULT);
			}
			// その他のサイズ
			sptLeftDataGrid.SplitPosition = CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFTWIDTH, FrmSendResultPos.LEFTWIDTH_DEFAULT);
			sptListRichTextBox.SplitPosition = CAccessReg.GetRegistryValueEx(FrmSendResultPos.PATH, FrmSendResultPos.KEY_LEFTHEIGHT, FrmSendResultPos.LEFTHEIGHT_DEFAULT);
		}
		#endregion

		#region LoadSendInfo
		/// <summary>
		/// 配信内容を読み込む
		/// </summary>
		private void LoadSendInfo()
		{
			int nCountItm = lsvSendHistory.SelectedItems.Count;
			if (nCountItm > 0)
			{
                // Sub-item 5 holds the raw SEND_TYPE, and only the values "2" and "3" add a table
                // below the header lines.
                string strSend = lsvSendHistory.SelectedItems[0].SubItems[5].Text;			// 配信種別
                string strDateTime = lsvSendHistory.SelectedItems[0].SubItems[0].Text;		// 日時と種別名
                // Splits at the last space. The query's date has a space between date and time,
                // and the type names have none, so strDate gets "yyyy/MM/dd HH:mm:ss" and strTypeName
                // gets the type name. With no space, LastIndexOf returns -1 and Substring throws.
                int nLastLength = strDateTime.LastIndexOf(" ", strDateTime.Length);
                string strDate = strDateTime.Substring(0, nLastLength);
                string strTypeName = strDateTime.Remove(0, nLastLength + 1);

                // The first two lines are the date and type name; every type gets at least these.
                rtfSessionInfo.Text = strDate + "\n" + strTypeName ;

                if (strSend == "2") //ファイル配信
                {
                    rtfSessionInfo.Text += "\n\nNo.\tファイル名\t更新日時\tサイズ\tバージョン\t配信先\t実行フラグ\n-----------------------------------------------------------\n";

                    string strSendSessionId = ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text);

                    // One line per file, in FILE_ORDER, tab-separated under the header, with the
                    // exec flag shown as true or false.
                    string sql = "SELECT FILE_ORDER, SEND_FILE_NAME, replace(CONVERT(varchar(19), UPDATE_TIME,120), '-', '/') AS Update_Time, FILE_SIZE, FILE_VERSION, FILE_RECV_PATH, CASE WHEN EXCEC_FLAG = 1 THEN 'true' ELSE 'false' END AS EXEC_FLAG FROM BF_SEND_CONTENT WHERE (SEND_SESSION_ID =" + strSendSessionId + ") ORDER BY FILE_ORDER";
                    DataSet dsTemp = CAccessDB.Fill(sql);
                    DataRow drTemp;

                    for (int i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
                    {
                        drTemp = dsTemp.Tables[0].Rows[i];

                        rtfSessionInfo.Text += drTemp["FILE_ORDER"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["SEND_FILE_NAME"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["Update_Time"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["FILE_SIZE"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["FILE_VERSION"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["FILE_RECV_PATH"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["EXEC_FLAG"].ToString() + "\n";
                    }
                } 
                else if (strSend == "3")    //ポリシー一時適用
                {
                    rtfSessionInfo.Text += "\n\nNo.\tポリシー名\n---------------------------------------\n";

                    string strSendSessionId = ToSqlNumber(lsvSendHistory.SelectedItems[0].SubItems[2].Text);

                    // Returns at most one row, and its number is always shown as 1.
                    string sql = "SELECT TOP 1 1 AS FILE_ORDER, SEND_FILE_NAME FROM BF_SEND_CONTENT WHERE (SEND_SESSION_ID =" + strSendSessionId + ") ORDER BY FILE_ORDER";
                    DataSet dsTemp = CAccessDB.Fill(sql);
                    DataRow drTemp;

                    for (int i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
                    {
                        drTemp = dsTemp.Tables[0].Rows[i];

                        rtfSessionInfo.Text += drTemp["FILE_ORDER"].ToString() + "\t";
                        rtfSessionInfo.Text += drTemp["SEND_FILE_NAME"].ToString() + "\n";
                    }
                }
			}
            else
                this.rtfSessionInfo.Text = "";
		}
		#endregion
	}
}
