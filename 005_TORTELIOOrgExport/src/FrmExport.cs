/*
 * Runs as a standalone dialog where the user picks a folder with the drive and directory lists,
 * then exports eight database result sets there as CSV files. On OK, the handler first warns once
 * if any target file already exists. It then connects using registry settings and, for each table,
 * runs a query and passes the filled DataSet and its index constant to SaveToCSV. SaveToCSV takes
 * the header row from GetFileTitle and passes each field through ConvertCodeField and
 * QuoteCsvField. The first failure stops the sequence, and once connected the database connection
 * is closed on every exit path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.IO;
using TORTELIO.OrgExport.Comm;

namespace TORTELIO.OrgExport
{
	/// <summary>
	/// Dialog that exports eight tables to fixed-name CSV files in the chosen folder. Each file has
	/// a header row and comma-joined fields, quoted only when they contain a comma or line break.
	/// </summary>
	public class FrmExport : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Each name starts with a backslash so it can be appended directly to the selected
		/// directory path. The same eight names are used both by CheckExistFile and when writing.
		/// </summary>
		private const string JP_DEPARTMENT_FNAME = @"\部署Master.csv";
		private const string JP_PERSONAL_FNAME = @"\個人Master.csv";
		private const string JP_GROUP_FNAME = @"\所属Master.csv";
		private const string JP_COMPUTER_FNAME = @"\コンピュータ.csv";
		private const string JP_POLICY_FNAME = @"\ポリシーセット.csv";
		private const string JP_USER_FNAME = @"\ユーザー登録.csv";
		private const string JP_CLASSTABLE_FNAME = @"\クラステーブル.csv"; 
		private const string JP_CLASSUSER_FNAME = @"\クラスユーザ管理.csv";
		/// <summary>
		/// SaveToCSV treats this column specially, but only in a table named BF_COMPUTER_M, where
		/// it splits the value into a domain field and a computer field.
		/// </summary>
		private const string COMPUTER_NAME = "COMPUTER_NAME";
		
		// 返却データセット序列
		private const int DEPARTMENT_INDEX = 0;
		private const int PERSONAL_INDEX = 1;
		private const int GROUP_INDEX = 2;
		private const int COMPUTER_INDEX = 3;
		private const int POLICY_INDEX = 4;
		private const int USER_INDEX = 5;
		private const int CLASSTABLE_INDEX = 6;
		private const int CLASSUSER_INDEX = 7;

		/// <summary>
		/// Its Path is the export folder read by btnOK_Click and CheckExistFile. It is reset to the
		/// drive root whenever drvCSV changes.
		/// </summary>
		public Microsoft.VisualBasic.Compatibility.VB6.DirListBox dirCSV;
		public Microsoft.VisualBasic.Compatibility.VB6.DriveListBox drvCSV;

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.Label labelExport;
		private System.Windows.Forms.GroupBox groupExport;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FrmExport()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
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
		/// このメソッドの中身をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmExport));
			this.dirCSV = new Microsoft.VisualBasic.Compatibility.VB6.DirListBox();
			this.drvCSV = new Microsoft.VisualBasic.Compatibility.VB6.DriveListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.labelExport = new System.Windows.Forms.Label();
			this.groupExport = new System.Windows.Forms.GroupBox();
			this.groupExport.SuspendLayout();
			this.SuspendLayout();
			// 
			// dirCSV
			// 
			this.dirCSV.BackColor = System.Drawing.SystemColors.Window;
			this.dirCSV.Cursor = System.Windows.Forms.Cursors.Default;
			this.dirCSV.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this.dirCSV.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dirCSV.IntegralHeight = false;
			this.dirCSV.Location = new System.Drawing.Point(16, 64);
			this.dirCSV.Name = "dirCSV";
			this.dirCSV.Size = new System.Drawing.Size(328, 148);
			this.dirCSV.TabIndex = 10;
			// 
			// drvCSV
			// 
			this.drvCSV.BackColor = System.Drawing.SystemColors.Window;
			this.drvCSV.Cursor = System.Windows.Forms.Cursors.Default;
			this.drvCSV.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this.drvCSV.ForeColor = System.Drawing.SystemColors.WindowText;
			this.drvCSV.Location = new System.Drawing.Point(16, 40);
			this.drvCSV.Name = "drvCSV";
			this.drvCSV.Size = new System.Drawing.Size(328, 20);
			this.drvCSV.TabIndex = 9;
            this.drvCSV.SelectedValueChanged += new System.EventHandler(this.drvCSV_SelectedIndexChanged);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(189, 243);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(281, 243);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelExport
			// 
			this.labelExport.AutoSize = true;
			this.labelExport.Location = new System.Drawing.Point(16, 16);
			this.labelExport.Name = "labelExport";
			this.labelExport.Size = new System.Drawing.Size(182, 15);
			this.labelExport.TabIndex = 13;
			this.labelExport.Text = "Directory of CSV / Set on Module";
			this.labelExport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupExport
			// 
			this.groupExport.Controls.Add(this.drvCSV);
			this.groupExport.Controls.Add(this.dirCSV);
			this.groupExport.Controls.Add(this.labelExport);
			this.groupExport.Location = new System.Drawing.Point(9, 9);
			this.groupExport.Name = "groupExport";
			this.groupExport.Size = new System.Drawing.Size(360, 225);
			this.groupExport.TabIndex = 14;
			this.groupExport.TabStop = false;
			this.groupExport.Text = "CSVパス設定";
			// 
			// FrmExport
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(378, 275);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupExport);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmExport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "組織エクスポートツール";
			this.groupExport.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new FrmExport());
		}

		/// <summary>
		/// Wired to the drive list's SelectedValueChanged event despite the handler's name.
		/// </summary>
		private void drvCSV_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try 
			{
				// Any exception from changing the path, such as a drive that cannot be read, is
				// shown as a message, and the directory list keeps its previous path.
				dirCSV.Path = drvCSV.Drive;						
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}			
			Cursor.Current = Cursors.Default;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// CSV出力実装
			string sErrMsg = "";
			DataSet dsCSV;
			string sCsvPath = null;
	
			string sTitle = Common.GetResourceString("MES_COMM_TITLE");
			
			// 指定したパスにファイルがあるか
			if (CheckExistFile(dirCSV.Path) == true)
			{
				// One prompt covers all eight files. Choosing OK lets File.Create in SaveToCSV
				// overwrite whichever ones exist.
				sErrMsg = Common.GetResourceString("MES_FRMEXPORT_OVERWT");
				DialogResult res = MessageBox.Show(this, sErrMsg, sTitle,
					MessageBoxButtons.OKCancel,MessageBoxIcon.Warning);
				if (res == DialogResult.Cancel)
				{
					return;
				}
			}

			// DB接続
			int retval = ConnectDB();
			// ConnectDB has already shown the error. Returning here happens before the try block,
			// so no close is attempted.
			if (retval == -1)
			{
				return;
			}

			try 
			{				
				//
				// 部署Master
				//
				Cursor.Current = Cursors.WaitCursor;				
				// Rows with class code '98' get '0' for company and department and '9999999999' as
				// parent code; ConvertCodeField leaves that ten-character value unshortened. For
				// class code '99', the company code stands in for the department code, and a
				// parent of class '99' is likewise replaced by its company code.
				string strSQL = @"SELECT '0' AS DEP_UID, '' AS Flag, "
					+ "CASE WHEN d .dep_class_code = '98' THEN '0' ELSE c.CO_CODE END AS CO_CODE, "
					+ "CASE WHEN d .dep_class_code = '98' THEN '0' "
					+ "WHEN d .dep_class_code = '99' THEN c.co_code ELSE d .DEP_CODE END AS DEP_CODE,  "
					+ "CASE WHEN d .dep_class_code = '98' THEN '9999999999' "
					+ "WHEN dp.dep_class_code = '99' THEN cp.co_code ELSE dp.dep_code END AS P_DEP_CODE,  "
					+ "d .DEP_NAME, isnull(d .DEP_ALIAS, d .DEP_NAME) AS DEP_ALIAS,  "
					+ "d .DEP_CLASS_CODE, d .SHOW_ORDER, s.POLICYSET_NAME, p.PRIORITY_NAME "
					+ "FROM US_DEPARTMENT_M d LEFT JOIN bf_department_m b ON d .dep_uid = b.dep_uid "
					+ "LEFT JOIN us_company_m c ON d .co_uid = c.co_uid "
					+ "LEFT OUTER JOIN BF_PLICYSET_M s ON b.POLICYSET_ID = s.POLICYSET_ID "
					+ "LEFT OUTER JOIN BF_PRIORITY_M p ON p.PRIORITY_ID = b.PRIORITY_ID "
					+ "LEFT JOIN us_department_m dp ON dp.dep_uid = d .p_dep_uid "
					+ "LEFT JOIN us_company_m cp ON cp.co_uid = dp.co_Uid "
					+ "WHERE d .DEP_CODE <> 'UNKNOWN' "
					+ "ORDER BY d .CO_CODE, P_DEP_CODE, d .SHOW_ORDER";
				// SaveToCSV reads only Tables[0] of each filled DataSet.
				dsCSV = CAccessDB.Fill(strSQL);
				
				sCsvPath = dirCSV.Path + JP_DEPARTMENT_FNAME;
				// SaveToCSV has already shown the error. Returning skips the remaining files,
				// while the finally block still closes the connection, and files written earlier
				// stay on disk.
				if(!SaveToCSV(sCsvPath, dsCSV, DEPARTMENT_INDEX))
				{
					return;
				}

				//
				// 個人Master
				//
				strSQL = "SELECT distinct '0' as MBR_UID, '' AS Flag, c.CO_CODE AS REVERT_CO_UID,m.MBR_CODE, m.MBR_NAME "
					+ "FROM US_ATTACHED_M a INNER JOIN US_MEMBER_M m ON a.MBR_UID = m.MBR_UID "
					+ "LEFT JOIN US_COMPANY_M c ON a.CO_UID = c.CO_UID";
				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_PERSONAL_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, PERSONAL_INDEX))
				{
					return;
				}

				//
				// 所属Master
				//	
				strSQL = @"SELECT '0' AS DEP_UID, '' AS Flag, c.CO_CODE, "
					+"CASE WHEN d .dep_class_code = '99' THEN c.co_code ELSE d .DEP_CODE END AS DEP_CODE, "
					+"m.MBR_CODE FROM US_ATTACHED_M a LEFT OUTER JOIN US_DEPARTMENT_M d ON a.DEP_UID = d .DEP_UID "
					+"LEFT OUTER JOIN US_COMPANY_M c ON d .CO_UID = c.CO_UID "
					+"LEFT OUTER JOIN US_MEMBER_M m ON a.MBR_UID = m.MBR_UID "
					+"ORDER BY m.MBR_CODE, d .DEP_CODE";
				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_GROUP_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, GROUP_INDEX))
				{
					return;
				}
					
				//
				// コンピュータ				
				//
				strSQL = "SELECT '0' AS COMPUTER_ID, "
					+ "'' AS Flag, o.CO_CODE,  "
					+ "CASE WHEN d .dep_class_code = '99' THEN o.co_code ELSE d .DEP_CODE END AS DEP_CODE, "
					+ "m.COMPUTER_NAME, m.IPADRESS, c.CLASS_NAME,  "
					+ "s.POLICYSET_NAME, p.PRIORITY_NAME "
					+ "FROM BF_COMPUTER_M m "
					+ "LEFT OUTER JOIN BF_CLASS_M c ON m.CLASS_ID = c.CLASS_ID "
					+ "LEFT OUTER JOIN BF_PLICYSET_M s ON m.POLICYSET_ID = s.POLICYSET_ID "
					+ "LEFT OUTER JOIN BF_PRIORITY_M p ON m.PRIORITY_ID = p.PRIORITY_ID "
					+ "LEFT OUTER JOIN US_DEPARTMENT_M d ON m.DEP_UID = d .DEP_UID "
					+ "LEFT OUTER JOIN US_COMPANY_M o ON d .CO_UID = o.CO_UID "
					+ "WHERE (m.COMPUTER_ID NOT IN "
					+ "(SELECT DISTINCT COMPUTER_ID FROM BF_SUBMANAGER_M)) "
					+ "AND d .dep_code <> 'UNKNOWN'";
				dsCSV = CAccessDB.Fill(strSQL);
				// Renaming the table is what triggers the COMPUTER_NAME split in SaveToCSV.
				// Without it, the name would be written as one field and the rows would no longer
				// match the ten-column header.
				dsCSV.Tables[0].TableName = "BF_COMPUTER_M";

				sCsvPath = dirCSV.Path + JP_COMPUTER_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, COMPUTER_INDEX))
				{
					return;
				}

				//
				// ポリシーセット
				//
				strSQL = "SELECT '0' as POLICYSET_ID, '' AS Flag, s.POLICYSET_NAME, p.PRODUCT_ID, "
					+ "p.FILE_NAME FROM BF_PLICYSET_M s LEFT OUTER JOIN BF_PLICY_M p "
					+ "ON s.POLICYSET_ID = p.POLICYSET_ID "
					+ "ORDER BY s.POLICYSET_NAME, p.PRODUCT_ID";
				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_POLICY_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, POLICY_INDEX))
				{
					return;
				}
				
				//
				// ユーザー登録
				//
				strSQL = @"SELECT '0' AS DEP_UID, '' AS Flag, c.CO_CODE,  "
					+ "CASE WHEN d .dep_class_code = '99' THEN c.co_code ELSE d .DEP_CODE END AS DEP_CODE, "
					+ "m.MBR_CODE, u.LOGIN_ACCOUNT, u.COMPUTER_NAME,  "
					+ "s.POLICYSET_NAME, p.PRIORITY_NAME "
					+ "FROM BF_USER_M u "
					+ "LEFT OUTER JOIN US_DEPARTMENT_M d ON u.DEP_UID = d .DEP_UID "
					+ "LEFT OUTER JOIN US_MEMBER_M m ON u.MBR_UID = m.MBR_UID "
					+ "LEFT OUTER JOIN BF_PLICYSET_M s ON u.POLICYSET_ID = s.POLICYSET_ID "
					+ "LEFT OUTER JOIN BF_PRIORITY_M p ON u.PRIORITY_ID = p.PRIORITY_ID "
					+ "LEFT OUTER JOIN US_COMPANY_M c ON c.CO_UID = d .CO_UID";
				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_USER_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, USER_INDEX))
				{
					return;
				}
				
				//
				// クラステーブル
				//
				strSQL = @"SELECT '0' AS CLASS_ID, '' AS Flag, co.CO_CODE,  "
					+"CASE WHEN d .dep_class_code = '99' THEN co.co_code ELSE d .DEP_CODE END AS DEP_CODE, "
					+"c.CLASS_NAME, s.POLICYSET_NAME, p.PRIORITY_NAME "
					+"FROM BF_CLASS_M c LEFT OUTER JOIN US_DEPARTMENT_M d ON c.DEP_UID = d .DEP_UID "
					+"LEFT OUTER JOIN BF_PLICYSET_M s ON c.POLICYSET_ID = s.POLICYSET_ID "
					+"LEFT OUTER JOIN BF_PRIORITY_M p ON c.PRIORITY_ID = p.PRIORITY_ID "
					+"LEFT OUTER JOIN US_COMPANY_M co ON d .CO_UID = co.CO_UID";
				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_CLASSTABLE_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, CLASSTABLE_INDEX))
				{
					return;
				}
				
				//
				// クラスユーザ管理
				//
				strSQL = @"SELECT '0' AS CLASS_ID, '' AS Flag, co.CO_CODE,  "
					+ "CASE WHEN d .dep_class_code = '99' THEN co.co_code ELSE d .DEP_CODE END AS DEP_CODE, "
					+ "c.CLASS_NAME, m.MBR_CODE FROM BF_CLASS_USER_M cu "
					+ "LEFT OUTER JOIN BF_CLASS_M c ON cu.CLASS_ID = c.CLASS_ID "
					+ "LEFT OUTER JOIN US_DEPARTMENT_M d ON c.DEP_UID = d .DEP_UID "
					+ "LEFT OUTER JOIN US_MEMBER_M m ON cu.MBR_UID = m.MBR_UID "
					+ "LEFT OUTER JOIN US_COMPANY_M co ON d .CO_UID = co.CO_UID";

				dsCSV = CAccessDB.Fill(strSQL);

				sCsvPath = dirCSV.Path + JP_CLASSUSER_FNAME;
				if(!SaveToCSV(sCsvPath, dsCSV, CLASSUSER_INDEX))
				{
					return;
				}
				
				// The form closes only after all eight files are written. On any failure it stays
				// open.
				Cursor.Current = Cursors.Arrow;									
				sErrMsg = Common.GetResourceString("MES_FRMEXPORT_OVER");				
				MessageBox.Show(this.Owner, sErrMsg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			
				this.Close();

 			}
			catch (Exception ex)
			{
				// Query and other unexpected errors reach here. The resource prefix is followed
				// directly by the exception text.
				sErrMsg = Common.GetResourceString("MES_COMM_DBERR") + ex.Message;
				Common.ShowErrorMsg(this.Owner, sErrMsg);
				return;
			}
			finally
			{
				CAccessDB.Close();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Returns true as soon as any one of the eight export files exists in sDirPath, and false
		/// only when none do.
		/// </summary>
		private bool CheckExistFile(string sDirPath)
		{
			string sPath = sDirPath + JP_DEPARTMENT_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}				
			
			sPath = sDirPath + JP_PERSONAL_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}
			
			sPath = sDirPath + JP_GROUP_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}
						
			sPath = sDirPath + JP_COMPUTER_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}
						
			sPath = sDirPath + JP_POLICY_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}						
			
			sPath = sDirPath + JP_USER_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}						
			
			sPath = sDirPath + JP_CLASSTABLE_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}			

			sPath = sDirPath + JP_CLASSUSER_FNAME;
			if (File.Exists(sPath) == true)
			{
				return true;
			}						
			return false;
		}

		/// <summary>
		/// Returns -1 after showing an error if settings are missing or the connection fails, and 0
		/// on success. The caller checks only for -1.
		/// </summary>
		private int ConnectDB()
		{
			// DSN情報を取得
			string sDSNName = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DSNName", "");
			string sUserID = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DBUserID", "");
			string sUidPwd = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\", "DBPWD", "");

			// The password may be empty, but the DSN name and user ID may not. Each registry value
			// defaults to an empty string.
			if (sDSNName.Length == 0 || sUserID.Length == 0) 
			{
				Common.ShowErrorMsg(this.Owner, Common.GetResourceString("MES_COMM_DBINFONULL"));
				return -1;
			}

			// 
			// DB接続
			// 
			try
			{
				CAccessDB.ConnectDS(sDSNName, sUserID, sUidPwd);
			}
			catch
			{
				Common.ShowErrorMsg(this.Owner, Common.GetResourceString("MES_COMM_DBCONNECTFAIL"));
				return -1;
			}			
			return 0;
		}        

		/// <summary>
		/// Writes one table as CSV and returns false after showing an error on any exception.
		/// Column order comes from the query, and it must match the header from GetFileTitle.
		/// </summary>
		private bool SaveToCSV(string sFilePath, System.Data.DataSet dsCsvSave, int nFileIndex)
		{			
			try
			{
				// File.Create truncates an existing file, which is why btnOK_Click asks before
				// overwriting.
				FileStream myFile = File.Create(sFilePath);				
				// Encoding.Default writes in the system's ANSI code page rather than UTF-8.
				StreamWriter srFile = new StreamWriter(myFile, System.Text.Encoding.Default);
				int nRow = dsCsvSave.Tables[0].Rows.Count;
			
				string sTitle = GetFileTitle(nFileIndex);
				// The header is written even when the table has no rows, so an empty result still
				// produces a header-only file.
				srFile.WriteLine(sTitle);
				
				for(int i = 0; i < nRow; i ++)
				{
					DataRow rowSrc = dsCsvSave.Tables[0].Rows[i];
					string strOut = "";					

					for(int j = 0; j < dsCsvSave.Tables[0].Columns.Count; j ++)
					{
						DataColumn dc = dsCsvSave.Tables[0].Columns[j];
						string strTmp = rowSrc[j].ToString();
						bool bSpecialCase = false;
						
						// コンピュータ名のみドメインで１項目であるので
						// 特別処理
						if (dsCsvSave.Tables[0].TableName.Equals("BF_COMPUTER_M")
							&& dc.ColumnName.Equals(COMPUTER_NAME) == true
							)
						{
							bSpecialCase = true;
						}
						
						if (bSpecialCase == false)
						{
							// Each field is shortened if it is a code column, then quoted if
							// needed, and always followed by a comma. For example, CO_CODE
							// "0001234567" becomes "001234567,".
							strOut += QuoteCsvField(ConvertCodeField(dc.ColumnName, strTmp)) + ",";			
						}
						else
						{							
							// コンピュータ名
							int backChar = strTmp.IndexOf('\\');
							if (backChar == -1)
							{
								// 不正なドメインフォーマットなので
								// コンピュータ名をフィールドにセットし
								// ドメイン名はセットしない
								strOut = strOut + "," + strTmp + ",";								
							}
							else
							{
								// ドメイン名とコンピュータ名をCSVに書き出す 
								string dm = strTmp.Substring(0, backChar);						
								string cn = strTmp.Substring(backChar + 1, strTmp.Length - backChar - 1);						
								strOut = strOut + dm + ",";																								
								strOut = strOut + cn + ",";																					
							}															
						
						}						
					}
					
					// Drops the trailing comma left by the last field.
					strOut = strOut.Remove(strOut.Length - 1, 1);					
					srFile.WriteLine(strOut);
				}

				srFile.Flush();
				srFile.Close();
				myFile.Close();				
			}
			catch (Exception e)
			{
				Common.ShowErrorMsg(this.Owner, Common.GetResourceString("MES_COMM_CSVWRITEERR") + "\n" + e.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the header line for an index constant, or an empty string for any other value.
		/// The computer header has ten names against nine query columns because COMPUTER_NAME
		/// becomes two fields.
		/// </summary>
		private string GetFileTitle(int nFileIndex)
		{
			//
			// ヘッダ行作成
			//
			string sTitle = "";

			switch(nFileIndex)
			{
				case DEPARTMENT_INDEX:
					sTitle = "部署Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,所属部署Code,"
						+ "部署名,部署別名,部署区分Code,表示順,ﾎﾟﾘｼｰｾｯﾄ名称,優先度";
					break;				
				
				case PERSONAL_INDEX: 
					sTitle = "個人Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,個人Code,氏名";
					break;				

				case GROUP_INDEX: 
					sTitle = "所属Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,所属部署Code,個人Code";
					break;								
				
				case COMPUTER_INDEX:
					sTitle = "コンピュータ,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,"
						+ "Domain名,コンピュータ名,IPアドレス,クラス名称,ﾎﾟﾘｼｰｾｯﾄ名称,優先度";
					break;				
				
				case POLICY_INDEX: 
					sTitle = "ﾎﾟﾘｼｰｾｯﾄ,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,ﾎﾟﾘｼｰｾｯﾄ名称,製品ID,ファイル名称";
					break;								
				
				case USER_INDEX: 
					sTitle = "ユーザー登録,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,所属部署Code,"
						+ "個人Code,アカウント,コンピュータ,ﾎﾟﾘｼｰｾｯﾄ名称,優先度";
					break;			
				
				case CLASSTABLE_INDEX: 
					sTitle = "クラステーブル,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,"
						+ "クラス名称,ﾎﾟﾘｼｰｾｯﾄ名称,優先度";
					break;				
				
				case CLASSUSER_INDEX:
					sTitle = "クラスUID,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,クラス名称,個人CODE";
					break;				
			
			}
			
			return sTitle;
		}		

		/// <summary>
		/// Matches the column name case-insensitively. A value in one of the five code columns that
		/// is exactly ten characters long loses its first character, unless it is "9999999999". For
		/// example, "0000012345" becomes "000012345", while "12345" and "9999999999" are unchanged.
		/// </summary>
		private string ConvertCodeField(string strFieldname, string strFieldValue)
		{
			switch (strFieldname.ToUpper()) 
			{
				case "CO_CODE" :
				case "DEP_CODE" :
				case "P_DEP_CODE" :	
				case "MBR_CODE" :
				case "REVERT_CO_UID" :
					if (strFieldValue.Length  == 10)
					{							
						if (strFieldValue.Equals("9999999999") == false)
						{
							strFieldValue = strFieldValue.Remove(0, 1);			
						}
					}
					break;
			}
			return strFieldValue;
		}

		/// <summary>
		/// Wraps the value in quotes only if it contains a comma, CR or LF, doubling any embedded
		/// quotes. For example, a,b"c becomes "a,b""c", while a"b stays as it is because it has no
		/// comma or line break.
		/// </summary>
		private string QuoteCsvField(string strValue)
		{
			if (strValue.IndexOf(',') >= 0 || strValue.IndexOf('\r') >= 0 || strValue.IndexOf('\n') >= 0)
			{
				return "\"" + strValue.Replace("\"", "\"\"") + "\"";
			}
			return strValue;
		}
	}
}
