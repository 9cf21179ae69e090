/*
 * Shows the sub-manager entries of the BF_LOG table, newest first, in a read-only grid that can be
 * reloaded. The constructor builds an in-memory DataTable with five string columns and a matching
 * DataGridTableStyle, then calls ShowStateLog once so the form opens already filled. ShowStateLog,
 * which the refresh button also runs, unbinds the grid, empties the table, copies each row of the
 * query result into it and binds the grid again. The same table and style are reused for every
 * reload.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Data;
	using System.Data.Odbc;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;
	using TORTELIO.BFMainUI.Comm.GridStyle;

	/// <summary>
	/// ｻﾌﾞﾏﾈｰｼﾞｬ状態ﾛｸﾞﾌｫｰﾑ(ｴﾝｼﾞﾝがBF_LOGに書くｻﾌﾞﾏﾈｰｼﾞｬ機能のﾛｸﾞを表示する)
	/// </summary>
	public class FrmSubStateLog : System.Windows.Forms.Form
	{
		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬ機能のﾛｸﾞの機能名(BF_LOG.FUNCTION_NAME)
		/// </summary>
		public const string FUNCTION_SUBMANAGER = "サブマネージャ";

		#region    Windows フォーム デザイナ生成のコード 
		private System.Windows.Forms.DataGrid grdLog;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btnClose;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// Five string columns in a fixed order; NewColumn and ShowStateLog reach them by index 0
		/// to 4, so the order must match in all three places.
		/// </summary>
		private DataTable dataTable;
		private DataGridTableStyle tableStyle;

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌｫｰﾑの初期化
		/// </summary>
		public FrmSubStateLog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Any exception while loading the icon is swallowed, so the form still opens with its
			// default icon.
			try
			{
				IconHandler icons = new IconHandler(IconHandler.BF_ICON_FILE);
				this.Icon = icons.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_COMPUTER);
			}
			catch { }

			dataTable = new DataTable();
			dataTable.TableName = "SubStateLog";

			// スキーマを作成
			dataTable.Columns.Add("UpdateTime", typeof(string));
			dataTable.Columns.Add("ComputerName", typeof(string));
			dataTable.Columns.Add("Category", typeof(string));
			dataTable.Columns.Add("MessageID", typeof(string));
			dataTable.Columns.Add("Message", typeof(string));
			dataTable.DefaultView.AllowNew = false;
			dataTable.DefaultView.AllowDelete = false;
			dataTable.DefaultView.AllowEdit = false;

			// スタイルを作成
			tableStyle = new DataGridTableStyle();
			// The style applies only while this name equals the bound table's TableName,
			// "SubStateLog".
			tableStyle.MappingName = dataTable.TableName;
			tableStyle.AllowSorting = true;
			tableStyle.HeaderForeColor = SystemColors.ControlText;
			tableStyle.RowHeadersVisible = false;
			tableStyle.RowHeaderWidth = 0;
			tableStyle.ReadOnly = true;
			tableStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[]{
				NewColumn("日時", 0, 130),
				NewColumn("サブマネージャ", 1, 110),
				NewColumn("種類", 2, 60),
				NewColumn("メッセージID", 3, 80),
				NewColumn("メッセージ", 4, 360)});
			grdLog.TableStyles.Add(tableStyle);

			ShowStateLog();
		}
		#endregion

		#region 使用ﾘｿｰｽのｸﾘｱ 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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

		#region ﾌｫｰﾑｽﾃﾞｻﾞｲﾅｻﾎﾟｰﾄに必要なﾒｿｯﾄﾞ 
		/// <summary>
		/// Windows フォーム デザイナでサポートされている初期化
		/// </summary>
		private void InitializeComponent()
		{
			this.grdLog = new System.Windows.Forms.DataGrid();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.grdLog)).BeginInit();
			this.SuspendLayout();
			// 
			// grdLog
			// 
			this.grdLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grdLog.BackgroundColor = System.Drawing.SystemColors.Window;
			this.grdLog.CaptionVisible = false;
			this.grdLog.DataMember = "";
			this.grdLog.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdLog.Location = new System.Drawing.Point(8, 8);
			this.grdLog.Name = "grdLog";
			this.grdLog.ReadOnly = true;
			this.grdLog.RowHeadersVisible = false;
			this.grdLog.Size = new System.Drawing.Size(616, 406);
			this.grdLog.TabIndex = 0;
			// 
			// btnUpdate
			// 
			this.btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnUpdate.Location = new System.Drawing.Point(8, 422);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(88, 23);
			this.btnUpdate.TabIndex = 1;
			this.btnUpdate.Text = "更新(&R)";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(536, 422);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "閉じる(&C)";
			// 
			// FrmSubStateLog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(632, 453);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.grdLog);
			this.MinimizeBox = false;
			this.Name = "FrmSubStateLog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "サブマネージャ状態ログ";
			((System.ComponentModel.ISupportInitialize)(this.grdLog)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region 列の作成
		/// <summary>
		/// 表示専用の列
		/// </summary>
		private DataGridLabelColumn NewColumn(string strHeader, int nColumn, int nWidth)
		{
			DataGridLabelColumn column = new DataGridLabelColumn();
			column.HeaderText = strHeader;
			// nColumn indexes dataTable.Columns, so the schema must already exist when this is
			// called; for example, index 4 maps to the Message column.
			column.MappingName = dataTable.Columns[nColumn].ColumnName;
			column.Width = nWidth;
			column.ReadOnly = true;
			return column;
		}
		#endregion

		#region ﾛｸﾞを表示する
		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬ機能のﾛｸﾞを新しい順に表示する
		/// </summary>
		private void ShowStateLog()
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			// Mono の DataGrid は空の一覧に最初の行が入ると行を表示せず現在行も動かなくなるため、読み込んでからつなぐ
			grdLog.DataSource = null;
			dataTable.Rows.Clear();
			try
			{
				// CONVERT style 120 yields yyyy-mm-dd hh:mi:ss, varchar(19) cuts it at the
				// seconds, and replace turns the dashes into slashes, giving yyyy/mm/dd hh:mi:ss.
				// Rows with the same UPDATE_TIME are ordered by LOG_ID, highest first. The ?
				// placeholder is bound by position to the single parameter below.
				string strSQL = "select replace(CONVERT(varchar(19), A.UPDATE_TIME, 120), '-', '/') as UPDATE_TIME, " +
					"A.COMPUTER_NAME, C.CATEGORY_NAME, A.MASSEGE_ID, A.MASSEGE " +
					"from BF_LOG A left join BF_LOG_CATEGORY C on A.CATEGORY_ID = C.CATEGORY_ID " +
					"where A.FUNCTION_NAME = ? order by A.UPDATE_TIME desc, A.LOG_ID desc";
				OdbcParameter param = new OdbcParameter();
				param.OdbcType = OdbcType.NVarChar;
				param.Value = FUNCTION_SUBMANAGER;
				DataSet ds = CAccessDB.Fill(strSQL, param);

				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					DataRow row = dataTable.NewRow();
					// ToString turns a DBNull into an empty string, so a log whose CATEGORY_ID has
					// no match in the left join shows an empty category.
					row[0] = dr["UPDATE_TIME"].ToString();
					row[1] = dr["COMPUTER_NAME"].ToString();
					row[2] = dr["CATEGORY_NAME"].ToString();
					row[3] = dr["MASSEGE_ID"].ToString();
					row[4] = dr["MASSEGE"].ToString();
					dataTable.Rows.Add(row);
				}
			}
			catch(Exception ex)
			{
				// On failure the table keeps whatever rows were copied before the error, and the
				// grid is still rebound below.
				MessageBox.Show(this, Common.GetResourceString("MES_COMM_DBERR") + ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			grdLog.DataSource = dataTable;
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}
		#endregion

		#region 更新ボタン
		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			ShowStateLog();
		}
		#endregion
	}
}
