/*
 * Shows a dialog where the managed networks of one sub manager are edited as rows of IP address,
 * prefix mask and a derived network address, backed by the DataTable dt bound to the grid. The
 * constructor builds dt from the given info string, and the network address of a row is recomputed
 * from its IP and mask when the current cell moves off it and again for every row on OK. Cells
 * stay read-only until DoEdit unlocks the IP or mask column for F2, a double-click or a typed
 * digit, and every move of the current cell locks them again. On OK the rows are checked top to
 * bottom, joined into one "ID,IP,Mask,Network;" string and stored for FrmSetSubManager, and column
 * widths are saved whenever the form closes.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using TORTELIO.BFMainUI.Comm;
	using GridStyle = TORTELIO.BFMainUI.Comm.GridStyle;

	/// <summary>
	/// 管理ネットワークアドレスを管理するフォーム
	/// </summary>
	public class FrmSetNetWorkMgr : System.Windows.Forms.Form
	{
		//Gridの列インデックス用
		private const int	COL_NET_IP		= 0;	//管理IPアドレス
		private const int	COL_NET_MASK	= 1;	//管理ネットマスク
		private const int	COL_NET_MGRIP	= 2;	//管理ネットワークアドレス
		/// <summary>
		/// These grid indexes are also used as DataTable indexes, because FillNetWorkInfo adds the
		/// columns in this same order; NetID at index 3 gets no column style, so it is kept in the
		/// table but never shown.
		/// </summary>
		private const int	COL_NET_ID		= 3;	//ネットワークID

		//DataColumnのインデックス用
		private const int	FIELD_NET_ID	= 0;	//ネットワークID
		private const int	FIELD_NET_IP	= 1;	//管理IPアドレス
		private const int	FIELD_NET_MASK	= 2;	//管理ネットマスク
		private const int	FIELD_NET_MGRIP	= 3;	//管理ネットワークアドレス

		private const int	MAXLENGTH_NETIP	= 15;	//管理IPアドレスの長さ
		/// <summary>
		/// The mask is a prefix length from 0 to 32, so two characters are enough.
		/// </summary>
		private const int	MAXLENGTH_NETMASK	= 2;//管理ネットマスクの長さ
		private const int	DEFAULT_COLWIDTH	= 100;//グリッドの列幅

		private const int	NETMASK_MIN			= 0;//管理ネットマスク最小値
		private const int	NETMASK_MAX			= 32;//管理ネットマスク最大値

		/// <summary>
		/// Key under which Common stores and reads this grid's column widths.
		/// </summary>
		private const string REGKEY_COLUMN = @"NetworkAddress\Column";

		/// <summary>
		/// Holds "a" or "r" when that key reaches the grid without Alt; the next Add or Delete
		/// click is then ignored once and the field cleared, since those letters match the buttons'
		/// &amp;A and &amp;R mnemonics. Any other key clears it.
		/// </summary>
		string			m_strKeyDown = "";	//[A],[R],[Ctrl+A],[Shift+Ctrl+A]キーの処理判定用
		System.Windows.Forms.Button btnAdd;
		System.Windows.Forms.Button btnCancel;
		System.Windows.Forms.Button btnOK;
		System.Windows.Forms.DataGrid grdNetWork;
		/// <summary>
		/// OK reports back to this form only when its runtime type is exactly FrmSetSubManager.
		/// </summary>
		System.Windows.Forms.Form		m_frmParent		= null;
		private System.Windows.Forms.Button btnDel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Row the current cell was on before the latest change; CurrentCellChanged finishes that
		/// row before replacing this value.
		/// </summary>
		int								nLastRow = 0;		//GridのCurrentCellの行位置を記憶する
		int								nLastCol = 0;		//GridのCurrentCellの列位置を記憶する;
		System.Data.DataTable			dt = new System.Data.DataTable();//グリッド描画用DataTable
		/// <summary>
		/// Column and direction chosen by a left click on a header; nothing is sorted or drawn for
		/// sorting until CanSort is set by such a click.
		/// </summary>
		private GridStyle.SortStyle		sortStyle;			//ソートオプション
		/// <summary>
		/// Set by every MouseDown and read by DoubleClick, which carries no coordinates of its own.
		/// </summary>
		private System.Windows.Forms.DataGrid.HitTestInfo hit;//ソート時のマウスHit情報

		private GridStyle.TextColumnStyle colNetIP;		//管理IPアドレスのColumn
		private GridStyle.TextColumnStyle colNetMask;	//管理ネットマスクのColumn
		private GridStyle.DataGridLabelColumn colNetMgrIP;//管理ネットワークアドレスのColumn
		private System.Windows.Forms.DataGridTableStyle tbsNetWork;
		private System.Windows.Forms.ContextMenu mnuGrid;
		/// <summary>
		/// These hidden items carry the Ctrl+A and Ctrl+Shift+A shortcuts; no Click handler is
		/// attached to them here.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuCtrlA;
		private System.Windows.Forms.MenuItem ShiftCtrlA;

		/// <summary>
		/// Entries are read as CNetWorkInfo.NET_INFO in CheckNetMgrIPRepeat, so a network already
		/// used by another sub manager is refused too.
		/// </summary>
		ArrayList						m_lstOtherSubNetInfo = new ArrayList(); //他のサブマネージャの管理ネットワークアドレス情報

		private string					m_strNetInfo = "";	//表示する管理ネットワークアドレス情報
		/// <summary>
		/// True while DoSort rewrites cell values, so CurrentCellChanged does not recompute
		/// addresses from half-copied rows.
		/// </summary>
		private bool					bSorting = false;	//ソート中フラグ
		/// <summary>
		/// Until Load has finished, warnings are shown without an owner window.
		/// </summary>
		private bool					bLoaded = false;	//フォームの初期化が終了したかのフラグ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="lstOtherSubNetInfo">他のサブマネージャの管理ネットワークアドレス情報</param>
		/// <param name="strNetInfo">表示する管理ネットワークアドレス情報</param>
		/// <param name="frmParent">親フォーム</param>
		public FrmSetNetWorkMgr(ArrayList lstOtherSubNetInfo, string strNetInfo, System.Windows.Forms.Form frmParent)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			
			m_lstOtherSubNetInfo	= lstOtherSubNetInfo;

			m_frmParent		= frmParent;

			// 管理ネットワークアドレス
			m_strNetInfo	= strNetInfo;
			// The table must exist and be bound before SetGridStyle, which maps each column style
			// to a column name of dt.
			FillNetWorkInfo();

			// DataGridスタイルセット＆列幅制御処理
			SetGridStyle();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.grdNetWork = new System.Windows.Forms.DataGrid();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.mnuGrid = new System.Windows.Forms.ContextMenu();
			this.mnuCtrlA = new System.Windows.Forms.MenuItem();
			this.ShiftCtrlA = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.grdNetWork)).BeginInit();
			this.SuspendLayout();
			// 
			// grdNetWork
			// 
			this.grdNetWork.BackgroundColor = System.Drawing.SystemColors.Window;
			this.grdNetWork.CaptionVisible = false;
			this.grdNetWork.ContextMenu = this.mnuGrid;
			this.grdNetWork.DataMember = "";
			this.grdNetWork.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdNetWork.Location = new System.Drawing.Point(8, 8);
			this.grdNetWork.Name = "grdNetWork";
			this.grdNetWork.Size = new System.Drawing.Size(393, 202);
			this.grdNetWork.TabIndex = 0;
			this.grdNetWork.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdNetWork_KeyDown);
			this.grdNetWork.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdNetWork_MouseDown);
			this.grdNetWork.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdNetWork_KeyUp);
			this.grdNetWork.Click += new System.EventHandler(this.grdNetWork_Click);
			this.grdNetWork.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdNetWork_KeyPress);
			this.grdNetWork.DoubleClick += new System.EventHandler(this.grdNetWork_DoubleClick);
			this.grdNetWork.CurrentCellChanged += new System.EventHandler(this.grdNetWork_CurrentCellChanged);
			this.grdNetWork.Leave += new System.EventHandler(this.grdNetWork_Leave);
			this.grdNetWork.Paint += new System.Windows.Forms.PaintEventHandler(this.grdNetWork_Paint);
			this.grdNetWork.Enter += new System.EventHandler(this.grdNetWork_Enter);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(408, 80);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(88, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "追加(&A)";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDel
			// 
			this.btnDel.Location = new System.Drawing.Point(408, 109);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(88, 23);
			this.btnDel.TabIndex = 2;
			this.btnDel.Text = "削除(&R)";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(408, 224);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(313, 224);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// mnuGrid
			// 
			this.mnuGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuCtrlA,
																					this.ShiftCtrlA});
			// 
			// mnuCtrlA
			// 
			this.mnuCtrlA.Index = 0;
			this.mnuCtrlA.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.mnuCtrlA.Text = "CtrlA";
			this.mnuCtrlA.Visible = false;
			// 
			// ShiftCtrlA
			// 
			this.ShiftCtrlA.Index = 1;
			this.ShiftCtrlA.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
			this.ShiftCtrlA.Text = "ShiftCtrlA";
			this.ShiftCtrlA.Visible = false;
			// 
			// FrmSetNetWorkMgr
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(504, 255);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.grdNetWork);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetNetWorkMgr";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "管理ネットワークアドレス";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSetNetWorkMgr_Closing);
			this.Load += new System.EventHandler(this.FrmSetNetWorkMgr_Load);
			((System.ComponentModel.ISupportInitialize)(this.grdNetWork)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//管理ネットワークアドレス情報をフィールドにセットする
		private void FillNetWorkInfo()
		{
			//管理ネットワークアドレスDataTableを作成
			dt.Columns.Add(new DataColumn("NetIP", typeof(string)));
			dt.Columns.Add(new DataColumn("NetMask", typeof(string)));
			dt.Columns.Add(new DataColumn("NetMgrIP", typeof(string)));
			dt.Columns.Add(new DataColumn("NetID", typeof(string)));

			dt.Columns[COL_NET_IP].MaxLength		= MAXLENGTH_NETIP;
			dt.Columns[COL_NET_MASK].MaxLength	= MAXLENGTH_NETMASK;

			// New rows start with "" in every column, so the checks below see an empty string
			// rather than DBNull for a missing value.
			for(int i = 0;i < dt.Columns.Count;i++)
				dt.Columns[i].DefaultValue = "";

			// 管理ネットワークアドレス情報クラス
			CNetWorkInfo netInfo = new CNetWorkInfo(m_strNetInfo);

			// 管理ネットワークアドレス情報ループ
			for(int i=0;i<netInfo.lstNetInfo.Count;i++){
				//管理ネットワークアドレス情報を取得
				CNetWorkInfo.NET_INFO netInfon =(CNetWorkInfo.NET_INFO) netInfo.lstNetInfo[i];

				// 行のセット
				DataRow dr = dt.NewRow();

				// - 管理IPアドレス
				dr[COL_NET_IP] = netInfon.strNetIP ;
				// - 管理ネットマスク
				dr[COL_NET_MASK] = netInfon.strNetMask ;
				// - 管理ネットワークアドレス
				dr[COL_NET_MGRIP] = netInfon.strNetMgrIP ;
				// - ネットワークID
				dr[COL_NET_ID]  = netInfon.strNetID ;

				//行の追加
				dt.Rows.Add(dr);
			}

			// 追加・削除の禁止
			dt.DefaultView.AllowNew		=	false;
			// The grid itself can neither append nor delete rows; rows are only added in
			// btnAdd_Click and removed in btnDel_Click.
			dt.DefaultView.AllowDelete	=	false;

			//GridにDataTableをバインド
			grdNetWork.DataSource = dt;
		}

		//DataGridスタイルセット＆列幅制御処理
		private void SetGridStyle()
		{
			// Grid列設定
			colNetIP = new GridStyle.TextColumnStyle();
			colNetMask = new GridStyle.TextColumnStyle();
			colNetMgrIP = new GridStyle.DataGridLabelColumn();

			// - 管理IPアドレス
			colNetIP.Format = "";
			colNetIP.FormatInfo = null;
			colNetIP.HeaderText = @"管理IPアドレス";
			colNetIP.MappingName = dt.Columns[COL_NET_IP].ColumnName;
			// Both editable columns start locked; DoEdit sets CanEdit to true for the current one
			// only.
			colNetIP.CanEdit = false;
			colNetIP.IsIPAddress = true;
			// Both branches at the end of this method overwrite these widths, either with
			// DEFAULT_COLWIDTH or with saved widths.
			colNetIP.Width = 108;
			// - 管理ネットマスク
			colNetMask.Format = "";
			colNetMask.FormatInfo = null;
			colNetMask.HeaderText = @"管理ネットマスク";
			colNetMask.MappingName = dt.Columns[COL_NET_MASK].ColumnName;
			colNetMask.CanEdit = false;
			colNetMask.Width = 124;
			// - 管理ネットワークアドレス
			colNetMgrIP.Format = "";
			colNetMgrIP.FormatInfo = null;
			colNetMgrIP.HeaderText = @"管理ネットワークアドレス";
			colNetMgrIP.MappingName = dt.Columns[COL_NET_MGRIP].ColumnName;
			colNetMgrIP.Width = 154;

			(colNetIP.TextBox).MaxLength	= MAXLENGTH_NETIP;
			(colNetMask.TextBox).MaxLength	= MAXLENGTH_NETMASK;

			tbsNetWork = new DataGridTableStyle();
			tbsNetWork.DataGrid = grdNetWork;
			tbsNetWork.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			tbsNetWork.MappingName = @"";
			tbsNetWork.RowHeadersVisible = false;
			tbsNetWork.RowHeaderWidth = 0;
			// Built-in header sorting is off; header clicks are handled by grdNetWork_MouseDown
			// and DoSort instead.
			tbsNetWork.AllowSorting = false;

			tbsNetWork.GridColumnStyles.AddRange(
				new DataGridColumnStyle[] {
					colNetIP,
					colNetMask,
					colNetMgrIP});

			// The grid is already bound to dt: a style added alone is applied to it at once, also under
			// Mono, whose DataGrid ignores styles added through AddRange after the data source is set.
			grdNetWork.TableStyles.Add(tbsNetWork);

			//保存されているColumnの幅を画面に読込む
			int nColCnt		= tbsNetWork.GridColumnStyles.Count;
			int[] nColWidth	= new int[nColCnt];
			// When GetGridColWidth returns false every visible column gets DEFAULT_COLWIDTH;
			// otherwise the widths it filled into nColWidth are applied by index.
			if (!Common.GetGridColWidth(grdNetWork, ref nColWidth, REGKEY_COLUMN))
			{
				//変更が無い場合は、指定数の幅にリサイズ
				for(int i=0;i<nColCnt;i++)
				{
					grdNetWork.TableStyles[0].GridColumnStyles[i].Width = DEFAULT_COLWIDTH;
				}
				return;
			}

			for (int i=0;i<nColCnt;i++)
			{
				tbsNetWork.GridColumnStyles[i].Width =  nColWidth[i];
			}
		}

		/// <summary>
		/// キャンセルボタンクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// フォーム終了時イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrmSetNetWorkMgr_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//グリッドの列幅情報を保持する
			try
			{
				// Runs on every close, whether by OK, Cancel or Escape; a failure only produces a
				// warning and the close goes on.
				Common.SetGridColWidth(grdNetWork, REGKEY_COLUMN);
			}
			catch(Exception ex)
			{
				ShowWarningMsg(ex.Message);
			}
		}

		/// <summary>
		/// 警告メッセージを表示する
		/// </summary>
		/// <param name="strMsg">表示する警告情報</param>
		private void ShowWarningMsg(string strMsg)
		{
			IWin32Window owner = this;
			// Before Load completes the message box is opened with no owner.
			if (!bLoaded) 
				owner = null;

			MessageBox.Show(owner, strMsg, 
				Common.GetResourceString("MES_COMM_MSGTITLE"), 
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// OKボタンクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			dt.AcceptChanges();

			this.Cursor = Cursors.WaitCursor;

			//管理ネットワークアドレス情報をサブマネージャ設定フォームに渡す
			bool vValidate = false;

			vValidate = SaveNetInfoAll();

			this.Cursor = Cursors.Default;

			if(vValidate)
			{
				Cursor = Cursors.WaitCursor;

				// The exact type test means a subclass of FrmSetSubManager is not called; an
				// exception from SetEditedNetInfo is shown, but the dialog still closes with OK.
				try
				{
					//サブマネージャ設定フォームに渡す
					if (this.m_frmParent.GetType().Equals(typeof(FrmSetSubManager)))
						((FrmSetSubManager)m_frmParent).SetEditedNetInfo();
				}
				catch(Exception ex)
				{
					ShowWarningMsg(Common.GetResourceString("MES_COMM_DBERR") + ex.Message);
				}
				finally
				{
					Cursor = Cursors.Default;
				}

				//フォームを閉じる
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				// A failed check has already made the offending field current; focus returns to
				// the grid with that row highlighted.
				grdNetWork.Focus();
				SelectRow(grdNetWork.CurrentCell.RowNumber);
			}
		}
		
		/// <summary>
		/// 管理ネットワークアドレス情報を保存する
		/// </summary>
		/// <returns>管理ネットワークアドレス情報更新成功の場合はtrue</returns>
		private bool SaveNetInfoAll()
		{

			string strNetInfo = "";

			//管理ネットマスクの処理
			for(int i=0;i<dt.Rows.Count;i++)
			{
				// Every address is recomputed first, so the duplicate check below compares fresh
				// values, even for a row that was edited but never left.
				SetNetMgrIP(i);
			}

			for(int i=0;i<dt.Rows.Count;i++)
			{
				// Rows with both IP and mask blank are cleared and skipped; checking stops at the
				// first failing row, leaving the current cell on its bad field.
				if(CheckRowNull(i))
				{	//管理IPアドレスと管理ネットマスクが空白の行の場合
					continue;
				}

				if(! CheckNetIPNull(i))
					return false;

				//入力チェックエラー
				if(! CheckNetMaskNull(i))
				{
					return false;
				}

				//入力チェックエラー
				if(! CheckNetIPFormat(i) )
				{
					return false;
				}

				//入力チェックエラー
				if(! CheckNetMaskFormat(i))
				{
					return false;
				}

				// Runs after the format checks, so the mask compared is already a valid 0 to 32
				// value.
				if(! CheckNetMgrIPRepeat(i) )
				{
					return false;
				}

				string strNetID		= dt.Rows[i][COL_NET_ID].ToString();
				string strNetIP		= dt.Rows[i][COL_NET_IP].ToString();
				string strNetMask	= dt.Rows[i][COL_NET_MASK].ToString();
				string strMgrIP		= dt.Rows[i][COL_NET_MGRIP].ToString();

				//管理ネットワークアドレスを作成
				strNetInfo += string.Format("{0},{1},{2},{3};", strNetID, strNetIP, strNetMask, strMgrIP);
			}

			//全てのチェックがOKならば、親に設定
			if(strNetInfo.Length <= 0 )
			{	//情報なし
				// Reached when there are no rows or all were blank; on an empty table
				// SetCellCurrent returns at once.
				this.SetCellCurrent(0, 0);

				ShowWarningMsg(Common.GetResourceString("MES_FRMSETSUBMGR_NETWORKINFONULL"));

				grdNetWork.Focus();

				return false;
			}

			//管理ネットワークアドレス情報作成
			FrmSetSubManager.m_strNetInfoEdit = strNetInfo;			
			// The joined string now sits in the static FrmSetSubManager.m_strNetInfoEdit, and
			// btnOK_Click goes on to call SetEditedNetInfo on the parent.
			return true;
		}

		/// <summary>
		/// 行がNULLチェックする
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>行がNULLの場合はtrue</returns>
		private bool CheckRowNull(int nRow)
		{
			// An index outside the table counts as blank, so CurrentCellChanged with a stale
			// nLastRow, e.g. after a delete, does nothing.
			if(nRow < 0 || nRow >= dt.Rows.Count)
				return true;

			string strNetIP = dt.Rows[nRow][COL_NET_IP].ToString().Trim();
			string strNetMask = dt.Rows[nRow][COL_NET_MASK].ToString().Trim();

			if(strNetIP.Length <= 0 && strNetMask.Length <= 0)
			{
				// A blank row also loses its NetID and network address, so a row whose IP and mask
				// were both erased drops out of the saved string.
				for(int i=0;i<dt.Columns.Count;i++)
					dt.Rows[nRow][i] = "";

				dt.AcceptChanges();

				return true;
			}

			return false;
		}

		/// <summary>
		/// 管理IPアドレスのNullチェックを行う
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>管理IPアドレスが入力されている場合はtrue</returns>
		private bool CheckNetIPNull(int nRow)
		{
			string strNetIP = dt.Rows[nRow][COL_NET_IP].ToString().Trim();

			//入力必須項目チェック
			if(strNetIP.Length <= 0)
			{
				SetCellCurrent(nRow, COL_NET_IP);

				string strMsg =	Common.GetResourceString( "MES_COMM_INPUTNULL");
				strMsg		= String.Format(strMsg, Common.GetResourceString("MES_COMM_MGRIPADDRESS"));

				ShowWarningMsg(strMsg);

				//入力エラー		
				grdNetWork.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// 管理ネットマスクのNullチェックを行う
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>管理ネットマスクが入力されている場合はtrue</returns>
		private bool CheckNetMaskNull(int nRow)
		{
			string strNetMask = dt.Rows[nRow][COL_NET_MASK].ToString().Trim();

			//入力必須項目チェック
			if(strNetMask.Length <= 0)
			{
				SetCellCurrent(nRow, COL_NET_MASK);

				string strMsg =	Common.GetResourceString( "MES_COMM_INPUTNULL");
				strMsg		= String.Format(strMsg, Common.GetResourceString("MES_COMM_MGRNETMASK"));

				ShowWarningMsg(strMsg);

				//入力エラー		
				grdNetWork.Focus();

				return false;
			}

			return true;

		}

		/// <summary>
		/// 管理IPアドレスの入力形式チェックを行う
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>管理IPアドレスの入力形式が正しい場合はtrue</returns>
		private bool CheckNetIPFormat(int nRow)
		{
			string strNetIP = dt.Rows[nRow][COL_NET_IP].ToString().Trim();

			//入力フォーマットチェック
			if(! TORTELIO.BFMainUI.Comm.DataCheck.CheckIPAddr(strNetIP))
			{
				SetCellCurrent(nRow, COL_NET_IP);

				string strMsg =	Common.GetResourceString("MES_COMM_INPUTERR");
				strMsg		= String.Format(strMsg, @"255.255.255.255");

				ShowWarningMsg(strMsg);

				grdNetWork.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// 管理ネットマスクの入力形式チェックを行う
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>管理ネットマスクの入力形式が正しい場合はtrue</returns>
		private bool CheckNetMaskFormat(int nRow)
		{
			string strNetMask = dt.Rows[nRow][COL_NET_MASK].ToString().Trim();

			//管理ネットマスク入力フォーマット（2桁）
			int iNetMask = -1;
			try
			{
				// Any text int.Parse rejects becomes -1 and so fails the range check below.
				iNetMask = int.Parse(strNetMask);
			}
			catch
			{
				iNetMask = -1;
			}

			// The range is inclusive: "0" and "32" pass, "33" fails.
			if (iNetMask < NETMASK_MIN || iNetMask > NETMASK_MAX)
			{
				SetCellCurrent(nRow, COL_NET_MASK);

				string strMsg =	Common.GetResourceString("MES_COMM_INPUTERR");
				strMsg		= String.Format(strMsg, Common.GetResourceString("MES_COMM_FORMATMASK"));

				ShowWarningMsg(strMsg);

				grdNetWork.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// 管理ネットワークアドレスの重複チェックを行う
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		/// <returns>管理ネットワークアドレスが重複していない場合はtrue</returns>
		private bool CheckNetMgrIPRepeat(int nRow)
		{
			bool		bRepeat = false;

			// Values are compared as stored strings, with no trimming or numeric conversion, so
			// masks "8" and "08" do not match.
			string		strMgrIP	= dt.Rows[nRow][COL_NET_MGRIP].ToString();
			string		strNetMask	= dt.Rows[nRow][COL_NET_MASK].ToString();

			for(int i=0;i<dt.Rows.Count;i++)
			{
				// Blank rows hold "" in both fields and so never match a row that passed the mask
				// checks.
				if (i==nRow) 
					continue;

				string strMgrIPn	= dt.Rows[i][COL_NET_MGRIP].ToString();
				string strNetMaskn	= dt.Rows[i][COL_NET_MASK].ToString();
				
				if(strMgrIPn.Equals(strMgrIP)  && strNetMaskn.Equals(strNetMask))
				{
					bRepeat = true;
					break;
				}
			}

			if (!bRepeat)
			{
				for(int j=0;j<m_lstOtherSubNetInfo.Count;j++)
				{
					CNetWorkInfo.NET_INFO ninfo = (CNetWorkInfo.NET_INFO)m_lstOtherSubNetInfo[j];

					if (ninfo.strNetMgrIP.Equals(strMgrIP) && ninfo.strNetMask.Equals(strNetMask))
						bRepeat = true;
				}
			}

			//重複入力エラー
			if(bRepeat)
			{
				// Rows are checked from the top, so the first row of a duplicate pair is the one
				// reported.
				SetCellCurrent(nRow, COL_NET_MGRIP);

				string strMsg =	Common.GetResourceString("MES_COMM_INPUTREPEAT");
				strMsg		= String.Format(strMsg, Common.GetResourceString("MES_COMM_MGRNETWORKADDR"));

				ShowWarningMsg(strMsg);

				grdNetWork.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// 管理ネットワークアドレスを計算し、フィールドにセットする
		/// </summary>
		/// <param name="nRow">グリッドの行数</param>
		private void SetNetMgrIP(int nRow)
		{
			if(nRow < 0 || nRow >= dt.Rows.Count)
				return;

			string strNetIP		= dt.Rows[nRow][COL_NET_IP].ToString().Trim();
			string strNetMask	= dt.Rows[nRow][COL_NET_MASK].ToString().Trim();

			string strNetMgrIP	= "";

			// An address is computed only when the IP is non-empty and passes CheckIPAddr and the
			// mask is non-empty; otherwise the cell is cleared.
			if (! (	strNetIP.Length <= 0 || 
				! TORTELIO.BFMainUI.Comm.DataCheck.CheckIPAddr(strNetIP) ||
				strNetMask.Length <= 0) )
			{

				int iNetMask = -1;
				try
				{
					iNetMask = int.Parse(strNetMask);
				}
				catch
				{
					iNetMask = -1;
				}

				// An unparsable or out-of-range mask, or an exception from GetSubNetIPAddress,
				// also leaves the address empty, so the cell never keeps a stale value.
				if (iNetMask < NETMASK_MIN || iNetMask > NETMASK_MAX)
				{
					strNetMgrIP = "";
				}
				else
				{
					try
					{
						strNetMgrIP = Common.GetSubNetIPAddress(strNetIP, iNetMask);
					}
					catch
					{
						strNetMgrIP = "";
					}
				}
			}

			dt.Rows[nRow][COL_NET_MGRIP]	= strNetMgrIP;

			dt.AcceptChanges();
		}

		/// <summary>
		/// 追加ボタンクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			//[A]が入力された場合はSkipする
			if(m_strKeyDown.ToLower().Equals("a"))
			{
				m_strKeyDown = "";
				return;
			}

			this.Cursor = Cursors.WaitCursor;

			DataRow dr = dt.NewRow();

			// Every column of the new row, NetID included, starts as "".
			for(int i=0;i<dt.Columns.Count;i++)
				dr[i] = "";

			// 空のグリッドへの最初の行は、バインドを外して追加する(Monoのグリッドは最初の行の位置変更を
			// 行の作成より先に受けて失敗し、以後カレントセルを変えられなくなるため)
			bool bFirstRow = (dt.Rows.Count == 0);
			if(bFirstRow)
				grdNetWork.DataSource = null;

			dt.Rows.Add(dr);

			dt.AcceptChanges();

			if(bFirstRow)
				grdNetWork.DataSource = dt;

			// The new row is always last, so its IP cell becomes current and selected.
			SetCellCurrent(dt.Rows.Count-1, COL_NET_IP);

			grdNetWork.Focus();

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// 削除ボタンクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			//[R]が入力された場合はSkipする
			if(m_strKeyDown.ToLower().Equals("r"))
			{
				m_strKeyDown = "";
				return;
			}

			int rowid = grdNetWork.CurrentCell.RowNumber;

			// If the current row is outside the table, the button is only disabled.
			if(rowid < 0 || rowid+1 > dt.Rows.Count)
				btnDel.Enabled = false;
			else
			{
				this.Cursor = Cursors.WaitCursor;

				// AllowDelete is lifted just around the removal, so the grid itself still cannot
				// delete rows.
				dt.DefaultView.AllowDelete = true;
				dt.Rows.RemoveAt(rowid);
				dt.DefaultView.AllowDelete = false;

				//削除するのが最終行の場合、位置を１行上げる
				if (rowid >= dt.Rows.Count)
					rowid = dt.Rows.Count-1;

				// Deleting the last row moves up one, e.g. with rows 0 to 2 deleting row 2 lands
				// on row 1; deleting the only row gives -1, which SetCellCurrent ignores.
				SetCellCurrent(rowid, grdNetWork.CurrentCell.ColumnNumber);

				SetButtonStatus();

				grdNetWork.Focus();

				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// グリッドの指定セルにフォーカスを当てる
		/// </summary>
		/// <param name="nRow">指定行</param>
		/// <param name="nCol">指定列</param>
		private void SetCellCurrent(int nRow, int nCol)
		{
			// Out-of-range cells, and any call on an empty table, return unchanged; dt has four
			// columns, so index 3 passes this test although the grid has no column for it.
			if(nRow < 0 || nRow+1 > dt.Rows.Count ||
				nCol < 0 || nCol+1 > dt.Columns.Count)
			{
				return;
			}

			try
			{

				//管理ネットマスクの入力制限
				colNetIP.CanEdit =  false;
				// Every programmatic move locks both editable columns again, so an unlocked column
				// never stays editable on another cell.
				colNetMask.CanEdit = false;

				grdNetWork.CurrentCell = new DataGridCell(nRow, nCol);

				//選択行の塗りつぶし
				SelectRow(nRow);
			} 
			catch (Exception e)
			{
				// Errors from the grid are only written to the console.
				System.Console.WriteLine("SetCellCurrent:\t({0},{1})\t{2}", nRow, nCol, e.Message);
			}
		}

		/// <summary>
		/// ボタンの状態を設定する
		/// </summary>
		private void SetButtonStatus()
		{
			int rowid = grdNetWork.CurrentCell.RowNumber;

			bool bDel = false;
			// Delete is enabled only when the current row exists in the table and is highlighted.
			if(rowid > -1 && rowid < dt.Rows.Count && grdNetWork.IsSelected(rowid))
				bDel = true;

			btnDel.Enabled = bDel;
		}

		/// <summary>
		/// CurrentCellが変更された場合のイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_CurrentCellChanged(object sender, System.EventArgs e)
		{
			if (bSorting)
				return;

			this.Cursor = Cursors.WaitCursor;

			//管理ネットマスクの入力制限
			this.colNetIP.CanEdit =  false;
			// The row being left, still in nLastRow, is cleared if blank or has its address
			// recomputed; this has to happen before nLastRow is updated below.
			this.colNetMask.CanEdit = false;

			//入力可能な判定
			if(!CheckRowNull(nLastRow))
				SetNetMgrIP(nLastRow);

			//Row位置を保存

			nLastRow = grdNetWork.CurrentCell.RowNumber;
			nLastCol = grdNetWork.CurrentCell.ColumnNumber;

			grdNetWork.Focus();

			SelectRow(nLastRow);

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// グリッドのClickイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_Click(object sender, System.EventArgs e)
		{
			int rowid = grdNetWork.CurrentCell.RowNumber;
			SelectRow(rowid);
		}

		/// <summary>
		/// グリッドのDoubleClickイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_DoubleClick(object sender, System.EventArgs e)
		{
			//ダブルクリックした位置がセルの場合
			if(hit.Type == System.Windows.Forms.DataGrid.HitTestType.Cell)
			{
				// On an IP or mask cell, DoEdit unlocks the column and replays a click into it so
				// editing starts; on the network address cell the row is only selected.
				int colid = grdNetWork.CurrentCell.ColumnNumber;

				//管理IPアドレスと管理ネットマスク列のダブルクリック時入力チェック＆セル状態遷移
				if((colid == COL_NET_IP ) || (colid == COL_NET_MASK ))
					DoEdit(true);
				else
				{
					SelectRow(hit.Row);
				}
			}
			else
			{
				// A double-click outside the cells highlights the last current row again.
				SelectRow(nLastRow);
			}
		}

		/// <summary>
		/// 指定の行を選択させる
		/// </summary>
		/// <param name="nRowIndex">指定行</param>
		private void SelectRow(int nRowIndex)
		{
			// Every other highlighted row is unselected, so at most one row stays highlighted, and
			// -1 clears them all; the delete button then follows the result.
			for(int i=0;i<dt.Rows.Count;i++)
			{
				//指定行をセットする前に、他行が選択されている場合は[UnSelect]させる
				if(i != nRowIndex && grdNetWork.IsSelected(i))
					grdNetWork.UnSelect(i);
			}

			if(nRowIndex > -1 && nRowIndex < dt.Rows.Count)
			{
				if(!grdNetWork.IsSelected(nRowIndex))
				grdNetWork.Select(nRowIndex);
			}

			SetButtonStatus();
		}

		/// <summary>
		/// グリッドのMouseDownイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Hit Test
			hit = grdNetWork.HitTest(e.X, e.Y);

			// mouse down on a column header
			if (System.Windows.Forms.DataGrid.HitTestType.ColumnHeader == hit.Type)
			{
				//左クリックの場合
				if (e.Button == MouseButtons.Left)
				{
						// A click on the already sorted column flips the direction, and any other
						// column starts ascending; e.g. clicking the mask header twice sorts
						// ascending, then descending.
						sortStyle.CanSort = true;
						if (sortStyle.Column != hit.Column)
						{
							sortStyle.AscOrDesc = true;
						}
						else
						{
							sortStyle.AscOrDesc = !sortStyle.AscOrDesc;
						}
						sortStyle.Column = hit.Column;
						DoSort();
				}
			}
			// A right-click on a cell first makes that cell current and selected.
			if(hit.Type == System.Windows.Forms.DataGrid.HitTestType.Cell 
				&& e.Button == MouseButtons.Right)
			{
				// 右クリックの場合はフォーカスを当てる
				SetCellCurrent(hit.Row, hit.Column);
			}
		}

		/// <summary>
		/// グリッドのPaintイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Drawing errors are swallowed, so a paint pass never throws.
				DrawRect(e.Graphics);
				if (sortStyle.CanSort)	DrawSortPic(e.Graphics);
			}
			catch {}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Currentセルに枠線を付ける
		/// </summary>
		/// <param name="g">グラフィック</param>
		private void DrawRect(System.Drawing.Graphics g)
		{
			try
			{

				Pen p = new Pen(SystemColors.Window);
				p.Width = 2;

				// Nothing is drawn on an empty table.
				if (dt.Rows.Count <= 0) return;
				if (grdNetWork.GetCurrentCellBounds().Equals(null)) return ;

				Rectangle rectDraw = grdNetWork.GetCurrentCellBounds();

				// A 2-pixel frame in the window colour is drawn just inside the current cell, e.g.
				// bounds (10,20,100,18) become (11,21,98,16).
				rectDraw.X++;
				rectDraw.Y++;
				rectDraw.Width-=2;
				rectDraw.Height-=2;

				g.DrawRectangle(p, rectDraw);

				p.Dispose();
			}
			catch {}
		}

		/// <summary>
		/// ソートのイメージを表示する
		/// </summary>
		/// <param name="g">グラフィック</param>
		private void DrawSortPic(System.Drawing.Graphics g)
		{
			try
			{

				if (dt.Rows.Count <= 0) return;
				if (grdNetWork.GetCellBounds(0, sortStyle.Column).Equals(null)) return;

				Rectangle rectDraw = grdNetWork.GetCellBounds(0, sortStyle.Column);
				// The arrow sits 12 pixels left of the right edge and 12 pixels above row 0 of the
				// sort column, e.g. a cell at X 0, width 108, Y 20 gives X 96, Y 8.
				sortStyle.X = rectDraw.X + rectDraw.Width - 12;
				sortStyle.Y = rectDraw.Y - 12;
				Point pt1 = new Point(0,0);
				Point pt2 = new Point(0,0);
				Point pt3 = new Point(0,0);
				// Ascending draws an upward triangle, (98,8),(100,13),(96,13) for the example
				// above; descending draws the downward one, (96,8),(100,8),(98,13).
				if (sortStyle.AscOrDesc)
				{
					pt1.X = sortStyle.X + 2;
					pt1.Y = sortStyle.Y;
					pt2.X = sortStyle.X + 4;
					pt2.Y = sortStyle.Y + 5;
					pt3.X = sortStyle.X;
					pt3.Y = sortStyle.Y + 5;
				}
				else
				{
					pt1.X = sortStyle.X;
					pt1.Y = sortStyle.Y;
					pt2.X = sortStyle.X + 4;
					pt2.Y = sortStyle.Y;
					pt3.X = sortStyle.X + 2;
					pt3.Y = sortStyle.Y + 5;
				}
				Point[] apt = {pt1, pt2, pt3};

				Pen p = new Pen(SystemColors.Window);
				p.Width = 1;

				g.DrawPolygon(p, apt);

				p.Dispose();
			}
			catch {}
		}

		/// <summary>
		/// 編集の際の開始処理
		/// </summary>
		/// <param name="bClick">ダブルクリック時の処理の場合はtrue</param>
		private void DoEdit(bool bClick)
		{

			try
			{

				int rowid = grdNetWork.CurrentCell.RowNumber;
				if(rowid < 0 || rowid+1 > dt.Rows.Count) return;

				int colid = grdNetWork.CurrentCell.ColumnNumber;

				// Only the IP and mask columns can be unlocked; any other column returns with
				// nothing changed.
				if(colid == COL_NET_IP)
					colNetIP.CanEdit =  true;
				else if(colid == COL_NET_MASK)
					colNetMask.CanEdit = true;
				else
					return;

				// For F2 (bClick false) only the lock is lifted, and the key is left to the grid.
				if(bClick)
				{
									
					if(grdNetWork.GetCurrentCellBounds().Equals(null) ) return ;
					Rectangle rectDraw = grdNetWork.GetCurrentCellBounds();

					int xPos = rectDraw.X + 1;
					int yPos = rectDraw.Y + 1;

					// Sends WM_LBUTTONDOWN with the left-button flag one pixel inside the cell's
					// top-left corner, with y in the high word and x in the low word; for x 11 and
					// y 21 that is (21 << 16) + 11 = 1376267.
					WinAPI.SendMessage(
						(int)grdNetWork.Handle,
						513,	// WM_LBUTTONDOWN
						0x0001,	// 左クリック
						(yPos << 16) + xPos);
				}

			} 
			catch {}
		}

		/// <summary>
		/// 列のヘッダクリック時のソートイベント
		/// </summary>
		private void DoSort()
		{
			// Nothing happens until a header has been left-clicked.
			if (! sortStyle.CanSort) return;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			//ソート中フラグON
			bSorting = true;

			// The form's AcceptChanges moves the current cell away and back, ending any edit in
			// progress before the table is copied.
			AcceptChanges();

			System.Data.DataTable dtb = dt.Copy();
			// The grid column index is used as the table column index, which holds because the
			// three styles map to the table's first three columns in order; Caption equals the
			// column name, since none is set.
			string strSort = dtb.Columns[sortStyle.Column].Caption;
			if (!sortStyle.AscOrDesc)
			{
				strSort += " DESC";
			}
			dtb.DefaultView.Sort = strSort;

			for (int j = 0; j < dt.Rows.Count; j++)
			{
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					// Sorted values are copied back into the same DataRow objects, all four
					// columns at once, so each NetID stays with its IP and mask.
					dt.Rows[j][i] = dtb.DefaultView[j][i].ToString();
				}
			}

			dt.AcceptChanges();

			//ソート中フラグOFF
			bSorting = false;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// グリッドのKeyDownイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int nRow = grdNetWork.CurrentCell.RowNumber;
			int nCol = grdNetWork.CurrentCell.ColumnNumber;

			//[A],[R]キー以外が押下された場合はキー押下情報を初期化する
			if(!e.Alt)
			{
				// A or R without Alt is only recorded in m_strKeyDown, and nothing else is done
				// for it.
				if(e.KeyCode == Keys.A || e.KeyCode == Keys.R)
				{
					m_strKeyDown = e.KeyCode.ToString().ToLower();
					return;
				}
			}
			
			m_strKeyDown = "";

			//[F2]キー
			if(e.KeyCode == Keys.F2)
			{
				// F2 unlocks the current IP or mask column.
				DoEdit(false);
				return;
			}

			//[Delete]キー
			if(e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete )
			{
				//管理IPアドレスか管理ネットマスク補足時のみ
				if(nCol == COL_NET_IP || nCol == COL_NET_MASK)
				{
					// Backspace or Delete empties the value directly through the grid indexer,
					// without entering edit mode; the network address is recomputed only when the
					// current cell changes.
					grdNetWork[grdNetWork.CurrentCell] = "";
					dt.AcceptChanges();
					return;
				}
			}

			//[Apps]キー
			if(e.KeyCode.Equals(Keys.Apps))
			{
				SelectRow(nRow);
				SetButtonStatus();
			}
			else if (e.KeyCode.Equals(Keys.Escape))
			{
				// Escape closes the dialog here, because CancelButton is detached while the grid
				// has focus.
				Close();
			}
		}

		/// <summary>
		/// グリッドのEnterイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_Enter(object sender, System.EventArgs e)
		{
			// While the grid has focus, Enter and Escape go to the grid's own handlers (next cell,
			// close) instead of the OK and Cancel buttons.
			this.AcceptButton = null;
			this.CancelButton = null;
		}

		/// <summary>
		/// グリッドのLeaveイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_Leave(object sender, System.EventArgs e)
		{
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			SelectRow(grdNetWork.CurrentCell.RowNumber);
		}

		/// <summary>
		/// グリッドのKeyPressイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			int colid = grdNetWork.CurrentCell.ColumnNumber;

			if(e.KeyChar == '\r')
			{
				SelNextCell();
				// Enter moves to the next cell and highlights the row it lands on.
				SelectRow(grdNetWork.CurrentCell.RowNumber);
				return;
			}

			// A digit or dot typed on the IP column sends an F2 key-down, which grdNetWork_KeyDown
			// turns into DoEdit(false); the editor text is then replaced by the typed character,
			// with the caret after it.
			if(colid == COL_NET_IP)
			{	
				//値入れあり

				if(e.KeyChar.Equals('.') ||
					(e.KeyChar.CompareTo('0') >= 0 && e.KeyChar.CompareTo('9') <= 0))
				{	
					//編集モードあり

					WinAPI.SendMessage((int)grdNetWork.Handle, 0x0100/*WM_KEYDOWN*/ ,  0x71, 0/*F2*/);
					((colNetIP.TextBox).Text) = e.KeyChar.ToString();
					//入力文字の後ろへカーソルを移動
					(colNetIP.TextBox).Select(1,0);
				}
			}
			else if(colid == COL_NET_MASK)
			{
				//値入れあり
				if(e.KeyChar.CompareTo('0') >= 0)
				{
					// The mask column starts editing the same way, but for digits only; a dot does
					// not start editing there.
					if(e.KeyChar.CompareTo('9') <= 0)
					{	
						//編集モードあり
						WinAPI.SendMessage((int)grdNetWork.Handle, 0x0100/*WM_KEYDOWN*/ ,  0x71, 0/*F2*/);
						((colNetMask.TextBox).Text) = e.KeyChar.ToString();
						//入力文字の後ろへカーソルを移動
						(colNetMask.TextBox).Select(1,0);
					}
				}
			}
		}

		/// <summary>
		/// 次のCellへ移動する
		/// </summary>
		private void SelNextCell()
		{
			// Moves right across the three visible columns and wraps to the IP column of the next
			// row, e.g. (0,2) goes to (1,0); the last cell of the last row stays where it is.
			int nRow = grdNetWork.CurrentCell.RowNumber;
			int nCol = grdNetWork.CurrentCell.ColumnNumber;

			//右へスルー
			if(nCol < (tbsNetWork.GridColumnStyles.Count -1))
				SetCellCurrent(nRow, nCol+1);
				//下へスルー
			else if(nRow < (dt.Rows.Count -1))
				SetCellCurrent(nRow+1, COL_NET_IP);
		}

		/// <summary>
		/// グリッドのKeyUpイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdNetWork_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int rowid = grdNetWork.CurrentCell.RowNumber;
			SelectRow(rowid);
		}
		
		/// <summary>
		/// フォームのロードイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrmSetNetWorkMgr_Load(object sender, System.EventArgs e)
		{
			//先頭位置にフォーカスを当てる
			SetCellCurrent(0, COL_NET_IP);

			//Rowの位置を塗りつぶす
			SelectRow(-1);

			//ボタンの状態をセットする
			SetButtonStatus();

			// SelectRow(-1) above left no row highlighted, so Delete starts disabled; from here on
			// warnings are owned by this form.
			bLoaded = true;
		}

		/// <summary>
		/// テーブルの編集終了イベント
		/// </summary>
		private void AcceptChanges()
		{
			int nSelectedRow = grdNetWork.CurrentCell.RowNumber;
			int nSelectedCol = grdNetWork.CurrentCell.ColumnNumber;
			
			// Stepping to the next cell and back ends any edit in progress before the table's
			// changes are accepted; at the last cell of the last row SelNextCell does not move.
			SelNextCell();
			SetCellCurrent(nSelectedRow, nSelectedCol);

			dt.AcceptChanges();
			
		}
	}
}
