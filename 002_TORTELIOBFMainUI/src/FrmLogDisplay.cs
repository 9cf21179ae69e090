/*
 * Shows a paged, read-only grid of log records chosen by a caller-supplied SQL query, and lets the
 * user page through them or export them all to CSV. The constructor passes the query's where
 * clause to the prdGetLogInfo stored procedure. It then counts the rows of tblTempForCurrentGrid
 * to set up paging. FillUI loads one page at a time by joining BF_LOG to that table and limiting
 * B.ID to the range in nStartNum and nEndNum, which the paging buttons move. Column widths, sort,
 * page size and window placement are read from the registry and written back on closing, which
 * also drops the temporary table.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using TORTELIO.BFMainUI.Comm;
using TORTELIO.BFMainUI.Comm.GridStyle;
namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// FrmLogDisplay の概要の説明です。
	/// </summary>
	public class FrmLogDisplay : System.Windows.Forms.Form
	{
		#region 降順は2 昇順は１ソートしない場合は0
		/// <summary>
		/// Values stored under the registry value "Order"; SORT_NONE also means no saved sort
		/// column is read.
		/// </summary>
		private const int SORT_DESC = 2;
		private const int SORT_ASC=1;
		private const int SORT_NONE=0;
		#endregion

		/// <summary>
		/// Defaults for the window geometry when the registry has no saved Width, Height, Top or
		/// Left.
		/// </summary>
		private const int FRM_WIDTH = 800 ;
		private const int FRM_HEIGHT = 600 ;
		private const int FRM_TOP = 0 ;
		private const int FRM_LEFT = 0 ;
		/// <summary>
		/// Codes saved under the registry value "State" on closing and matched again on loading.
		/// </summary>
		private const int WINDOW_STATE_NORMAL = 0 ;
		private const int WINDOW_STATE_MIN = 1 ;
		private const int WINDOW_STATE_MAX = 2 ;
		private const int VK_CAPITAL = 0x14 ;
		private string strRegPath = null;
		private string strColRegPath = null;
		/// <summary>
		/// nStartNum and nEndNum are the first and last B.ID of the page on screen, counted from 1;
		/// nSchRsltNum is the row count of tblTempForCurrentGrid and nTotalPage the number of
		/// pages.
		/// </summary>
		private int nStartNum ;
		private int nEndNum ;
		private int nSchRsltNum ;
		private int nNumPerPage ;
		private int nTotalPage;
		/// <summary>
		/// The caller's full query; everything from its first lowercase "where" is reused by FillUI
		/// and the CSV export.
		/// </summary>
		private string strQuery ;
		private string strQueryCondition ;
		private string strMessageContent;
		/// <summary>
		/// Holds only the current page, with every column as a string; the grid is bound to it.
		/// </summary>
		private System.Data.DataTable dtToGrid = new DataTable() ;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnPageFrist;
		private System.Windows.Forms.Button btnPagePrev;
		private System.Windows.Forms.Button btnPageNext;
		private System.Windows.Forms.Button btnPageLast;
		private System.Windows.Forms.Button btnExportCSV;
		private TORTELIO.BFMainUI.Comm.GridStyle.Grid grdLog;
		private TORTELIO.BFMainUI.Comm.GridStyle.SortStyle sortStyle;
		private System.Windows.Forms.Label lblPageInfo;
		/// <summary>
		/// Set to "C" while C is pressed in the grid without Alt, so ProcessMnemonic can hold back
		/// the close button's mnemonic.
		/// </summary>
		private string strKeyDown = "";
		/// <summary>
		/// Row last made current; it is reselected when the grid loses focus with nothing selected.
		/// </summary>
		private int nLastSelectedRow = 0;
		/// <summary>
		/// Rows per page when the registry has no usable MaxRowCount.
		/// </summary>
		private const int MAXROWCOUNT = 200;
		private const int COLWIDTH = 100 ;
		private const int COLSORT = 0;
		private const int COLORDER = 1;
		/// <summary>
		/// Index of the sorted column and its sort order; rebuilt from the view's sort string on
		/// closing and saved as "Sort" and "Order".
		/// </summary>
		private int nColNameSortedBy = COLSORT;
		private int nSortedOrder = COLORDER;
		private DataGrid.HitTestInfo hit;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True only when the constructor reaches its end, meaning the search ran and found at
		/// least one row; a stored procedure error, an exception or an empty result each return
		/// early and leave it false.
		/// </summary>
		public bool bGetDataSuccess = false;

		/// <summary>
		/// The query must contain a lowercase "where", since the condition is cut from its first
		/// occurrence; without one, Substring(-1) throws out of the constructor because that step
		/// is outside any try block.
		/// </summary>
		public FrmLogDisplay(string strQuery)
		{
			//
			// Windows Form デザイナ サポートに必要です。
			//
			InitializeComponent();
			this.strQuery=strQuery;
			nNumPerPage = MAXROWCOUNT ;
			nSchRsltNum = 0;

			//create the datatable
			dtToGrid.Columns.Add(new DataColumn("日時",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("部署",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("ユーザ",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("アカウント",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("コンピュータ",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("製品",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("機能",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("カテゴリ",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("メッセージID",typeof(String)));
			dtToGrid.Columns.Add(new DataColumn("メッセージ",typeof(String)));
			//Set datasource for grid
			grdLog.DataSource = dtToGrid;
			//if there are stored column width, read and then use it to replace the initial column width
			int[] nWidthArr = new int[dtToGrid.Columns.Count];
			// Becomes true only if every width read succeeds; a failure in any read leaves all
			// columns at COLWIDTH.
			bool bNeedToGetColInfo = false ;
			strRegPath = "SOFTWARE\\TORTELIO\\BarrierFrame\\UI\\Log";
			strColRegPath = strRegPath + "\\Column";

			DataGridTableStyle ts = new DataGridTableStyle();
			string strMsg;
			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				for ( int i = 0 ; i < dtToGrid.Columns.Count ; i++ )
				{
					nWidthArr[i] = CAccessReg.GetRegistryValueEx( strColRegPath, i.ToString(), COLWIDTH ) ;
				}
				bNeedToGetColInfo = true ;
				// The sort column is read only when an order was saved; for example Sort 1 with
				// Order 2 gives the view sort "[部署] DESC" below.
				nSortedOrder = CAccessReg.GetRegistryValueEx( strColRegPath, "Order", SORT_NONE ) ;
				if ( nSortedOrder != SORT_NONE )
					nColNameSortedBy = CAccessReg.GetRegistryValueEx( strColRegPath, "Sort", COLSORT );
				nNumPerPage = CAccessReg.GetRegistryValueEx( strRegPath, "MaxRowCount", MAXROWCOUNT ) ;
				// A page size of 0 would make the paging division and remainder throw, so anything
				// below 1 falls back to MAXROWCOUNT.
				if ( nNumPerPage < 1 )
					nNumPerPage = MAXROWCOUNT ;
			}
			catch
			{
			}
			//sort the grid
			if  ( nSortedOrder != SORT_NONE ) 
				dtToGrid.DefaultView.Sort = "["+dtToGrid.Columns[nColNameSortedBy].ColumnName+"]"+(nSortedOrder == SORT_DESC?" DESC" : "");
		
			// One label column per table column, mapped and titled by the column name so the style
			// matches dtToGrid.
			for( int i=0; i < dtToGrid.Columns.Count ; i++ )
			{
				DataGridLabelColumn ts1 = new DataGridLabelColumn();
				ts1.MappingName = dtToGrid.Columns[i].ColumnName;
				ts1.HeaderText = dtToGrid.Columns[i].ColumnName;
				if ( bNeedToGetColInfo )
					ts1.Width  = nWidthArr[i];  
				else
					ts1.Width = COLWIDTH;
				ts.GridColumnStyles.Add(ts1);
			}   
			//隐藏行头
			ts.RowHeadersVisible = false;

			grdLog.TableStyles.Clear();
			grdLog.TableStyles.Add(ts);

			// Single quotes are doubled because the condition is embedded below inside a quoted
			// string argument of the stored procedure call.
			string querystr = strQuery.Replace("'", "''");

			this.strQueryCondition = " " ;
			this.strQueryCondition = strQueryCondition + querystr.Substring(querystr.IndexOf("where"));
			
			// prdGetLogInfo receives the temporary table name, the condition and an output
			// variable.
			strMsg = "declare @strReturn varchar(100) set @strReturn = '' EXECUTE prdGetLogInfo 'tblTempForCurrentGrid', '" + 
				     strQueryCondition + "' , @strReturn ";
			
			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
		
				//show the new info
				DataSet ds = CAccessDB.Fill(strMsg);
				// A first cell of "1" from the procedure counts as failure: an error is shown and
				// paging is never set up.
				if ( ds.Tables[0].Rows[0][0].ToString() == "1" )
				{
					CAccessDB.ShowErrMsg( this, CResMessage.GetResMessage( "MES_FRMLOGRESULT_EXECSPERR" ) );
					return ;
				}
				strMsg = " select count(*) from tblTempForCurrentGrid " ;
				ds = CAccessDB.Fill( strMsg );
				
				// The cast requires count(*) to come back as an int.
				nSchRsltNum = (int)ds.Tables[0].Rows[0][0] ;
			}
			catch( Exception e )
			{
				CAccessDB.ShowErrMsg( this, e.Message );
				return;
			}
			if ( nSchRsltNum == 0 )
			{
				//show the message: no data's return
				return ;
			}
			nStartNum = 1;
			// Example: 450 rows at 200 per page give IDs 1 to 200 on the first page and nTotalPage
			// = 2 + 1 = 3; with 150 rows nEndNum is 150 and nTotalPage is 1.
			nEndNum = nNumPerPage < nSchRsltNum ? nNumPerPage : nSchRsltNum;
			nTotalPage = nSchRsltNum / nNumPerPage + ( nSchRsltNum % nNumPerPage > 0 ? 1 : 0 );
			this.FillUI();
			bGetDataSuccess = true;

		}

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

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnPageFrist = new System.Windows.Forms.Button();
			this.btnPagePrev = new System.Windows.Forms.Button();
			this.btnPageNext = new System.Windows.Forms.Button();
			this.btnPageLast = new System.Windows.Forms.Button();
			this.btnExportCSV = new System.Windows.Forms.Button();
			this.grdLog = new TORTELIO.BFMainUI.Comm.GridStyle.Grid();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblPageInfo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.grdLog)).BeginInit();
			this.SuspendLayout();
			// 
			// btnPageFrist
			// 
			this.btnPageFrist.Location = new System.Drawing.Point(6, 8);
			this.btnPageFrist.Name = "btnPageFrist";
			this.btnPageFrist.Size = new System.Drawing.Size(32, 32);
			this.btnPageFrist.TabIndex = 0;
			this.btnPageFrist.Click += new System.EventHandler(this.btnPageFrist_Click);
			// 
			// btnPagePrev
			// 
			this.btnPagePrev.Location = new System.Drawing.Point(44, 8);
			this.btnPagePrev.Name = "btnPagePrev";
			this.btnPagePrev.Size = new System.Drawing.Size(32, 32);
			this.btnPagePrev.TabIndex = 1;
			this.btnPagePrev.Click += new System.EventHandler(this.btnPagePrev_Click);
			// 
			// btnPageNext
			// 
			this.btnPageNext.Location = new System.Drawing.Point(82, 8);
			this.btnPageNext.Name = "btnPageNext";
			this.btnPageNext.Size = new System.Drawing.Size(32, 32);
			this.btnPageNext.TabIndex = 2;
			this.btnPageNext.Click += new System.EventHandler(this.btnPageNext_Click);
			// 
			// btnPageLast
			// 
			this.btnPageLast.Location = new System.Drawing.Point(120, 8);
			this.btnPageLast.Name = "btnPageLast";
			this.btnPageLast.Size = new System.Drawing.Size(32, 32);
			this.btnPageLast.TabIndex = 3;
			this.btnPageLast.Click += new System.EventHandler(this.btnPageLast_Click);
			// 
			// btnExportCSV
			// 
			this.btnExportCSV.Location = new System.Drawing.Point(224, 8);
			this.btnExportCSV.Name = "btnExportCSV";
			this.btnExportCSV.Size = new System.Drawing.Size(32, 32);
			this.btnExportCSV.TabIndex = 4;
			this.btnExportCSV.Click += new System.EventHandler(this.btnExportCSV_Click);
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
			this.grdLog.Location = new System.Drawing.Point(6, 45);
			this.grdLog.Name = "grdLog";
			this.grdLog.ReadOnly = true;
			this.grdLog.RowHeadersVisible = false;
			this.grdLog.Size = new System.Drawing.Size(627, 204);
			this.grdLog.TabIndex = 5;
			this.grdLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdLog_KeyDown);
			this.grdLog.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdLog_MouseDown);
			this.grdLog.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdLog_KeyPress);
			this.grdLog.DoubleClick += new System.EventHandler(this.grdLog_DoubleClick);
			this.grdLog.Click += new System.EventHandler(this.grdLog_Click);
			this.grdLog.CurrentCellChanged += new System.EventHandler(this.grdLog_CurrentCellChanged);
			this.grdLog.Paint += new System.Windows.Forms.PaintEventHandler(this.grdLog_Paint);
			this.grdLog.Leave += new System.EventHandler(this.grdLog_Leave);
			this.grdLog.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdLog_KeyUp);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(546, 255);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "閉じる(&C)";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblPageInfo
			// 
			this.lblPageInfo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.lblPageInfo.Location = new System.Drawing.Point(531, 18);
			this.lblPageInfo.Name = "lblPageInfo";
			this.lblPageInfo.Size = new System.Drawing.Size(104, 16);
			this.lblPageInfo.TabIndex = 12;
			this.lblPageInfo.Text = "ページ: 1/20";
			this.lblPageInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FrmLogDisplay
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.AutoScroll = true;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(640, 284);
			this.Controls.Add(this.lblPageInfo);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.grdLog);
			this.Controls.Add(this.btnExportCSV);
			this.Controls.Add(this.btnPageLast);
			this.Controls.Add(this.btnPageNext);
			this.Controls.Add(this.btnPagePrev);
			this.Controls.Add(this.btnPageFrist);
			this.MinimumSize = new System.Drawing.Size(624, 306);
			this.Name = "FrmLogDisplay";
			this.ShowInTaskbar = false;
			this.Text = "検索結果";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmLogDisplay_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdLog_KeyPress);
			this.Load += new System.EventHandler(this.FrmLogDisplay_Load);
			((System.ComponentModel.ISupportInitialize)(this.grdLog)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// ログ検索結果情報取得
		/// </summary>
		/// <param name="strQueryCondition"></param>
		private void ShowLogInfo( string strQueryCondition)
		{
			// Runs the given full select and copies each result row by column name into the ten
			// grid columns in order, converting every value to a string. Exceptions go on to
			// FillUI, which reports them; the grid then stays unbound and empty.
			DataSet dsTmp;

			// Mono の DataGrid は空の一覧に最初の行が入ると行を表示せず現在行も動かなくなるため、読み込んでからつなぐ
			grdLog.DataSource = null;
			dtToGrid.Clear();
			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				dsTmp = CAccessDB.Fill( strQueryCondition );
			}
			catch( Exception e )
			{
				throw e;
			}

			foreach( DataRow dr in dsTmp.Tables[0].Rows )
			{
				DataRow newRow = dtToGrid.NewRow() ;
				newRow[0] = dr["UPDATE_TIME"].ToString() ;
				newRow[1] = dr["DEP_NAME"].ToString();
				newRow[2] = 	dr["USER_NAME"].ToString();	
				newRow[3] =	dr["LOGIN_ACCOUNT"].ToString();
				newRow[4] =	dr["COMPUTER_NAME"].ToString();
				newRow[5] =	dr["PRODUCT_NAME"].ToString();
				newRow[6] =	dr["FUNCTION_NAME"].ToString();
				newRow[7] =	dr["CATEGORY_NAME"].ToString();
				newRow[8] = dr["MASSEGE_ID"].ToString();
				newRow[9] = dr["MASSEGE"].ToString();

				// The sort expression on the default view stays in place, so the new rows appear
				// sorted.
				dtToGrid.Rows.Add( newRow ) ;
			}
			grdLog.DataSource = dtToGrid;
		}

		/// <summary>
		/// Jumps to IDs 1 to nNumPerPage; the button is enabled only off the first page, which
		/// needs more rows than one page holds.
		/// </summary>
		private void btnPageFrist_Click(object sender, System.EventArgs e)
		{
			nStartNum = 1;
			nEndNum = nNumPerPage ;
			this.FillUI();
		}

		/// <summary>
		/// Moves back one full page, for example from 401-450 to 201-400; the end is recomputed
		/// from the start, so a short last page does not shorten the previous one.
		/// </summary>
		private void btnPagePrev_Click(object sender, System.EventArgs e)
		{
			nStartNum -= nNumPerPage ;
			nEndNum = nStartNum + nNumPerPage - 1 ;
			this.FillUI();
		}

		/// <summary>
		/// Moves forward one page and clamps the end to the row count: with 450 rows and 200 per
		/// page, 1-200 becomes 201-400, then 401-450.
		/// </summary>
		private void btnPageNext_Click(object sender, System.EventArgs e)
		{
			nStartNum += nNumPerPage ;
			nEndNum = ( nNumPerPage + nEndNum ) < nSchRsltNum ? ( nNumPerPage + nEndNum ) : nSchRsltNum ;
			this.FillUI();			
		}

		/// <summary>
		/// Starts the last page on a page boundary: 450 rows give remainder 50 and start 401; 400
		/// rows give remainder 0 and start 400 - 200 + 1 = 201.
		/// </summary>
		private void btnPageLast_Click(object sender, System.EventArgs e)
		{
			int nRemainder = nSchRsltNum % nNumPerPage ;
			nStartNum = nRemainder > 0 ? nSchRsltNum - nRemainder + 1 : nSchRsltNum - nNumPerPage + 1 ;
			nEndNum = nSchRsltNum ;
			this.FillUI();
		}

		/// <summary>
		/// Writes every search row, not only the page on screen, to CSV in the system default ANSI
		/// encoding once the user picks a file; cancelling the dialog does nothing. Rows are
		/// queried again with FillUI's joins and the original condition but no B.ID limit.
		/// </summary>
		private void btnExportCSV_Click(object sender, System.EventArgs e)
		{
			string strFilePath = "";
			SaveFileDialog SFDFrmLogDisplay = new SaveFileDialog();
			SFDFrmLogDisplay.InitialDirectory=Application.StartupPath;   
			SFDFrmLogDisplay.Filter="csv files (*.csv)|*.csv|All files (*.*)|*.*";
			SFDFrmLogDisplay.FilterIndex=1;   
			SFDFrmLogDisplay.RestoreDirectory=true;   
			if(SFDFrmLogDisplay.ShowDialog(this)==DialogResult.OK)
			{
				strFilePath=SFDFrmLogDisplay.FileName.Trim();
			}
			else
			{
				return;
			}

			if ( strFilePath.Length > 0 )
			{
				// Each file holds at most 65535 rows; for example 70000 rows give two files, rows
				// 0-65534 and 65535-69999, and no rows give no file.
				int nMaxRowsPerFile=65535;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				int nTotalRows,nTotalLoop;
				DataSet ds;
				try
				{
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				
					string strSql = " select convert(char(20),A.UPDATE_TIME,20) as UPDATE_TIME, "+ 
						" A.DEP_NAME, A.USER_NAME, A.LOGIN_ACCOUNT, A.COMPUTER_NAME, P.PRODUCT_NAME, " +
						" A.FUNCTION_NAME, C.CATEGORY_NAME, A.MASSEGE_ID, A.MASSEGE " + 
						" from (BF_LOG as A inner join [dbo].[tblTempForCurrentGrid] as B on A.Log_ID = B.LogID ) " +
						" left join BF_PRODUCT_M as P on A.PRODUCT_ID=P.PRODUCT_ID "  +
						" left join dbo.BF_LOG_CATEGORY as C on A.CATEGORY_ID = C.CATEGORY_ID " +
						strQuery.Substring(strQuery.IndexOf("where"));

					ds=CAccessDB.Fill(strSql);
	
					nTotalRows=ds.Tables[0].Rows.Count;
					nTotalLoop=(nTotalRows%nMaxRowsPerFile==0)?(nTotalRows/nMaxRowsPerFile):(nTotalRows/nMaxRowsPerFile+1);
				}
				catch( Exception ex )
				{
					CAccessDB.ShowErrMsg( this, ex.Message );
					return;
				}

				try
				{
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
					for (int j=0;j<nTotalLoop;j++)
					{
						// beginLop and endLop are the inclusive row indexes, counted from 0, for
						// file j.
						int beginLop,endLop;
						beginLop=j*nMaxRowsPerFile;
						endLop=((beginLop+nMaxRowsPerFile<nTotalRows)?beginLop+nMaxRowsPerFile-1:nTotalRows-1);
		
						//change creating new file!!

						string strPath=(j>0)?strFilePath.Insert(strFilePath.LastIndexOf(".csv"),"_"+j):strFilePath;
						// The second and later files get "_j" before ".csv", as in log.csv,
						// log_1.csv; a chosen name without ".csv" makes LastIndexOf return -1, so
						// Insert throws and the catch below reports it.
						using (FileStream fs = File.Create(strPath) )
						{
							StreamWriter fileWriter = new StreamWriter(fs,Encoding.Default);
							for (int i=beginLop;i<=endLop;i++)
							{
								DataRow r = ds.Tables[0].Rows[i];
								string s="";
								foreach( object o in r.ItemArray )
								{
									// Each value is formatted by Common.SetCSVField and followed
									// by a comma; the final comma is cut off before the line is
									// written.
									s = s + Common.SetCSVField( o.ToString() ) + ",";
								}
								s = s.Remove( s.Length - 1, 1 );
								fileWriter.WriteLine( s );
							}
							fileWriter.Flush( );
							fileWriter.Close( );
							fs.Close();
				
						}//using

					}
				}
				catch( Exception ex )
				{
					// A failure stops the export at the failing file; files already written stay
					// on disk.
					strMessageContent	= TORTELIO.BFMainUI.Comm.Common.GetResourceString( "MES_FRMLOGRESULT_CSVWRITEERR" ) + ex.Message;
					this.ShowMessageBox( strMessageContent );
				}			
				System.Windows.Forms.Cursor.Current = Cursors.Arrow ;
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Loads the page nStartNum to nEndNum and refreshes the paging buttons and page label.
		/// Product and category names come from left joins, so missing ones do not drop rows, and
		/// only rows whose B.ID lies in the current range are kept.
		/// </summary>
		private void FillUI()
		{
			//遇到NULL时出错:change convert(varchar(20),UPDATE_TIME, 20) as UPDATE_TIME into convert(char(20),UPDATE_TIME,20) as UPDATE_TIME
			string strQuery = " select convert(char(20),A.UPDATE_TIME,20) as UPDATE_TIME, "+ 
				" A.DEP_NAME, A.USER_NAME, A.LOGIN_ACCOUNT, A.COMPUTER_NAME, P.PRODUCT_NAME, " +
				" A.FUNCTION_NAME, C.CATEGORY_NAME, A.MASSEGE_ID, A.MASSEGE " ;

			strQuery = strQuery + " from (BF_LOG as A inner join [dbo].[tblTempForCurrentGrid] as B on A.Log_ID = B.LogID ) " +
								  " left join BF_PRODUCT_M as P on A.PRODUCT_ID=P.PRODUCT_ID "  +
								  " left join dbo.BF_LOG_CATEGORY as C on A.CATEGORY_ID = C.CATEGORY_ID ";

			// The local strQuery hides the field, so this.strQuery is needed to reach the caller's
			// query.
			strQuery = strQuery + this.strQuery.Substring(this.strQuery.IndexOf("where"));

			strQuery = strQuery + " and B.ID>= " + nStartNum + 
								  " and B.ID <= " + nEndNum;

			try
			{
				ShowLogInfo( strQuery );
			}
			catch( Exception e )
			{
				CAccessDB.ShowErrMsg( this, e.Message );
				// Zeroing the counters disables all four paging buttons below, along with the
				// export button.
				nStartNum = 0 ;
				nEndNum = 0 ;
				nSchRsltNum = 0 ;

				btnExportCSV.Enabled = false;
			}
			btnPageFrist.Enabled = nStartNum > 1 ;
			btnPagePrev.Enabled = nStartNum > 1 ;
			btnPageNext.Enabled = nEndNum < nSchRsltNum ;
			btnPageLast.Enabled = nEndNum < nSchRsltNum ;
			// Page number is nStartNum / nNumPerPage + 1: start 1 gives page 1 and start 201 at
			// 200 per page gives 2; with one row per page, start 3 gives 3 / 1 + 0 = 3.
			lblPageInfo.Text = "ページ:" + ( nStartNum / nNumPerPage + ( nNumPerPage == 1 ? 0 : 1 ) ) + "/" + nTotalPage ;
		}

		/// <summary>
		/// Three steps run in separate try blocks so a failure in one does not stop the others:
		/// save window placement, drop the temporary table, save column widths and sort.
		/// </summary>
		private void FrmLogDisplay_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//save the widths of each column when we close the windows
			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				// Size and position are saved only in the normal state, so closing while maximized
				// or minimized keeps the geometry saved earlier.
				int nState=0;
				//ウインドウの大きさとポジションを保存します。

				if (this.WindowState==FormWindowState.Maximized)
				{		
					nState=WINDOW_STATE_MAX;
					CAccessReg.SetRegistryValueEx(strRegPath, "State", nState);
				}
				else if (this.WindowState==FormWindowState.Normal)
				{
					nState=WINDOW_STATE_NORMAL;
					CAccessReg.SetRegistryValueEx(strRegPath, "State", nState);
					CAccessReg.SetRegistryValueEx(strRegPath, "Width", this.Width);
					CAccessReg.SetRegistryValueEx(strRegPath, "Height", this.Height);
					CAccessReg.SetRegistryValueEx(strRegPath, "Top", this.Top);
					CAccessReg.SetRegistryValueEx(strRegPath, "Left", this.Left);
				}
				else
				{
					nState=WINDOW_STATE_MIN;
					CAccessReg.SetRegistryValueEx( strRegPath, "State", nState );
				}

			}
			catch
			{
			}

			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				// The table name is the one passed to prdGetLogInfo in the constructor, so the
				// form's search data is removed when it closes.
				string strDropTable="drop table tblTempForCurrentGrid";
				CAccessDB.Fill(strDropTable);

			}
			catch
			{
			}

			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;
				// Widths are saved by column position under value names "0", "1" and so on,
				// matching what the constructor reads.
				for ( int i = 0 ; i < grdLog.TableStyles[0].GridColumnStyles.Count ; i++ )
				{
					CAccessReg.SetRegistryValueEx( strColRegPath, i.ToString(), grdLog.TableStyles[0].GridColumnStyles[i].Width );
				}
				if ( dtToGrid.DefaultView.Sort != "" )
				{
					string strSort = dtToGrid.DefaultView.Sort;
					// Takes the column name between the brackets of a sort such as "[部署] DESC";
					// any DESC after the opening bracket means descending, and the name is turned
					// back into a column index.
					string colNameSorted=strSort.Substring( strSort.IndexOf("[")+1, strSort.IndexOf("]")-strSort.IndexOf("[") -1);
					nSortedOrder = strSort.IndexOf("DESC") > 0 ? SORT_DESC : SORT_ASC ;
					nColNameSortedBy = dtToGrid.Columns.IndexOf( colNameSorted ); 
				}
				else
				{
					// With no sort both values are saved as 0, so the constructor skips reading
					// the column.
					nSortedOrder = SORT_NONE ;
					nColNameSortedBy = SORT_NONE ;
				}
				CAccessReg.SetRegistryValueEx(strColRegPath, "Sort", nColNameSortedBy );
				CAccessReg.SetRegistryValueEx(strColRegPath, "Order", nSortedOrder );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Keeps one row highlighted as the current cell moves and remembers it for grdLog_Leave.
		/// </summary>
		private void grdLog_CurrentCellChanged(object sender, System.EventArgs e)
		{
			if ( dtToGrid.Rows.Count < 1 )
				return ;

			int nNewSelectedRow = grdLog.CurrentCell.RowNumber;
			SelectRow( nNewSelectedRow );
			nLastSelectedRow = nNewSelectedRow;
		}

		private void grdLog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawRect(e.Graphics) ;
		}

		private void grdLog_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		#region //遇到当数据记录为0时据来绘制
		/// <summary>
		/// Runs after each grid paint. When a hit test at the current cell's bounds lands on that
		/// same cell, it draws the sort marker if sortStyle allows sorting, then a 2-pixel
		/// rectangle in the window colour just inside the cell. An empty table draws nothing.
		/// </summary>
		private void DrawRect( Graphics g )
		{
			if (dtToGrid.Rows.Count == 0)
			{
				return;
			}
			DataGridCell c = grdLog.CurrentCell;
			Rectangle re = grdLog.GetCurrentCellBounds();
			// A cell starting at or left of the grid's edge is probed at x = 3 instead.
			hit = grdLog.HitTest(re.Left>0?re.Left:3,re.Y) ;
			if ( hit.Column == c.ColumnNumber && hit.Row == c.RowNumber )
			{
				if ( sortStyle.CanSort )
					DrawSortPic(g) ;

				Pen p = new Pen(SystemColors.Window);
				p.Width = 2 ;
				re.X += 1 ;
				re.Y += 1 ;
				re.Width -= 2 ;
				re.Height -= 2 ;

				g.DrawRectangle(p,re) ;
				p.Dispose() ;
			}
		}

		/// <summary>
		/// Draws a small outlined triangle 12 pixels left of the right edge of the sorted column's
		/// first cell and 12 pixels above it. When AscOrDesc is true the apex is on top at (X+2, Y)
		/// over a base at Y+5; otherwise the base is on top and the apex at (X+2, Y+5).
		/// </summary>
		private void DrawSortPic( Graphics g )
		{
			if (dtToGrid.Rows.Count == 0)
			{
				return;
			}
			Rectangle r = grdLog.GetCellBounds(0, sortStyle.Column);

			sortStyle.X = r.X + r.Width - 12 ;
			sortStyle.Y = r.Y - 12 ;

			Point p1 = new Point(0,0);
			Point p2 = new Point(0,0);
			Point p3 = new Point(0,0);

			if ( sortStyle.AscOrDesc )
			{
				p1.X = sortStyle.X + 2 ;
				p1.Y = sortStyle.Y ;
				p2.X = sortStyle.X + 4 ;
				p2.Y = sortStyle.Y + 5 ;
				p3.X = sortStyle.X ;
				p3.Y = sortStyle.Y + 5 ;

			}
			else
			{
				p1.X = sortStyle.X ;
				p1.Y = sortStyle.Y ;
				p2.X = sortStyle.X + 4 ;
				p2.Y = sortStyle.Y ;
				p3.X = sortStyle.X + 2 ;
				p3.Y = sortStyle.Y + 5 ;
			}

			Point[] pp = {
							 p1,p2,p3
						 };
			Pen p = new Pen(SystemColors.Window);
			p.Width = 1 ;
			g.DrawPolygon(p,pp) ;
			p.Dispose() ;
		}
	#endregion

		/// <summary>
		/// Sets the button images and form icon from the icon file, then restores the saved window
		/// state. Saved geometry is applied only for the normal state; a saved minimized state
		/// opens at MinimumSize, not minimized.
		/// </summary>
		private void FrmLogDisplay_Load(object sender, System.EventArgs e)
		{
			//show the last screen of this window when it is loading
			TORTELIO.BFMainUI.Comm.IconHandler ih = new IconHandler( TORTELIO.BFMainUI.Comm.IconHandler.BF_ICON_FILE );
			btnPageFrist.Image = ih.ImagesFromFile( ( IntPtr ) 114, new Size( 32, 32 ) ) ;
			btnPagePrev.Image = ih.ImagesFromFile( ( IntPtr ) 122, new Size( 32, 32 ) ) ;
			btnPageNext.Image = ih.ImagesFromFile( ( IntPtr ) 131, new Size( 32, 32 ) ) ;
			btnPageLast.Image = ih.ImagesFromFile( ( IntPtr ) 113, new Size( 32, 32 ) ) ;
			btnExportCSV.Image = ih.ImagesFromFile( ( IntPtr ) 109, new Size( 32, 32 ) ) ;
			this.Icon = ih.IconsFromFile( ( IntPtr ) 119 );

			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor ;

				int nState=0;
				nState = CAccessReg.GetRegistryValueEx( strRegPath, "State", WINDOW_STATE_NORMAL ) ;
				if ( WINDOW_STATE_NORMAL == nState )
				{
					this.WindowState=FormWindowState.Normal;

					this.Width = CAccessReg.GetRegistryValueEx( strRegPath, "Width", FRM_WIDTH );
					this.Height = CAccessReg.GetRegistryValueEx( strRegPath, "Height", FRM_HEIGHT );
					this.Top = CAccessReg.GetRegistryValueEx( strRegPath, "Top", FRM_TOP );
					this.Left = CAccessReg.GetRegistryValueEx( strRegPath, "Left", FRM_LEFT );

				}
				else if ( WINDOW_STATE_MAX == nState )
				{
					this.WindowState=FormWindowState.Maximized;
				}
				else
				{
					// The minimum window size is set here.
					this.Size = this.MinimumSize;
				}
				// The page size is read again here, after the constructor has already paged the
				// data with its own value.
				nNumPerPage = CAccessReg.GetRegistryValueEx( strRegPath, "MaxRowCount", MAXROWCOUNT ) ;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Selecting the current row on click or double-click keeps the row highlight; both
		/// handlers skip an empty table.
		/// </summary>
		private void grdLog_DoubleClick(object sender, System.EventArgs e)
		{
			if ( dtToGrid.Rows.Count < 1 )
				return ;

			grdLog.Select( grdLog.CurrentCell.RowNumber );
		}

		private void grdLog_Click(object sender, System.EventArgs e)
		{ 
			if ( dtToGrid.Rows.Count < 1 )
				return ;

			grdLog.Select(grdLog.CurrentCell.RowNumber);
		}

		/// <summary>
		/// Enter moves to the next cell, wrapping to column 0 of the next row, and stays put at the
		/// last cell. With 10 columns, row 2 column 9 gives row 2 + 10 / 10 = 3 and column 10 % 10
		/// = 0. The form's KeyPress also uses this handler.
		/// </summary>
		private void grdLog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == 13)
			{

				// 行、列の取得
				int nRow = grdLog.CurrentCell.RowNumber;
				int nCol = grdLog.CurrentCell.ColumnNumber;

				// Enter押下時に次の行、列へFocusを見つける
				if (nRow < (dtToGrid.Rows.Count - 1) || nCol < (dtToGrid.Columns.Count - 1))
				{
					nRow = (nRow + ((nCol + 1) / dtToGrid.Columns.Count));
					nCol = ((nCol + 1) % dtToGrid.Columns.Count);
				}
				grdLog.CurrentCell = new DataGridCell( nRow, nCol );
				SelectRow(nRow);
				grdLog.Focus();
			}
		}

		/// <summary>
		/// Clears the highlight from every row, then highlights nRowIndex if it is in range; a
		/// negative index changes nothing and one too large only clears.
		/// </summary>
		private void SelectRow( int nRowIndex )
		{
			if ( nRowIndex < 0 )
				return ;
			for ( int i = 0 ; i < dtToGrid.Rows.Count ; i++ )
			{
				grdLog.UnSelect(i);
			}
			if ( nRowIndex < dtToGrid.Rows.Count )
				grdLog.Select(nRowIndex);		
		}
		private void ShowMessageBox( string strErrMsg )
		{
			MessageBox.Show(
				this,
				strErrMsg,
				Common.GetResourceString( "MES_COMM_MSGTITLE" ),
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
		}

		private void grdLog_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( !e.Alt && Keys.C == e.KeyCode )
				strKeyDown = e.KeyCode.ToString(); 
			else
				strKeyDown = "";
		}

		/// <summary>
		/// While a plain C is down in the grid, mnemonic handling is refused, so typing C does not
		/// trigger the close button's &amp;C; otherwise the base handling applies.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			if ( strKeyDown.Equals("") )
				return base.ProcessMnemonic(charCode);
			return false;
		}

		private void grdLog_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( dtToGrid.Rows.Count < 1 )
				return ;

			SelectRow( grdLog.CurrentCell.RowNumber );
		}

		private bool IsRowSelected()
		{
			for ( int i = 0 ; i < dtToGrid.Rows.Count ; i++ )
			{
				if ( grdLog.IsSelected(i) )
				{
					return true ;
				}
			}
			return false ;
		}

		private void grdLog_Leave(object sender, System.EventArgs e)
		{
			// Clearing the flag stops an old C press from blocking mnemonics after focus moves
			// away.
			strKeyDown = "";
			//遇到某行被选中时无法将焦点转转到其他控件上，判定是否有选中的行，如果没有选中的行，则将资置设置为nLastSelectedRow
			if ( !IsRowSelected() )
			{
				grdLog.Select(nLastSelectedRow);
				btnClose.Focus();
			}
		}
	}
}
