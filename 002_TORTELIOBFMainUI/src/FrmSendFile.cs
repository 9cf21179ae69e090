/*
 * Runs a dialog where the user lists files to distribute, gives each one a destination folder and
 * an execute flag, orders them, and starts a send. The DataTable dtSendFile backs the DataGrid,
 * and its cChoose column holds a "1"/"0" flag per row. SelectOneV, the Ctrl and Shift handling and
 * SelectRows keep these flags in step with the grid's highlighted rows, and ButtonEnable and
 * SetButtonStatus derive the button state from them. Sending runs CheckInput, reads the next
 * BF_SEND_SESSION number and passes it to IsValidate, which stages the files, writes bfset.xml,
 * packs a cab, records the session in one transaction and signals the engine window. A failed step
 * ends in DeleteFailDirectory, and with no computer IDs the send button only checks the input and
 * closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TORTELIO.BFMainUI.Comm;
using TORTELIO.BFMainUI.Comm.GridStyle;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TORTELIO.BFMainUI
{
    /// <summary>
    /// FrmSendFile の概要の説明です。
    /// </summary>
    public class FrmSendFile : System.Windows.Forms.Form
    {
        #region 定数
        /// <summary>
        /// Length limits for the file path and the destination folder. FillSendFile applies them to
        /// the grid text boxes and to the cSaveFolder column. The folder limit is also checked by
        /// byte length whenever the current cell changes.
        /// </summary>
        private const int MAX_SENDFILE_LENGTH = 256;
        private const int MAX_FOLDER_LENGTH = 256;
        private const int DEFAULT_COLWIDTH = 100;
        /// <summary>
        /// These are indexes into both the grid and dtSendFile. FillSendFile adds the table columns
        /// in this same order. COL_CHOISE is the cChoose flag column, which gets no grid column
        /// style.
        /// </summary>
        private const int COL_SENDFILE = 0;
        private const int COL_SENTFOLDER = 1;
        private const int COL_EXECUTE = 2;
        private const int COL_CHOISE = 3;
        /// <summary>
        /// Values stored in cChoose: SEL_BE marks a chosen row and SEL_NOT an unchosen one. Every
        /// check uses string equality against these two values.
        /// </summary>
        private const string SEL_BE = "1";
        private const string SEL_NOT = "0";
        /// <summary>
        /// Name of the settings file that WriteXml writes into the Settings subfolder of the
        /// staging folder, so it is packed into the cab.
        /// </summary>
        private const string XML_FILENAME = "bfset.xml"; //評価用
        /// <summary>
        /// Key passed to Common.GetGridColWidth and Common.SetGridColWidth so the column widths
        /// carry over between openings of the dialog.
        /// </summary>
        private const string REGKEY_COLINFO = @"SendFile\Column";
        /// <summary>
        /// Window class that bInfoMainService looks up with FindWindow. It then sends
        /// WM_BFCMD_HAISIN to that window with both parameters zero.
        /// </summary>
        private const string	WINDOWNAME_FOR_MAINSRV	= "BFENGINECLASS";
        private const int WM_BFCMD_HAISIN = 1024 + 2001;
        #endregion
        #region "コントロール変数"
        private System.Windows.Forms.Label lblExecute;
        private System.Windows.Forms.Label lblSendFile;
        private System.Windows.Forms.DataGrid grdSendFile;
        private System.Windows.Forms.Button btnEnv1;
        private System.Windows.Forms.Button btnEnv2;
        private System.Windows.Forms.Button btnEnv3;
        private System.Windows.Forms.Button btnEnv4;
        private System.Windows.Forms.Button btnEnv5;
        private System.Windows.Forms.Button btnFolderBrowser;
        private System.Windows.Forms.DataGridTextBoxColumn textChoose = new DataGridTextBoxColumn();
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDelFile;
        private System.Windows.Forms.Button btnAddFile;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnClose;
        private SortStyle sortStyle;
        /// <summary>
        /// Holds the last hit-test result. Both grdSendFile_MouseDown and DrawRect write it, so it
        /// reflects whichever of them ran last.
        /// </summary>
        private DataGrid.HitTestInfo hit;
        private TextColumnStyle colSendFile;
        private TextColumnStyle colSaveFolder;
        private System.Windows.Forms.DataGridBoolColumn colExecute;
        private DataGridTableStyle tableStyleSendFile;
        /// <summary>
        /// Backing table for the grid, with one row per file: path, destination folder, execute
        /// flag and the cChoose selection flag.
        /// </summary>
        private DataTable dtSendFile = new DataTable(); 
        private DataRow drSendFile; 
        private DataView dv;
        /// <summary>
        /// grdSendFile_CurrentCellChanged sets this, and grdSendFile_Click or a Tab key-up clears
        /// it. While it is false, a press landed on a cell that was already current, so MouseDown
        /// and Click handle the selection and the checkbox toggle themselves.
        /// </summary>
        private bool bChanged = false;
        /// <summary>
        /// True when the last mouse press hit a data row. grdSendFile_DoubleClick only starts
        /// folder editing while it is set.
        /// </summary>
        private bool bValid;
        /// <summary>
        /// nStartRow is the anchor for Shift range selection; SelectOneV and Ctrl toggles move it.
        /// nLastRow records the current row on each cell change and is used for the folder length
        /// warning.
        /// </summary>
        private int nStartRow = 0;
        private int nLastRow = 0;
        /// <summary>
        /// Single-quoted, comma-separated computer IDs. The constructor builds the list and
        /// InsertDB splices it into the BF_SEND_STATUS insert.
        /// </summary>
        private string strMacIDs = "";
        /// <summary>
        /// False when the constructor received no computer IDs. In that case btnSend_Click checks
        /// the input and closes without creating a send.
        /// </summary>
        private bool bGetComputerID; 
        /// <summary>
        /// Raised for the whole of btnDelFile_Click. SetButtonStatus reads it and keeps the delete
        /// button disabled when a single row remains.
        /// </summary>
        private bool bDelete = false;
        /// <summary>
        /// Alt state from the last grid KeyDown. ProcessMnemonic lets button mnemonics fire only
        /// while this is true.
        /// </summary>
        private bool bAltKeyPress = false;
        private string[] strEvriable = {"%ProgramFiles%", "%SystemDrive%", "%SystemRoot%", "%TEMP%", "%BF_ROOT%"};
        /// <summary>
        /// Letter from the last plain A, R, D or C press in the grid, cased by Caps Lock and Shift.
        /// Any other KeyDown resets it to empty.
        /// </summary>
        private string m_strKeyDown = "";
        private System.Windows.Forms.ToolTip toolTipFile;
        private System.ComponentModel.IContainer components;
        #endregion
        
        #region "コンストラクタとデストラクタ"
        /// <summary>
        /// Takes the target computer IDs. A null or empty array leaves strMacIDs empty and turns
        /// sending off.
        /// </summary>
        public FrmSendFile(string[] ComputerID)
        {
            InitializeComponent();           

            bGetComputerID = true;
            
            if (ComputerID == null || ComputerID.Length == 0)
            {
                bGetComputerID = false;           
            }
            else			
            {
                // Each ID is wrapped in single quotes with embedded quotes doubled, and the IDs
                // are joined by a comma and a space. For {"PC1", "O'B"}, strMacIDs becomes 'PC1',
                // 'O''B'. A null entry becomes an empty quoted string.
                int cnt = ComputerID.Length;
                for (int i = 0; i < cnt; i++)
                {
                    strMacIDs += string.Format("'{0}'", (ComputerID[i] ?? "").Replace("'", "''"));
                    if (i < cnt - 1)
                    {
                        strMacIDs += ", ";
                    }
                }
            }
            // SetGridStyle must run before FillSendFile. FillSendFile uses the text boxes of
            // colSendFile and colSaveFolder, which SetGridStyle creates, and counts the column
            // styles that SetGridStyle registers.
            this.SetGridStyle();
            this.FillSendFile();
        }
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
        #region "Windows フォーム デザイナ生成コード"
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmSendFile));
            this.btnEnv1 = new System.Windows.Forms.Button();
            this.btnEnv2 = new System.Windows.Forms.Button();
            this.btnEnv3 = new System.Windows.Forms.Button();
            this.btnEnv4 = new System.Windows.Forms.Button();
            this.btnEnv5 = new System.Windows.Forms.Button();
            this.btnFolderBrowser = new System.Windows.Forms.Button();
            this.lblSendFile = new System.Windows.Forms.Label();
            this.grdSendFile = new System.Windows.Forms.DataGrid();
            this.tableStyleSendFile = new System.Windows.Forms.DataGridTableStyle();
            this.colExecute = new System.Windows.Forms.DataGridBoolColumn();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnDelFile = new System.Windows.Forms.Button();
            this.btnAddFile = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblExecute = new System.Windows.Forms.Label();
            this.toolTipFile = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdSendFile)).BeginInit();
            this.SuspendLayout();
            // 
            // btnEnv1
            // 
            this.btnEnv1.Location = new System.Drawing.Point(9, 9);
            this.btnEnv1.Name = "btnEnv1";
            this.btnEnv1.Size = new System.Drawing.Size(32, 32);
            this.btnEnv1.TabIndex = 0;
            this.toolTipFile.SetToolTip(this.btnEnv1, "環境変数%ProgramFiles%");
            this.btnEnv1.Click += new System.EventHandler(this.btnEnv1_Click);
            // 
            // btnEnv2
            // 
            this.btnEnv2.Location = new System.Drawing.Point(47, 9);
            this.btnEnv2.Name = "btnEnv2";
            this.btnEnv2.Size = new System.Drawing.Size(32, 32);
            this.btnEnv2.TabIndex = 1;
            this.toolTipFile.SetToolTip(this.btnEnv2, "環境変数%SystemDrive%");
            this.btnEnv2.Click += new System.EventHandler(this.btnEnv2_Click);
            // 
            // btnEnv3
            // 
            this.btnEnv3.Location = new System.Drawing.Point(85, 9);
            this.btnEnv3.Name = "btnEnv3";
            this.btnEnv3.Size = new System.Drawing.Size(32, 32);
            this.btnEnv3.TabIndex = 2;
            this.toolTipFile.SetToolTip(this.btnEnv3, "環境変数%SystemRoot%");
            this.btnEnv3.Click += new System.EventHandler(this.btnEnv3_Click);
            // 
            // btnEnv4
            // 
            this.btnEnv4.Location = new System.Drawing.Point(123, 9);
            this.btnEnv4.Name = "btnEnv4";
            this.btnEnv4.Size = new System.Drawing.Size(32, 32);
            this.btnEnv4.TabIndex = 3;
            this.toolTipFile.SetToolTip(this.btnEnv4, "環境変数%TEMP%");
            this.btnEnv4.Click += new System.EventHandler(this.btnEnv4_Click);
            // 
            // btnEnv5
            // 
            this.btnEnv5.Location = new System.Drawing.Point(161, 9);
            this.btnEnv5.Name = "btnEnv5";
            this.btnEnv5.Size = new System.Drawing.Size(32, 32);
            this.btnEnv5.TabIndex = 4;
            this.toolTipFile.SetToolTip(this.btnEnv5, "環境変数%BF_ROOT%");
            this.btnEnv5.Click += new System.EventHandler(this.btnEnv5_Click);
            // 
            // btnFolderBrowser
            // 
            this.btnFolderBrowser.Location = new System.Drawing.Point(199, 9);
            this.btnFolderBrowser.Name = "btnFolderBrowser";
            this.btnFolderBrowser.Size = new System.Drawing.Size(32, 32);
            this.btnFolderBrowser.TabIndex = 5;
            this.toolTipFile.SetToolTip(this.btnFolderBrowser, "配信先フォルダの選択");
            this.btnFolderBrowser.Click += new System.EventHandler(this.btnFolderBrowser_Click);
            // 
            // lblSendFile
            // 
            this.lblSendFile.AutoSize = true;
            this.lblSendFile.Location = new System.Drawing.Point(9, 50);
            this.lblSendFile.Name = "lblSendFile";
            this.lblSendFile.Size = new System.Drawing.Size(109, 15);
            this.lblSendFile.TabIndex = 6;
            this.lblSendFile.Text = " 配信ファイル一覧(&L):";
            // 
            // grdSendFile
            // 
            this.grdSendFile.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdSendFile.CaptionVisible = false;
            this.grdSendFile.DataMember = "";
            this.grdSendFile.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.grdSendFile.Location = new System.Drawing.Point(9, 68);
            this.grdSendFile.Name = "grdSendFile";
            this.grdSendFile.Size = new System.Drawing.Size(472, 202);
            this.grdSendFile.TabIndex = 7;
            this.grdSendFile.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									 this.tableStyleSendFile});
            this.grdSendFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdSendFile_KeyDown);
            this.grdSendFile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdSendFile_MouseDown);
            this.grdSendFile.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdSendFile_KeyUp);
            this.grdSendFile.Click += new System.EventHandler(this.grdSendFile_Click);
            this.grdSendFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdSendFile_KeyPress);
            this.grdSendFile.DoubleClick += new System.EventHandler(this.grdSendFile_DoubleClick);
            this.grdSendFile.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdSendFile_MouseUp);
            this.grdSendFile.CurrentCellChanged += new System.EventHandler(this.grdSendFile_CurrentCellChanged);
            this.grdSendFile.Leave += new System.EventHandler(this.grdSendFile_Leave);
            this.grdSendFile.Paint += new System.Windows.Forms.PaintEventHandler(this.grdSendFile_Paint);
            this.grdSendFile.Enter += new System.EventHandler(this.grdSendFile_Enter);
            // 
            // tableStyleSendFile
            // 
            this.tableStyleSendFile.DataGrid = this.grdSendFile;
            this.tableStyleSendFile.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.tableStyleSendFile.MappingName = "";
            // 
            // colExecute
            // 
            this.colExecute.FalseValue = false;
            this.colExecute.MappingName = "";
            this.colExecute.NullValue = ((object)(resources.GetObject("colExecute.NullValue")));
            this.colExecute.TrueValue = true;
            this.colExecute.Width = -1;
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(495, 68);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(32, 32);
            this.btnUp.TabIndex = 8;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(495, 121);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(32, 32);
            this.btnDown.TabIndex = 9;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnDelFile
            // 
            this.btnDelFile.Location = new System.Drawing.Point(541, 97);
            this.btnDelFile.Name = "btnDelFile";
            this.btnDelFile.Size = new System.Drawing.Size(108, 23);
            this.btnDelFile.TabIndex = 11;
            this.btnDelFile.Text = "ファイル削除(&R)";
            this.btnDelFile.Click += new System.EventHandler(this.btnDelFile_Click);
            // 
            // btnAddFile
            // 
            this.btnAddFile.Location = new System.Drawing.Point(541, 68);
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Size = new System.Drawing.Size(108, 23);
            this.btnAddFile.TabIndex = 10;
            this.btnAddFile.Text = "ファイル追加(&A)...";
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(541, 126);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(108, 23);
            this.btnSend.TabIndex = 13;
            this.btnSend.Text = "配信(&D)";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(541, 247);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(108, 23);
            this.btnClose.TabIndex = 14;
            this.btnClose.Text = "閉じる(&C)";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblExecute
            // 
            this.lblExecute.AutoSize = true;
            this.lblExecute.Location = new System.Drawing.Point(483, 103);
            this.lblExecute.Name = "lblExecute";
            this.lblExecute.Size = new System.Drawing.Size(54, 15);
            this.lblExecute.TabIndex = 15;
            this.lblExecute.Tag = "";
            this.lblExecute.Text = "実行順序";
            this.lblExecute.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FrmSendFile
            // 
            this.AcceptButton = this.btnAddFile;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(658, 279);
            this.Controls.Add(this.lblExecute);
            this.Controls.Add(this.lblSendFile);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnAddFile);
            this.Controls.Add(this.btnDelFile);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.grdSendFile);
            this.Controls.Add(this.btnFolderBrowser);
            this.Controls.Add(this.btnEnv5);
            this.Controls.Add(this.btnEnv4);
            this.Controls.Add(this.btnEnv3);
            this.Controls.Add(this.btnEnv2);
            this.Controls.Add(this.btnEnv1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSendFile";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ファイル配信";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSendFile_Closing);
            this.Load += new System.EventHandler(this.FrmSendFile_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdSendFile)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
        #region "基本メソッド"
        /// <summary>
        /// Adds the four table columns, binds the table to the grid, restores the saved column
        /// widths and sets the button state for the empty list.
        /// </summary>
        private void FillSendFile()
        {
            //dtSendFile
            this.dtSendFile.Columns.Add(new DataColumn("cSendFile", typeof(string)));
            this.dtSendFile.Columns.Add(new DataColumn("cSaveFolder", typeof(string)));
            this.dtSendFile.Columns.Add(new DataColumn("cExecute", typeof(bool)));
            this.dtSendFile.Columns.Add(new DataColumn("cChoose", typeof(string)));
            
            // Only the folder column gets a table-level length limit. The file path is limited
            // only in its grid text box.
            this.dtSendFile.Columns[1].MaxLength = MAX_FOLDER_LENGTH;
            this.colSendFile.TextBox.MaxLength = MAX_SENDFILE_LENGTH;
            this.colSaveFolder.TextBox.MaxLength = MAX_FOLDER_LENGTH;
            
            // With AllowNew false the grid shows no blank append row, so rows are added only by
            // btnAddFile_Click.
            dv = dtSendFile.DefaultView;
            dv.AllowNew = false;

            this.grdSendFile.DataSource = this.dtSendFile;
            
            try
            {                
                // SetGridStyle registers three column styles (file, folder, execute), so three
                // widths are read. cChoose has no style.
                int nColCount = grdSendFile.TableStyles[0].GridColumnStyles.Count; 
                int[] arrWidth = new int[nColCount];

                if (Common.GetGridColWidth(grdSendFile, ref arrWidth, REGKEY_COLINFO))
                {
                    for (int i = 0; i < nColCount; i++)
                    {
                        int nWidth = arrWidth[i];
                        // A saved width of zero or less falls back to DEFAULT_COLWIDTH, so a
                        // stored 0 becomes 100 pixels instead of a zero-width column.
                        if (nWidth <= 0)
                        {
                            nWidth = DEFAULT_COLWIDTH;
                        }
                        grdSendFile.TableStyles[0].GridColumnStyles[i].Width = nWidth;                        
                    }
                }
                else
                {
                    // When no widths could be read, every column gets 100 pixels, which replaces
                    // the 240, 150 and 75 set in SetGridStyle.
                    for (int i = 0; i < nColCount; i++)
                    {
                        grdSendFile.TableStyles[0].GridColumnStyles[i].Width = DEFAULT_COLWIDTH;
                    }
                }
                this.SetButtonStatus();
            }
            catch (Exception e)
            {
                // Errors are only shown. The table is already bound by this point, so the dialog
                // still opens.
                this.ShowErrMsg(e.Message);
            }
        }
        /// <summary>
        /// グリッドスタイルのセッティング
        /// </summary> 
        private void SetGridStyle()
        {
            // Creates the two text column styles and registers them, together with the bool
            // execute column, in the order file, folder, execute. This order must match
            // COL_SENDFILE, COL_SENTFOLDER and COL_EXECUTE.
            colSendFile = new Comm.GridStyle.TextColumnStyle();
            colSaveFolder = new Comm.GridStyle.TextColumnStyle();
            tableStyleSendFile.AllowSorting = false;
            tableStyleSendFile.DataGrid = this.grdSendFile;
            tableStyleSendFile.GridColumnStyles.AddRange(new DataGridColumnStyle[] {this.colSendFile,
				this.colSaveFolder,
				this.colExecute});
            tableStyleSendFile.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            tableStyleSendFile.MappingName = "";
            tableStyleSendFile.RowHeadersVisible = false;
            tableStyleSendFile.RowHeaderWidth = 0;
            this.colSendFile.Format = "";
            this.colSendFile.FormatInfo = null;
            this.colSendFile.HeaderText = Comm.Common.GetResourceString("IDS_FRMSENDFILE_SENDFILE");
            this.colSendFile.MappingName = "cSendFile";
            // Both text columns start read-only. DoEdit turns CanEdit on for one cell, and
            // grdSendFile_CurrentCellChanged turns it off again on the next cell change.
            this.colSendFile.CanEdit = false;
            this.colSendFile.Width = 240;
            this.colSaveFolder.Format = "";
            this.colSaveFolder.FormatInfo = null;
            this.colSaveFolder.HeaderText = Comm.Common.GetResourceString("IDS_FRMSENDFILE_FOLDER");
            this.colSaveFolder.MappingName = "cSaveFolder";
            this.colSaveFolder.CanEdit = false;
            this.colSaveFolder.Width = 150;
            this.colExecute.MappingName = "cExecute";
            this.colExecute.HeaderText = Comm.Common.GetResourceString("IDS_FRMSENDFILE_EXECUTE");
            // With AllowNull false, clicking the execute checkbox switches only between true and
            // false and never through a null state.
            this.colExecute.AllowNull = false;
            this.colExecute.Width = 75;
            this.textChoose.Format = "";
            this.textChoose.FormatInfo = null;
            this.textChoose.HeaderText = "Row Choose";
            this.textChoose.MappingName = "cChoose";
            this.textChoose.Width = 70; 
        }
        /// <summary>
        /// Chooses one of six button layouts from the row count and from the highlighted or current
        /// row. The checks run in order, so a one-row list is handled before the first and last row
        /// tests. With one row, Up and Down are off and delete follows bDelete. Example with four
        /// rows: row 0 highlighted enables Down only; row 3 highlighted enables Up only; current
        /// row 2 with neither end highlighted enables both.
        /// </summary>
        private void SetButtonStatus()
        {
            int nRow = this.grdSendFile.CurrentRowIndex;
            if (dtSendFile.Rows.Count == 1)
            {
                this.btnEnv1.Enabled = true;
                this.btnEnv2.Enabled = true;
                this.btnEnv3.Enabled = true;
                this.btnEnv4.Enabled = true;
                this.btnEnv5.Enabled = true;
                this.btnFolderBrowser.Enabled = true;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
                if(this.bDelete)
                {
                    this.btnDelFile.Enabled = false;
                }
                else
                {
                    this.btnDelFile.Enabled = true;
                }
            }
            else if (dtSendFile.Rows.Count == 0)
            {
                this.btnEnv1.Enabled = false;
                this.btnEnv2.Enabled = false;
                this.btnEnv3.Enabled = false;
                this.btnEnv4.Enabled = false;
                this.btnEnv5.Enabled = false;
                this.btnSend.Enabled = false;
                this.btnFolderBrowser.Enabled = false;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
                this.btnDelFile.Enabled = false;
            }
            else if (grdSendFile.IsSelected(0))
            {
                this.btnEnv1.Enabled = true;
                this.btnEnv2.Enabled = true;
                this.btnEnv3.Enabled = true;
                this.btnEnv4.Enabled = true;
                this.btnEnv5.Enabled = true;
                this.btnFolderBrowser.Enabled = true;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = true;
                this.btnDelFile.Enabled = true;
            }
            else if (grdSendFile.IsSelected(dtSendFile.Rows.Count - 1))
            {
                this.btnEnv1.Enabled = true;
                this.btnEnv2.Enabled = true;
                this.btnEnv3.Enabled = true;
                this.btnEnv4.Enabled = true;
                this.btnEnv5.Enabled = true;
                this.btnFolderBrowser.Enabled = true;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = true;
                this.btnDown.Enabled = false;
                this.btnDelFile.Enabled = true;
            }
            else if (nRow != 0 && nRow != dtSendFile.Rows.Count - 1)
            {
                this.btnEnv1.Enabled = true;
                this.btnEnv2.Enabled = true;
                this.btnEnv3.Enabled = true;
                this.btnEnv4.Enabled = true;
                this.btnEnv5.Enabled = true;
                this.btnFolderBrowser.Enabled = true;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = true;
                this.btnDown.Enabled = true;
                this.btnDelFile.Enabled = true;
            }
            else
            {
                // Reached when the current row is the first or last row but is not highlighted.
                // The destination buttons and the move buttons are turned off, while send stays
                // on.
                this.btnEnv1.Enabled = false;
                this.btnEnv2.Enabled = false;
                this.btnEnv3.Enabled = false;
                this.btnEnv4.Enabled = false;
                this.btnEnv5.Enabled = false;
                this.btnFolderBrowser.Enabled = false;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
                this.btnDelFile.Enabled = false;
            }
        }
        /// <summary>
        /// Counts the cChoose flags and stops at the second one, so it returns true only when two
        /// or more rows are chosen. It does not look at the grid's own highlight.
        /// </summary>
        private bool IsMultiSelect()
        {
            int nCount = 0;
            for (int i = 0; i < dtSendFile.Rows.Count; i++)
            { 
                if (dtSendFile.DefaultView[i][3].ToString().Equals(SEL_BE))
                {
                    nCount += 1;
                    if (nCount > 1)
                    {                        
                        return true;  
                    }
                }
            }
            return false;
        }
        #endregion
        #region "ファイル追加・削除・配信メソッド"
        /// <summary>
        /// Adds one file picked in an open-file dialog as a new row with an empty folder, execute
        /// off and not chosen.
        /// </summary>
        private void btnAddFile_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog GetSendFile = new OpenFileDialog();          
            GetSendFile.Filter = "(*.*)|*.*";
            if(GetSendFile.ShowDialog().Equals(DialogResult.OK))
			{
                if (GetSendFile.FileNames.Length > 0)
                {
                    // パスは "\" 区切りで扱う(Mono のダイアログは "/" 区切りで返す)
                    String strGetSendFile = GetSendFile.FileName.Replace(Path.DirectorySeparatorChar, '\\');
                    // The row count is taken before the add, so count == 0 means this file becomes
                    // the first row.
                    int count = this.dtSendFile.Rows.Count;
                    drSendFile = dtSendFile.NewRow(); 
                    drSendFile[0] = strGetSendFile;
                    drSendFile[1] = "";
                    drSendFile[2] = false;
                    drSendFile[3] = SEL_NOT;
                    // Mono の DataGrid は空の一覧に最初の行が入ると現在セルが動かなくなるため、つなぎ直す
                    if (count == 0) this.grdSendFile.DataSource = null;
                    this.dtSendFile.Rows.Add(drSendFile);
                    if (count == 0) this.grdSendFile.DataSource = this.dtSendFile;

                    int count1 = dtSendFile.Rows.Count;
                    // A first row is chosen and highlighted directly here. For later rows, moving
                    // the current cell to the new last row raises grdSendFile_CurrentCellChanged,
                    // which chooses that row alone when no modifier key is held.
                    if (count1 == 1)
                    {
                        SelectOneV(count1 - 1);
                        SelectRows();
                    }
                    else
                    {
                        this.grdSendFile.CurrentCell = new DataGridCell(count1 - 1, COL_SENDFILE); 
                    }
                }
			}
            this.grdSendFile.Focus();
            // This runs whether or not a file was picked, so cancelling the dialog still refreshes
            // the buttons.
            SetButtonStatus();   
        }
        private void btnDelFile_Click(object sender, System.EventArgs e)
        {
            // bDelete stays raised until after SetButtonStatus, so a single remaining row leaves
            // delete disabled.
            this.bDelete = true; 
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            ArrayList arrList = new ArrayList();

            // Deletes every highlighted row, not only the rows flagged in cChoose.
            for (int i = 0; i < dtSendFile.Rows.Count; i++)
            {                
                if (this.grdSendFile.IsSelected(i))
                {                    
                    arrList.Add(i);                
                }                
            }
            // Indexes are collected in ascending order and deleted from the last one back, so each
            // deletion leaves the earlier indexes valid. With rows 1 and 3 highlighted, row 3 is
            // deleted first, then row 1.
            for (int i = arrList.Count - 1; i >=0; i--)
            {               
                int nRowNo = int.Parse(arrList[i].ToString());
                // AllowDelete is switched on just for each Delete call and left off afterwards.
                this.dtSendFile.DefaultView.AllowDelete = true; 
                dtSendFile.DefaultView.Delete(nRowNo);
                this.dtSendFile.DefaultView.AllowDelete = false;                
            }       
            SetButtonStatus();           
            this.bDelete = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Compares every pair of rows once (i &lt; j). Two rows count as duplicates when their
        /// full paths match or only their file names match, because WriteXml names each file by its
        /// bare name: C:\a\setup.exe and D:\b\setup.exe collide. The comparison is case-sensitive.
        /// On the first match the earlier row is chosen and highlighted, a message is shown and the
        /// method returns true.
        /// </summary>
        private bool IsRepeat()
        {
            int grdCnt = dtSendFile.Rows.Count;
            for (int i = 0; i < grdCnt - 1; i++)
            {
                string str1 = grdSendFile[i, COL_SENDFILE].ToString();
                
                for (int j = i+1; j < grdCnt; j++)
                {
                    string str2 = grdSendFile[j, COL_SENDFILE].ToString();
                    if (str1.Equals(str2) || Path.GetFileName(str1).Equals(Path.GetFileName(str2)))
                    {
                        SelectOneV(i);
                        SelectRows();
                        ShowErrMsg(Comm.Common.GetResourceString("MES_FRMSENDFILE_NAMEREPEAT"));
                        this.grdSendFile.CurrentCell = new DataGridCell(i, COL_SENDFILE);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Builds each row's destination path: the folder with a trailing backslash from
        /// strFileExecPath, plus the bare file name. It rejects the first row whose length, as
        /// measured by DataCheck.GetByteLength, exceeds 256. Example: folder C:\Tools and file
        /// D:\x\run.exe give C:\Tools\run.exe, 16 characters. Variables such as %TEMP% are measured
        /// unexpanded.
        /// </summary>
        private bool IsMaxLenth()
        {
            for (int i = 0; i < dtSendFile.Rows.Count; i++)
            {
                string str1 = grdSendFile[i, COL_SENDFILE].ToString();
                // The file name is the text after the last backslash. Paths from btnAddFile_Click
                // are full paths with their separators turned into backslashes.
                int intcount = str1.LastIndexOf('\\');
                string stra = str1.Substring(0, intcount);
                string strlocal = str1.Substring(stra.Length + 1, str1.Length - stra.Length - 1);

                string str2 = grdSendFile[i, COL_SENTFOLDER].ToString();
                str2 = strFileExecPath(str2);
                string str = str2 + strlocal;
                if (DataCheck.GetByteLength(str) > 256)
                {
                    ShowErrMsg(string.Format(Comm.Common.GetResourceString("MES_COMM_INPUTLENGTH"), 256.ToString()));
                    this.grdSendFile.CurrentCell = new DataGridCell(i, COL_SENDFILE);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true without a message for an empty list. Otherwise the first row with a blank
        /// file or folder (after trimming) is chosen and highlighted, a message names the
        /// destination folder, and the current cell moves to that row's folder column.
        /// </summary>
        private bool IsNull()     //入力不足null      
        {
            int nSendFileCount = dtSendFile.Rows.Count;

            if (nSendFileCount == 0)
            {                
                return true;
            }
            else
            {           
                for (int i = 0; i < nSendFileCount; i++)
                {
                    if (grdSendFile[i, COL_SENDFILE].ToString().Trim().Equals("") ||
                        grdSendFile[i, COL_SENTFOLDER].ToString().Trim().Equals(""))
                    {
                        SelectOneV(i);
                        SelectRows();
                        ShowErrMsg(string.Format(Comm.Common.GetResourceString("MES_COMM_INPUTNULL"), Comm.Common.GetResourceString("MES_COMM_SENDTOFOLDER")));
                        this.grdSendFile.CurrentCell = new DataGridCell(i, COL_SENTFOLDER);
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Collects the file paths in grid order and copies them all into this session's staging
        /// folder with CAccessFile.Copy. Any exception is shown and the method returns false, so
        /// IsValidate stops.
        /// </summary>
        private bool CopyFile(string strMaxID)//ファイルをコピー
        {
            try
            {
                ArrayList arrList = new ArrayList();
                //作成した一時フォルダーのアドレス
                string strFolderName = GetFolderName(strMaxID);

                //ファイル名
                for (int i = 0; i < dtSendFile.Rows.Count; i++)
                {
                    arrList.Add(grdSendFile[i, 0].ToString());
                }

                int nCount = arrList.Count;
                String[] strSoureAddress = new String[nCount];

                arrList.CopyTo(strSoureAddress);
                CAccessFile.Copy(strSoureAddress, strFolderName);
            }
            catch (Exception e)
            {
                this.ShowErrMsg(e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Makes a folder string end in a backslash. One is appended unless the last two characters
        /// are ":\", so C:\ stays as it is and C:\Tools becomes C:\Tools\. Strings shorter than two
        /// characters come back unchanged.
        /// </summary>
        private string strFileExecPath(string strPath)
        {
            if(strPath.Length < 2)
            {
                return strPath;
            }
            else
            {
                string strCheck = strPath.Substring(strPath.Length - 2,2);
                if (!strCheck.Equals(":\\"))
                    strPath += "\\";
                return strPath;
            }
        }
        /// <summary>
        /// Writes bfset.xml as UTF-8 into the Settings subfolder that CreateTempForder made. A
        /// files element lists each row's bare file name and destination path. A commands element
        /// then lists the full destination path of each file whose execute flag is on, in row
        /// order, which is why Up and Down set the execution order. Any failure shows one generic
        /// message and returns false.
        /// </summary>
        private bool WriteXml(string strMaxID)
        {
            try
            {
                //xmlファイルのアドレスを作成
                
                //作成した一時フォルダーのアドレス
                string strFolderName = GetFolderName(strMaxID);

                //文書保存
                string strSaveAddress = strFolderName + @"\" + @"Settings" + @"\" + XML_FILENAME;

                XmlTextWriter myXmlTextWriter = null;

                myXmlTextWriter = new XmlTextWriter(strSaveAddress, System.Text.Encoding.UTF8);
                //自動で改行を入れる(読みやすいように)
                myXmlTextWriter.Formatting = Formatting.Indented;

                //xmlファイル作成
                //書き込む前にファイルが作成される
                myXmlTextWriter.WriteStartDocument();
                myXmlTextWriter.WriteStartElement("xml");
                myXmlTextWriter.WriteStartElement("files");

                //書き込む
                int nSendFileCount = dtSendFile.Rows.Count;
                for (int i = 0; i < nSendFileCount; i++)
                {
                    string strsendfile = grdSendFile[i, COL_SENDFILE].ToString();
                    int intcount = strsendfile.LastIndexOf('\\');
                    string stra = strsendfile.Substring(0, intcount);
                    string strlocalfile = strsendfile.Substring(stra.Length + 1, strsendfile.Length - stra.Length - 1);


                    string strfolder = grdSendFile[i, COL_SENTFOLDER].ToString();

                    // A folder that both starts and ends with %, such as %TEMP%, is written
                    // unchanged; any other folder gets a trailing backslash. The folder must not
                    // be empty here, and IsNull has already rejected blank folders.
                    if(!strfolder.Substring(0,1).Equals("%") || !strfolder.Substring(strfolder.Length-1,1).Equals("%"))
                        strfolder = strFileExecPath(strfolder);

                    myXmlTextWriter.WriteStartElement("file");
                    myXmlTextWriter.WriteAttributeString("name",strlocalfile);
                    myXmlTextWriter.WriteAttributeString("path",strfolder);
                    myXmlTextWriter.WriteEndElement();
                }
                myXmlTextWriter.WriteEndElement();

                myXmlTextWriter.WriteStartElement("commands");

                for (int i = 0; i < nSendFileCount; i++)
                {
                    // GetHashCode of a boxed bool is 1 for true and 0 for false, so this reads the
                    // execute checkbox as an integer.
                    int intExecute = grdSendFile[i, COL_EXECUTE].GetHashCode();
                    if (intExecute == 1)
                    {
                        string strsendfile = grdSendFile[i, COL_SENDFILE].ToString();
                        int intcount = strsendfile.LastIndexOf('\\');
                        string stra = strsendfile.Substring(0, intcount);
                        string strlocalfile = strsendfile.Substring(stra.Length + 1, strsendfile.Length - stra.Length - 1);

                        string strfolder = grdSendFile[i, COL_SENTFOLDER].ToString();
                        // Unlike in the files element, the command path always goes through
                        // strFileExecPath, so %TEMP% and run.exe give %TEMP%\run.exe.
                        strfolder = strFileExecPath(strfolder);

                        myXmlTextWriter.WriteStartElement("command");
                        myXmlTextWriter.WriteAttributeString("exec",strfolder + strlocalfile);
                        myXmlTextWriter.WriteEndElement();
                    }
                }  

                myXmlTextWriter.WriteEndElement();
                myXmlTextWriter.Flush();
                myXmlTextWriter.Close();
                return true;
            }
            catch
            {
                this.ShowErrMsg(Comm.Common.GetResourceString("MES_COMM_FILEOPTFAILINSEND"));
                return false;
            }
        }
        /// <summary>
        /// The send steps run in a fixed order: temp folder, copy, settings XML, cab, delete temp
        /// folder, database rows, then the engine signal. Each step relies on the one before it.
        /// The engine is signalled only after InsertDB has committed. A false result from any step
        /// up to the commit makes btnSend_Click call DeleteFailDirectory.
        /// </summary>
        private bool IsValidate(string strMaxID)
        {     
            if (!CreateTempForder(strMaxID))
                return false;

            if (!CopyFile(strMaxID))
                return false;
            
            if (!WriteXml(strMaxID))
                return false;     
            
            if (!DoCAB(strMaxID))
                return false;     
           
            try
            {
                // The staging folder has been packed by DoCAB, so it is removed here. The cab in
                // PATH_DEFINETEMP is kept for the database rows that follow.
                DeleteDirectory(strMaxID);                
            }
            catch (Exception e)
            {
                this.ShowErrMsg(e.Message);
                return false;
            }

			if (!InsertDB(strMaxID))
                return false;

			//信號送出
            // The rows are already committed, so a failed signal is reported but the cab is kept.
            bInfoMainService();
            
			return true;
        }
        /// <summary>
        /// Finds the engine window by its class name and sends it WM_BFCMD_HAISIN with SendMessage,
        /// which waits for the window to handle it. A handle of zero or less is turned into an
        /// exception, so the not-found message goes through the same catch. The result is true only
        /// when SendMessage returned without an exception.
        /// </summary>
        private bool bInfoMainService()
        {
            try
            {
                int hWnd = WinAPI.FindWindow(WINDOWNAME_FOR_MAINSRV, null);
                if (hWnd <= 0)
                {
                   
                        throw new System.Exception(Comm.Common.GetResourceString("MES_COMM_MAINSRVNOTFIND"));
                    
                }

                //コマンドを送る
                int wParam = 0;
                int lParam = 0;
                WinAPI.SendMessage(hWnd, WM_BFCMD_HAISIN, wParam, lParam);
            }
            catch (System.Exception ex)
            {
                this.ShowErrMsg(ex.Message);
                return false;
            }
            return true;
        } 
		private long GetMaxID()//値を取得する
        {            
            // ISNULL makes an empty table yield 0 + 1 = 1. Otherwise the result is the highest
            // existing ID plus one, so 11 leads to 12.
            string sql = "SELECT ISNULL(MAX(SEND_SESSION_ID), 0) + 1 AS MaxID FROM BF_SEND_SESSION";
            long id = 0;
            try
            {
                DataSet ds = CAccessDB.Fill(sql);
                // If no table or row comes back, the ID stays 0. Exceptions are passed to
                // btnSend_Click, which reports them as a database error.
                if (ds != null && ds.Tables[0].Rows.Count > 0) 
                {
                    id = long.Parse(ds.Tables[0].Rows[0]["MaxID"].ToString());
                }
            }
            catch(Exception e)
            {
                throw e;
            }
            return id;
        }   
		/// <summary>
		/// Returns the staging folder for a session, PATH_TEMP followed by the ID: ID 12 gives
		/// PATH_TEMP\12. CreateTempForder, CopyFile, WriteXml and DoCAB all get the folder from
		/// here.
		/// </summary>
		private string GetFolderName(string strMaxID)
        {
            // 処理中フォルダ
            string strAddress = CAccessFile.PATH_TEMP + @"\" + strMaxID;
            return strAddress;
		}
        /// <summary>
        /// Creates the staging folder and empties anything left there by an earlier attempt with
        /// the same ID. It then creates the Settings subfolder for WriteXml and makes sure
        /// PATH_DEFINETEMP exists for the cab. CreateDirectory leaves an existing folder as it is.
        /// </summary>
        private bool CreateTempForder(string strMaxID)
        {
            try
            {
                //格納用フォルダー名
                string strFolderName = GetFolderName(strMaxID);
                //ファイル定義書
                string strDefaltFolder = CAccessFile.PATH_DEFINETEMP;
                Directory.CreateDirectory(strFolderName); //もしエレメントがない場合roderを作成する
                this.DeleteTempFile(strFolderName);
                Directory.CreateDirectory(strFolderName + @"\" + @"Settings");
                Directory.CreateDirectory(strDefaltFolder);
                return true;
            }
            catch
            {
                this.ShowErrMsg(Comm.Common.GetResourceString("MES_COMM_FILEOPTFAILINSEND"));
                return false;
            }
        }

        /// <summary>
        /// Deletes the files in a folder and, recursively, in its subfolders, but keeps the folders
        /// themselves. Setting the attributes to Directory alone clears flags such as read-only on
        /// each folder it visits.
        /// </summary>
        private void DeleteTempFile(string strpath)
        {
            if (Directory.Exists(strpath))
            {
                //フォルダ内の全てのファイル削除
                CAccessFile.DeleteFiles(Directory.GetFiles(strpath));
                //フォルダ内の全てのフォルダ削除（再帰）
                foreach (string dir in Directory.GetDirectories(strpath))
                {
                    this.DeleteTempFile(dir);
                }

                File.SetAttributes(strpath, FileAttributes.Directory);
            }
        }

		/// <summary>
		/// Records the session inside one transaction: a BF_SEND_CONTENT row for each file in grid
		/// order, then the BF_SEND_SESSION row, then one BF_SEND_STATUS row per target computer.
		/// Any failure rolls all of them back and returns false, so IsValidate stops before
		/// signalling the engine.
		/// </summary>
		private bool InsertDB(string strMaxID)//DB格納
        {
            try
            {
                CAccessDB.BeginTransaction();

                long intMaxID = System.Convert.ToInt64(strMaxID);
                // The stored file name matches the cab that DoCAB wrote, the ID plus .cab, for
                // example 12.cab.
                string strFileName = strMaxID + ".cab"; //cabファイルの名はmaxi＋cabにする package

                string strsql = "insert into BF_SEND_SESSION (SEND_SESSION_ID, SEND_FILE_NAME, SEND_START_DATE, ALL_SEND_END_FLAG, SEND_CANCEL, SEND_TYPE, SEND_CAN_CANCEL) values (" + intMaxID + ", '" + strFileName + "', getdate(), '0', '0', '2', '1')";

                // Targets are the sub-manager computers with MAIN_FLAG '0', stored with
                // MAN_ATTRIBUTE_FLAG '1', together with the given computers stored with '0'.
                // strMacIDs is not empty here, because btnSend_Click only sends when computer IDs
                // were given.
                string strsql1 = "insert into BF_SEND_STATUS (SEND_SESSION_ID, SENDTO_COMPUTER_ID, SEND_AVTIVE_FLAG, SEND_NONRCV_FLAG, MAN_ATTRIBUTE_FLAG, DOWNLOAD_END_FLAG)" +
                    "(select distinct " + intMaxID + ", COMPUTER_ID, '0', '0', '1', '0' from BF_SUBMANAGER_M WHERE MAIN_FLAG = '0'" +
                    "union select " + intMaxID + ", COMPUTER_ID, '0', '0', '0', '0' from BF_COMPUTER_M WHERE COMPUTER_ID in(" + strMacIDs + "))";

                string strExceptionMsg = "";
                for (int i = 0; i < dtSendFile.Rows.Count; i++)
                {
                    string strSendFile = grdSendFile[i, 0].ToString();
                    string strSaveFolder = grdSendFile[i, 1].ToString();

                    int intExecute = grdSendFile[i, 2].GetHashCode();
                    string strUpdate0910 = "";
                    long lFileSize = 0;

                    string strFileVer0910 = "";
                    // File time, size and version are collected as far as possible. If reading
                    // fails, the time is left empty, the size keeps whatever was read before the
                    // failure, the message is collected, and the row is still inserted.
                    try
                    {
                        FileInfo fi = new FileInfo(strSendFile);
                        strUpdate0910 = fi.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
                        lFileSize = fi.Length;
                        strFileVer0910 = FileVersionInfo.GetVersionInfo(strSendFile).FileVersion;
                    }
                    catch (Exception e)
                    {
                        strUpdate0910 = "";
                        strExceptionMsg += e.Message + "\n";
                    }

                    // FileVersion is null for files without version information, so it is turned
                    // into an empty string before quoting.
                    if (strFileVer0910 == null)
                    {
                        strFileVer0910 = "";
                    }

                    StringBuilder sbl = new StringBuilder(1024);
                    sbl.Append(" Insert INTO BF_SEND_CONTENT");
                    sbl.Append(" (SEND_SESSION_ID, SEND_FILE_NAME, EXCEC_FLAG, FILE_RECV_PATH, FILE_ORDER,");
                    sbl.Append(" UPDATE_TIME, FILE_SIZE, FILE_VERSION)");
                    sbl.AppendFormat(" VALUES ({0}, ", intMaxID.ToString());
                    sbl.AppendFormat(" '{0}', ", strSendFile.Replace("'", "''"));
                    // EXCEC_FLAG is 1 or 0, taken from the bool's hash code.
                    sbl.AppendFormat(" {0}, ", intExecute.ToString());
                    sbl.AppendFormat(" '{0}', ", strSaveFolder.Replace("'", "''"));
                    // FILE_ORDER is the 1-based row position, so the first grid row gets 1 and the
                    // grid order becomes the stored order.
                    sbl.AppendFormat(" {0}, ", (i + 1).ToString());
                    sbl.AppendFormat(" '{0}', ", strUpdate0910);
                    sbl.AppendFormat(" {0}, ", lFileSize.ToString());
                    sbl.AppendFormat(" '{0}')", strFileVer0910.Replace("'", "''"));

                    CAccessDB.NonQuery(sbl.ToString());
                }

                //20090910 Thông báo Tips
                if (strExceptionMsg.Length > 0)
                {
                    // All metadata problems are shown together in one message before the session
                    // rows are written. The send still goes ahead.
                    ShowErrMsg(strExceptionMsg);
                }
				

                // The session and status rows are written after the content rows but before
                // Commit, so all three tables change together or not at all.
                CAccessDB.NonQuery(strsql);
                CAccessDB.NonQuery(strsql1);
                CAccessDB.Commit();
            }
            catch (Exception e)
            {
                CAccessDB.Rollback();
                this.ShowErrMsg(Comm.Common.GetResourceString("MES_COMM_DBERR") + e.Message);
                return false;
            }
            return true;
        }

		# region 配信（失敗）後の処理　       
        /// <summary>
        /// Removes the staging folder after packing. Errors propagate to IsValidate, which shows
        /// them and fails the send.
        /// </summary>
        private void DeleteDirectory(string strMaxID)
        {
            //削除フォルダ名
            string removedFolderName = CAccessFile.PATH_TEMP + @"\" + strMaxID;   
            CAccessFile.DeleteDirectory(removedFolderName); 
        }
        /// <summary>
        /// Cleans up after a failed send by removing both the staging folder and the cab for the
        /// ID. It can follow a failure at any step, so either one may not exist. Errors are only
        /// shown.
        /// </summary>
        private void DeleteFailDirectory(string strMaxID)
        {
            //作成した一時フォルダーのアドレスを取得
            //これからcabファイルとtempフォルダーを削除する    
            try
            {
                string strPath = CAccessFile.PATH_TEMP;
                CAccessFile.DeleteDirectory(strPath + @"\" + strMaxID);

                string strcab = CAccessFile.PATH_DEFINETEMP + @"\" + strMaxID + ".cab";
                CAccessFile.DeleteFile(strcab);
            }
            catch(Exception e)
            {
                this.ShowErrMsg(e.Message);
            }
        }
        /// <summary>
        /// Compresses the staging folder, passed with a trailing backslash, into
        /// PATH_DEFINETEMP\&lt;id&gt;.cab. A false return from CompressDirectoryToCAB is turned
        /// into an exception, so both kinds of failure show the same message.
        /// </summary>
        private bool DoCAB(string strMaxID)
        {
            try
            {                
                //キャビネットファイルを作る場所
                string strFolderName = this.GetFolderName(strMaxID);  
                string cabName = CAccessFile.PATH_DEFINETEMP + @"\" + strMaxID + ".cab";
                //指定したフォルダをマイクロソフトのキャビネットフォーマット（CAB）に圧縮 
                if (!WinAPI.CompressDirectoryToCAB(strFolderName + @"\", cabName)) 
                {
                    throw new Exception("Compress to Cab Error!");
                }
            }
            catch
            {
                this.ShowErrMsg(Comm.Common.GetResourceString("MES_COMM_FILEOPTFAILINSEND"));
                return false;
            }
            return true;
        }
        #endregion
        #endregion
        #region イベント処理
        /// <summary>
        /// Runs the checks in order: blank fields, duplicate names, then path length. IsMaxLenth
        /// relies on IsNull having already rejected blank rows. Each check shows its own message
        /// and returns true when it finds a problem.
        /// </summary>
        private bool CheckInput()
        {
            if (IsNull())
              return false;

            if (IsRepeat())
                return false;

            if (IsMaxLenth())
                return false;

            return true;
        }
        private void ShowErrMsg(string strMsg)
        {
            // Shows a modal warning owned by the dialog, with the shared message title.
            MessageBox.Show(this, strMsg, Comm.Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// With no computer IDs, the dialog just closes once the checks pass. Otherwise the session
        /// ID is read and IsValidate runs. The dialog closes only on success; on failure the files
        /// for that ID are removed, the buttons are refreshed and the dialog stays open.
        /// </summary>
        private void btnSend_Click(object sender, System.EventArgs e)//配信する時
        {
            Cursor.Current = Cursors.WaitCursor;

            if (!CheckInput())
            {
                Cursor.Current = Cursors.Default; 
                return;
            }            

            if (bGetComputerID)
            {
                //キャビネットファイルの名前を決める「NAME」
                string strMaxID = "";
                try
                {
                    strMaxID = this.GetMaxID().ToString();
                }
                catch (Exception ex)
                {
                    ShowErrMsg(Comm.Common.GetResourceString("MES_COMM_DBERR") + ex.Message);
                    Cursor.Current = Cursors.Default; 
                    return;
                }                               
                
                if (!this.IsValidate(strMaxID))
                {
                    this.DeleteFailDirectory(strMaxID);
                    this.SetButtonStatus();
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }
            Cursor.Current = Cursors.Default;
            this.Close();
        }//配信する時ここまで
        /// <summary>
        /// Moves the current row up one place by swapping its four values with the row above, field
        /// by field. At row 0 it only adjusts the button state. Example: current row 2 swaps with
        /// row 1, and if row 2 was highlighted, the highlight and the current cell move to row 1 in
        /// the same column.
        /// </summary>
        private void btnUp_Click(object sender, System.EventArgs e)   //上のイベント処理
        { 
            int nRowCount = dtSendFile.Rows.Count;
            int rowIndex = this.grdSendFile.CurrentRowIndex;
            if (rowIndex == 0)
            {
                btnUp.Enabled = false;
                if (nRowCount == 1)
                {
                    this.btnDown.Enabled = false;
                }
                else
                {
                    this.btnDown.Enabled = true;
                }
            }
            else
            {
                this.btnUp.Enabled = true;
                this.btnDown.Enabled = true;

                int colIndex = this.grdSendFile.CurrentCell.ColumnNumber;

                //replace
                string Column1 = this.grdSendFile[rowIndex - 1, 0].ToString();
                string Column2 = this.grdSendFile[rowIndex - 1, 1].ToString();
                string Column3 = this.grdSendFile[rowIndex - 1, 2].ToString();
                // The execute value is read as 1 or 0 from the bool's hash code and written back
                // below as a real bool.
                int intExecutes = grdSendFile[rowIndex - 1, 2].GetHashCode();
                // The cChoose flag is swapped as well, so a chosen row stays chosen as it moves.
                string intSlec = this.dtSendFile.DefaultView[rowIndex - 1][3].ToString();

                this.grdSendFile[rowIndex - 1, 0] = this.grdSendFile[rowIndex, 0];
                this.grdSendFile[rowIndex - 1, 1] = this.grdSendFile[rowIndex, 1];
                this.grdSendFile[rowIndex - 1, 2] = this.grdSendFile[rowIndex, 2];
                this.dtSendFile.DefaultView[rowIndex - 1][3] = this.dtSendFile.DefaultView[rowIndex][3];
                                
                this.grdSendFile[rowIndex, 0] = Column1;
                this.grdSendFile[rowIndex, 1] = Column2;
                if (intExecutes == 1) 
                {
                    this.grdSendFile[rowIndex, 2] = true;
                }
                else
                {
                    this.grdSendFile[rowIndex, 2] = false;
                }
                this.dtSendFile.DefaultView[rowIndex][3] = intSlec;
                if (this.grdSendFile.IsSelected(rowIndex))
                {
                    this.grdSendFile.UnSelect(rowIndex);
                    SelectOneV(rowIndex - 1);
                    SelectRows();
                    this.grdSendFile.CurrentCell = new DataGridCell(rowIndex - 1, colIndex);
                }
                this.grdSendFile.Refresh();
                SetButtonStatus();   
            }  
        }//上のイベント終り
        /// <summary>
        /// Mirror of btnUp_Click that swaps the current row with the row below. CurrentRowIndex is
        /// -1 for an empty list, which equals Rows.Count - 1, so the first branch runs and both
        /// buttons end up off.
        /// </summary>
        private void btnDown_Click(object sender, System.EventArgs e)//下のへ移動のイベント
        {
            int nRowCount = dtSendFile.Rows.Count;
            int rowIndex = this.grdSendFile.CurrentRowIndex;
            if (nRowCount - 1 == rowIndex)
            {
                if (nRowCount == 0)
                {
                    this.btnUp.Enabled = false;
                }
                else
                {
                    this.btnUp.Enabled = true;
                }
                this.btnDown.Enabled = false;

            }
            else
            {
                this.btnUp.Enabled = true;
                this.btnDown.Enabled = true;

                int colIndex = this.grdSendFile.CurrentCell.ColumnNumber;
                this.grdSendFile.CurrentCell = new DataGridCell(rowIndex, colIndex);//20090911
                //replace
                string Column1 = this.grdSendFile[rowIndex + 1, 0].ToString();
                string Column2 = this.grdSendFile[rowIndex + 1, 1].ToString();
                string Column3 = this.grdSendFile[rowIndex + 1, 2].ToString();
                int intExecutes = this.grdSendFile[rowIndex + 1, 2].GetHashCode();
                string intSlec = this.dtSendFile.DefaultView[rowIndex + 1][3].ToString();

                this.grdSendFile[rowIndex + 1, 0] = this.grdSendFile[rowIndex, 0];
                this.grdSendFile[rowIndex + 1, 1] = this.grdSendFile[rowIndex, 1];
                this.grdSendFile[rowIndex + 1, 2] = this.grdSendFile[rowIndex, 2];
                this.dtSendFile.DefaultView[rowIndex + 1][3] = this.dtSendFile.DefaultView[rowIndex][3];

                this.grdSendFile[rowIndex, 0] = Column1;
                this.grdSendFile[rowIndex, 1] = Column2;
                if (intExecutes == 1)
                {
                    this.grdSendFile[rowIndex, 2] = true;
                }
                else
                {
                    this.grdSendFile[rowIndex, 2] = false;
                }
                this.dtSendFile.DefaultView[rowIndex][3] = intSlec;

                if (this.grdSendFile.IsSelected(rowIndex))
                {
                    this.grdSendFile.UnSelect(rowIndex);
                    SelectOneV(rowIndex+1);
                    SelectRows();
                    this.grdSendFile.CurrentCell = new DataGridCell(rowIndex + 1, colIndex);
                }
                this.grdSendFile.Refresh();
                SetButtonStatus();
            }   
        }//下へ移動のイベントのおわり
        /// <summary>
        /// Writes the given folder text into the destination column of every chosen row, then
        /// returns focus to the grid. Example: with rows 0 and 2 chosen, clicking %TEMP% sets both
        /// folders to %TEMP%.
        /// </summary>
        private void SetEvrVirable(string strVirable)
        {
            for (int i = 0; i < this.dtSendFile.Rows.Count; i++)
            {
                if (dtSendFile.DefaultView[i][3].Equals(SEL_BE))
                {
                    dtSendFile.DefaultView[i][1] = strVirable;
                    this.grdSendFile.Refresh();
                }
            }
            this.grdSendFile.Focus();
        }
        private void btnEnv1_Click(object sender, System.EventArgs e)//環境変数「%ProgramFiles%」ボタンが押下される
        {
            SetEvrVirable(@"%ProgramFiles%");
        }
        private void btnEnv2_Click(object sender, System.EventArgs e)//環境変数「%SystemDrive%」ボタンが押下される
        {
            SetEvrVirable(@"%SystemDrive%");
        }
        private void btnEnv3_Click(object sender, System.EventArgs e)//環境変数「%SystemRoot%」ボタンが押下される
        {
            SetEvrVirable(@"%SystemRoot%");
        }
        private void btnEnv4_Click(object sender, System.EventArgs e)
        {
            SetEvrVirable(@"%TEMP%");
        }
        private void btnEnv5_Click(object sender, System.EventArgs e)
        {
            SetEvrVirable(@"%BF_ROOT%");
        }
        /// <summary>
        /// The folder picked in the dialog goes to every chosen row, just as the variable buttons
        /// do. A cancelled dialog changes nothing.
        /// </summary>
        private void btnFolderBrowser_Click(object sender, System.EventArgs e)//フォルダを指定する
        {
            FolderBrowserDialog fb = new FolderBrowserDialog();
            DialogResult result = fb.ShowDialog();
            if ( result == DialogResult.OK )
            {
                SetEvrVirable(fb.SelectedPath);
            }
        }
        /// <summary>
        /// 强制Cell显示selected状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSendFile_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
			// Exceptions from the overlay are swallowed so they do not escape the paint handler.
			try
			{
				DrawRect(e.Graphics);
			}
			catch
			{
            
			}			
		}
        private void DrawRect(Graphics g)
        {
            DataGridCell cell = this.grdSendFile.CurrentCell;
            Rectangle rect = this.grdSendFile.GetCurrentCellBounds();
            // The hit test at the cell's left edge (3 when that edge is 0) confirms the current
            // cell is on screen. The result replaces the shared hit field.
            this.hit = this.grdSendFile.HitTest((rect.Left > 0) ? rect.Left : 3, rect.Y);
            // A frame is drawn only when the hit test lands on the current cell. It is a 2-pixel
            // window-coloured rectangle inset by one pixel on each side: a cell at (10, 20, 100,
            // 18) is framed at (11, 21, 98, 16).
            if (hit.Column == cell.ColumnNumber && hit.Row == cell.RowNumber)
            {
                Pen p = new Pen(SystemColors.Window);
                p.Width = 2;
                rect.X += 1;
                rect.Y += 1;
                rect.Width -= 2;
                rect.Height -= 2;
                g.DrawRectangle(p, rect);
                p.Dispose();              
            }
        }
        /// <summary>
        /// Draw the sort picture
        /// </summary>
        /// <param name="Graph"></param>
        private void DrawSortPic(Graphics g)
        {
            // Places a 5-pixel triangle 10 pixels left of the right edge of the sort column and 10
            // pixels above its row 0 cell. Ascending points up with the apex at the top centre;
            // descending points down. Example: a cell spanning x 0 to 240 puts the marker's left
            // edge at 230.
            Rectangle rect = this.grdSendFile.GetCellBounds(0, this.sortStyle.Column);
            this.sortStyle.X = rect.X + rect.Width - 10;
            this.sortStyle.Y = rect.Y - 10;
            Point a = new Point(0,0);
            Point b = new Point(0, 0);
            Point c = new Point(0, 0);
            if (this.sortStyle.AscOrDesc)
            {
                a.X = this.sortStyle.X + 2;
                a.Y = this.sortStyle.Y;
                b.X = this.sortStyle.X + 4;
                b.Y = this.sortStyle.Y + 5;
                c.X = this.sortStyle.X;
                c.Y = this.sortStyle.Y + 5;
            }
            else
            {
                a.X = this.sortStyle.X;
                a.Y = this.sortStyle.Y;
                b.X = this.sortStyle.X + 4;
                b.Y = this.sortStyle.Y;
                c.X = this.sortStyle.X + 2;
                c.Y = this.sortStyle.Y + 5;
            }
            Point [] points = {a, b, c};
            Pen p = new Pen(SystemColors.Window);
            p.Width = 1;
            g.DrawPolygon(p, points);
            p.Dispose();
        }
        /// <summary>
        /// Sort
        /// </summary>
        private void DoSort()
        {
            // Copies every row as strings into a clone, clears the table, then reinserts each row
            // in place by comparing the sort column as text. A row goes to the front if it sorts
            // first, to the end if it sorts last, and otherwise to a position found by narrowing
            // Bigger and Smaller around middle. The descending branch is the same with the
            // comparisons reversed. Flags and execute values travel with their rows.
            Cursor.Current = Cursors.WaitCursor;
            DataTable dt = this.dtSendFile.Clone();
            for (int i = 0; i < this.dtSendFile.Rows.Count; i++)
            {
                DataRow dr = dt.NewRow();
                for (int j = 0; j < this.dtSendFile.Columns.Count; j++)
                {
                    dr[j] = this.dtSendFile.Rows[i][j].ToString();
                }
                dt.Rows.Add(dr);
            }
            this.dtSendFile.Clear();
            int count = dt.Rows.Count;

            if (this.sortStyle.AscOrDesc)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow newdr = this.dtSendFile.NewRow();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        newdr[j] = dt.Rows[i][j].ToString();
                    }
                    if (this.dtSendFile.Rows.Count == 0)
                    {
                        this.dtSendFile.Rows.Add(newdr);
                        continue;
                    }
                    if (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[0][this.sortStyle.Column].ToString()) <= 0)
                    {
                        this.dtSendFile.Rows.InsertAt(newdr, 0);
                        continue;
                    }
                    if (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[this.dtSendFile.Rows.Count - 1][this.sortStyle.Column].ToString()) >= 0)
                    {
                        this.dtSendFile.Rows.InsertAt(newdr, this.dtSendFile.Rows.Count);
                        continue;
                    }
                    int Bigger = 0;
                    int Smaller = this.dtSendFile.Rows.Count;
                    int middle = (Bigger + Smaller) / 2;
                    while (true)
                    {
                        while (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[middle][this.sortStyle.Column].ToString()) >= 0)
                        {
                            Bigger = middle + 1;
                            middle = (Bigger + Smaller) / 2;
                        }
                        while (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[middle][this.sortStyle.Column].ToString()) <= 0)
                        {
                            Smaller = middle - 1;
                            middle = (Bigger + Smaller) / 2;
                        }
                        if (Bigger >= Smaller)
                        {
                            this.dtSendFile.Rows.InsertAt(newdr, middle);
                            break;
                        }
                    }
                }
                dt.Rows.Clear();
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow newdr = this.dtSendFile.NewRow();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        newdr[j] = dt.Rows[i][j].ToString();
                    }
                    if (this.dtSendFile.Rows.Count == 0)
                    {
                        this.dtSendFile.Rows.Add(newdr);
                        continue;
                    }
                    if (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[0][this.sortStyle.Column].ToString()) >= 0)
                    {
                        this.dtSendFile.Rows.InsertAt(newdr, 0);
                        continue;
                    }
                    if (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[this.dtSendFile.Rows.Count - 1][this.sortStyle.Column].ToString()) <= 0)
                    {
                        this.dtSendFile.Rows.InsertAt(newdr, this.dtSendFile.Rows.Count);
                        continue;
                    }
                    int Bigger = 0;
                    int Smaller = this.dtSendFile.Rows.Count;
                    int middle = (Bigger + Smaller) / 2;
                    while (true)
                    {
                        while (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[middle][this.sortStyle.Column].ToString()) <= 0)
                        {
                            Bigger = middle + 1;
                            middle = (Bigger + Smaller) / 2;
                        }
                        while (dt.Rows[i][this.sortStyle.Column].ToString().CompareTo(this.dtSendFile.Rows[middle][this.sortStyle.Column].ToString()) >= 0)
                        {
                            Smaller = middle - 1;
                            middle = (Bigger + Smaller) / 2;
                        }
                        if (Bigger >= Smaller)
                        {
                            this.dtSendFile.Rows.InsertAt(newdr, middle);
                            break;
                        }
                    }
                }
                dt.Rows.Clear();
            }
            Cursor.Current = Cursors.Default;
        }
        
        /// <summary>
        /// 鼠标左键按下选中记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSendFile_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Records the hit and whether it landed on a row; grdSendFile_DoubleClick uses this
            // later.
            hit = this.grdSendFile.HitTest(e.X, e.Y);
            if (hit.Row == -1)
            {
                bValid = false;
            }
            else
            {
                bValid = true;
            }

            // A left press on a column header only refreshes the buttons.
            if (DataGrid.HitTestType.ColumnHeader == hit.Type && hit.Column < this.tableStyleSendFile.GridColumnStyles.Count
                && MouseButtons.Left == e.Button)
            {
                SetButtonStatus();
            }

            // Check box
            if (!bChanged && (int)MouseButtons.Left == (Int32)e.Button)
            {
                // A Ctrl press on the row that is already current raises no cell change. So its
                // flag is toggled here, and that row becomes the Shift anchor.
                if (hit.Row == grdSendFile.CurrentRowIndex && Control.ModifierKeys.Equals(Keys.Control))
                {
                    if (dtSendFile.DefaultView[hit.Row][3].Equals(SEL_NOT))
                    {
                        dtSendFile.DefaultView[hit.Row][3] = SEL_BE;
                    }
                    else
                    {
                        dtSendFile.DefaultView[hit.Row][3] = SEL_NOT;
                    }
                    nStartRow = grdSendFile.CurrentRowIndex;
                }
                else
                {
                    if (DataGrid.HitTestType.ColumnHeader == hit.Type && hit.Column < this.tableStyleSendFile.GridColumnStyles.Count
                        && MouseButtons.Left == e.Button)
                    {
                        return;
                    }

                    // A press outside the rows changes nothing. A plain press on the current row
                    // makes it the only chosen row; the highlight follows on a later SelectRows.
                    if (hit.Row == -1)
                    {
                        return;
                    }
                    else if (hit.Row == grdSendFile.CurrentRowIndex)
                    {
                        SelectOneV(this.grdSendFile.CurrentRowIndex);
                    }
                }
            }
        }
        /// <summary>
        /// DataGridのClick時の処理
        /// </summary>
        private void grdSendFile_Click(object sender, System.EventArgs e)
        {
            int nRow = grdSendFile.CurrentRowIndex;
            int nCol = grdSendFile.CurrentCell.ColumnNumber;
            // Right after a cell change, bChanged is cleared and nothing else happens. So only a
            // click on the cell that was already current toggles the execute checkbox, and a click
            // outside the rows reapplies the flags to the highlight.
            if (bChanged)
            {
                bChanged = false;
            }
            else
            {
                if (nRow >= 0 && nRow < dtSendFile.Rows.Count)
                {
                    if (nCol == COL_EXECUTE)
                    {
                        int intExecute = grdSendFile[nRow, COL_EXECUTE].GetHashCode();
                        if (intExecute == 1)
                        {
                            grdSendFile[nRow, COL_EXECUTE] = false;
                        }
                        else
                        {
                            grdSendFile[nRow, COL_EXECUTE] = true;
                        }
                    }
                }
                else
                {//Backgrund
                    SelectRows();
                }
            }
            // The buttons are recomputed on every click, including one that only clears bChanged.
            ButtonEnable();   //20090911 放在大发判断語句外               
        }
        /// <summary>
        /// With two or more chosen rows, everything except Up and Down is enabled, since moving
        /// works on one row. Otherwise SetButtonStatus decides from the current and highlighted
        /// rows.
        /// </summary>
        private void ButtonEnable()
        {
            if (IsMultiSelect())
            {
                this.btnEnv1.Enabled = true;
                this.btnEnv2.Enabled = true;
                this.btnEnv3.Enabled = true;
                this.btnEnv4.Enabled = true;
                this.btnEnv5.Enabled = true;
                this.btnFolderBrowser.Enabled = true;
                this.btnSend.Enabled = true;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
                this.btnDelFile.Enabled = true;
            }
            else
            {
                SetButtonStatus();
            }
        }
        /// <summary>
        /// DataGridをDoubleClickした場合
        /// (項目の場合はカレントRowをチェック時、0以外場合こちらを実行する。)
        /// </summary>
        private void grdSendFile_DoubleClick(object sender, System.EventArgs e)
        {
            // On the file or execute column, a double click makes the row the only chosen one; on
            // the execute column it also toggles the flag. On the folder column, if the press hit
            // a row, the cell is opened for editing through DoEdit(true), with delete and the move
            // buttons turned off.
            int grdCount = dtSendFile.Rows.Count;
            if (grdCount > 0)
            {
                int colIndex = this.grdSendFile.CurrentCell.ColumnNumber;
                int rowIndex = this.grdSendFile.CurrentCell.RowNumber;

                if (rowIndex >= 0 && rowIndex < grdCount)
                {
                    if (colIndex == 0 || colIndex == 2)
                    {
                        if (colIndex == 2)
                        {
                            int intExecute = grdSendFile[rowIndex, 2].GetHashCode();
                            if (intExecute == 1)
                            {
                                grdSendFile[rowIndex, 2] = false;
                            }
                            else
                            {
                                grdSendFile[rowIndex, 2] = true;
                            }
                        }
                        SelectOneV(rowIndex);
                        SelectRows();
                        ButtonEnable();
                        return;
                    }
                }
                if(bValid)
                {
                    this.btnEnv1.Enabled = true;
                    this.btnEnv2.Enabled = true;
                    this.btnEnv3.Enabled = true;
                    this.btnEnv4.Enabled = true;
                    this.btnEnv5.Enabled = true;
                    this.btnFolderBrowser.Enabled = true;
                    this.btnSend.Enabled = true;
                    this.btnUp.Enabled = false;
                    this.btnDown.Enabled = false;
                    this.btnDelFile.Enabled = false;
                    DoEdit(true);
                }
            }
        }
        /// <summary>
        /// Let the grid is editable
        /// </summary>
        private void DoEdit(bool bClick)
        {
            // Only the two text columns can be edited, and the next cell change switches CanEdit
            // back off. With bClick it sends the grid a left-button-down (0x201, button flag 1)
            // one pixel inside the cell so that the edit box opens. The position packs y into the
            // high word: a cell at x 40, y 20 gives 21 × 65536 + 41 = 1376297.
            try
            {
                if (this.grdSendFile.CurrentCell.ColumnNumber < COL_EXECUTE)
                {
                    TextColumnStyle style = (TextColumnStyle)this.grdSendFile.TableStyles[0].GridColumnStyles[this.grdSendFile.CurrentCell.ColumnNumber];
                    style.CanEdit = true;
                    if (bClick)
                    {
                        Rectangle rect = this.grdSendFile.GetCurrentCellBounds();
                        int x = rect.X + 1;
                        int y = rect.Y + 1;
                        WinAPI.SendMessage(this.grdSendFile.Handle.ToInt32(), 0x201, 1, (y << 16) + x);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Makes one row the only chosen one by clearing every other flag, and sets it as the Shift
        /// anchor. It changes only the flags, so SelectRows must follow to update the highlight.
        /// </summary>
        private void SelectOneV(int nRowIndex)
        {
            for (int i = 0; i < this.dtSendFile.Rows.Count; i++)
            {
                if (this.dtSendFile.DefaultView[i][3].ToString().Equals(SEL_BE))
                {
                    this.dtSendFile.DefaultView[i][3] = SEL_NOT;
                }
            }
            this.dtSendFile.DefaultView[nRowIndex][3] = SEL_BE;
            nStartRow = nRowIndex;
        }
        /// <summary>
        /// Copies the flags onto the grid: chosen rows are highlighted if they are not already, and
        /// all other rows are unhighlighted.
        /// </summary>
        private void SelectRows()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            for (int i = 0; i < this.dtSendFile.Rows.Count; i++)
            {
                if (dtSendFile.DefaultView[i][3].ToString().Equals(SEL_BE))
                {
                    if (!grdSendFile.IsSelected(i))
                    {
                        grdSendFile.Select(i);
                    }
                }
                else
                {
                    grdSendFile.UnSelect(i);
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// DoSomething when the cell or selection is changed
        /// </summary>
        private void grdSendFile_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // Marks that the cell moved, so the Click that follows does nothing more.
            if (!bChanged)
            {
                bChanged = true;
            }
            nLastRow = grdSendFile.CurrentRowIndex;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Both text columns are made read-only again, which ends any edit that DoEdit opened.
            for (int i = 0; i < 2; i++)
            {
                TextColumnStyle tsc = (TextColumnStyle)this.grdSendFile.TableStyles[0].GridColumnStyles[i];
                tsc.CanEdit = false;
            }

            // Moves made with the right button leave the selection alone. Ctrl toggles the new row
            // and makes it the anchor. Shift chooses exactly the rows from the anchor to the new
            // row, inclusive, without moving the anchor. No modifier chooses the new row alone.
            // Example: with anchor 1, Shift to row 4 chooses rows 1 to 4, then Shift to row 0
            // chooses rows 0 and 1.
            if (Control.MouseButtons != MouseButtons.Right)
            {
                if (Control.ModifierKeys.Equals(Keys.Control))
                {
                    int nRowIndex = grdSendFile.CurrentRowIndex;

                    if (dtSendFile.DefaultView[nRowIndex][3].Equals(SEL_NOT))
                    {
                        dtSendFile.DefaultView[nRowIndex][3] = SEL_BE;
                    }
                    else
                    {
                        dtSendFile.DefaultView[nRowIndex][3] = SEL_NOT;
                    }
                    nStartRow = grdSendFile.CurrentRowIndex;
                }
                else if (Control.ModifierKeys.Equals(Keys.Shift))
                {
                    int nEndRow = grdSendFile.CurrentRowIndex;
                    int nStart = nStartRow;
                    if (nStart > nEndRow)
                    {
                        nStart = nEndRow;
                        nEndRow = nStartRow;
                    }

                    for (int i = 0; i < dtSendFile.Rows.Count; i++)
                    {
                        if (i >= nStart && i <= nEndRow)
                        {
                            dtSendFile.DefaultView[i][3] = SEL_BE;
                        }
                        else
                        {
                            dtSendFile.DefaultView[i][3] = SEL_NOT;
                        }
                    }
                }
                else
                {
                    SelectOneV(grdSendFile.CurrentRowIndex);
                }
                SelectRows();
                ButtonEnable();
            }//転送出来るながい 20090912　
            // The folder of the row that is now current is checked on every move. An over-long
            // value only raises a warning and is kept.
            if (DataCheck.GetByteLength(dtSendFile.Rows[nLastRow][COL_SENTFOLDER].ToString()) > MAX_FOLDER_LENGTH)
            {
                ShowErrMsg(string.Format(Comm.Common.GetResourceString("MES_COMM_INPUTLENGTH"), MAX_FOLDER_LENGTH.ToString()));
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// 鼠标放开查看是否需要高亮选择当前行
        /// </summary>
        private void grdSendFile_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (dtSendFile.Rows.Count <= 0)
            {
                return;
            }

            // Tab clears bChanged, so the next click on the cell it reached counts as a click on
            // the current cell.
            if (Keys.Tab == e.KeyCode) { bChanged = false; }
            if (Keys.Enter == e.KeyCode) 
            {
                try
                {
                    // Enter makes an unhighlighted current row the only chosen one; SelectRows
                    // runs in the block below.
                    if (!grdSendFile.IsSelected(grdSendFile.CurrentRowIndex))
                    {
                        SelectOneV(grdSendFile.CurrentRowIndex);
                    }
                }
                catch
                {
                }
            }
            try
            {
                if (!grdSendFile.IsSelected(grdSendFile.CurrentRowIndex))
                {
                    if (Keys.Tab != e.KeyCode)
                    {
                        // Any key other than Control makes the current row the only chosen one and
                        // highlights it. Releasing Control itself, with at most one row chosen,
                        // moves the current cell to the chosen row, or to row 0 if none is chosen.
                        if (Keys.ControlKey != e.KeyCode || Keys.ControlKey != e.KeyCode)
                        {
                            // 選択した行に選択フラグを追加する	
                            SelectOneV(grdSendFile.CurrentRowIndex);
                            SelectRows();
                            ButtonEnable();

                            return;
                        }
                        int nRow = 0;
                        if (!IsMultiSelect())
                        {
                            for (int i = 0; i < dtSendFile.Rows.Count; i++)
                            {
                                if (dtSendFile.DefaultView[i][3].ToString().Equals(SEL_BE))
                                {
                                    nRow = i;
                                }
                            }
                            grdSendFile.CurrentCell = new DataGridCell(nRow, 0);
                        }
                    }
                    ButtonEnable();
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// 若有任何修改将cell置为不可编辑
        /// </summary>
        private void grdSendFile_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The Alt state is saved here for ProcessMnemonic.
            bAltKeyPress = e.Alt;
            int rowIndex = this.grdSendFile.CurrentCell.RowNumber;
            int colIndex = this.grdSendFile.CurrentCell.ColumnNumber;
            if (e.Alt == false)
            {
                // A, R, D and C are the buttons' mnemonic letters, and ProcessMnemonic ignores
                // them while Alt is not held. On the folder column the letter is passed to
                // grdSendFile_KeyPress to start editing with it, cased by Caps Lock and Shift.
                // Caps Lock and Shift both off, or both on, give a; either one alone gives A.
                if (e.KeyCode == Keys.A || e.KeyCode == Keys.R || e.KeyCode == Keys.D || e.KeyCode == Keys.C)
                {
                    m_strKeyDown = e.KeyCode.ToString().ToLower();
                    if ((WinAPI.GetKeyState((int)Keys.CapsLock) & 0x1) > 0 == e.Shift)
                    {
                        m_strKeyDown = m_strKeyDown.ToLower();
                    }
                    else
                    {
                        m_strKeyDown = m_strKeyDown.ToUpper();
                    }
                    if ((rowIndex >= 0 && rowIndex < dtSendFile.Rows.Count) && colIndex == COL_SENTFOLDER)
                    {
                        grdSendFile_KeyPress(grdSendFile, new KeyPressEventArgs(m_strKeyDown.ToCharArray()[0]));
                        m_strKeyDown = e.KeyCode.ToString().ToLower();
                    }
                    return;
                }
            }
            m_strKeyDown = "";

            // Escape closes the dialog here, because grdSendFile_Enter removed the CancelButton
            // while the grid has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                return;
            }

            if (this.grdSendFile.CurrentCell.ColumnNumber < this.tableStyleSendFile.GridColumnStyles.Count)
            {
                // Delete and Backspace clear a cell without entering edit mode: the execute flag
                // becomes false, the folder becomes empty, and the file path is left alone.
                if ((Keys.Delete == e.KeyCode || Keys.Back == e.KeyCode))
                {
                    if (this.grdSendFile.CurrentCell.ColumnNumber == COL_EXECUTE)
                    {
                        this.grdSendFile[this.grdSendFile.CurrentCell] = false;
                    }
                    else if (this.grdSendFile.CurrentCell.ColumnNumber != COL_SENDFILE)
                    {
                        this.grdSendFile[this.grdSendFile.CurrentCell] = "";
                    }
                    return;
                }
            }
            // F2 makes the current text cell editable without simulating a click.
            if (Keys.F2 == e.KeyCode)
            {
                DoEdit(false);
            }
        }
        /// <summary>
        /// Correct Enter Key process
        /// </summary>
        private void grdSendFile_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter moves through file, folder and execute, then on to column 0 of the next row.
            // On the last row's execute cell it stays there and highlights the row. Example: Enter
            // on row 0's execute cell moves to row 1's file cell.
            if ('\r' == e.KeyChar)
            {
                int nRow = grdSendFile.CurrentRowIndex;
                if (this.grdSendFile.CurrentCell.ColumnNumber < COL_EXECUTE)
                {
                    this.grdSendFile.CurrentCell = new DataGridCell(this.grdSendFile.CurrentRowIndex, this.grdSendFile.CurrentCell.ColumnNumber + 1);
                }
                else if (this.grdSendFile.CurrentCell.ColumnNumber == COL_EXECUTE && nRow < dtSendFile.Rows.Count - 1)
                {
                    this.grdSendFile.CurrentCell = new DataGridCell(this.grdSendFile.CurrentRowIndex + 1, 0);
                }
                else
                {
                    this.grdSendFile.CurrentCell = new DataGridCell(this.grdSendFile.CurrentRowIndex, COL_EXECUTE);
                    this.grdSendFile.Select(nRow);
                }
            }
            else if (e.KeyChar >= (Char)Keys.Space && e.KeyChar < 126)
            {
                // A printable character from space up to '}' typed on the folder column sends F2
                // as a WM_KEYDOWN (0x100) to open the editor. It then replaces the editor's text
                // with that character and places the caret after it.
                if (this.grdSendFile.CurrentCell.ColumnNumber == COL_SENTFOLDER)
                {
                    //Begin Editing
                    WinAPI.SendMessage(this.grdSendFile.Handle.ToInt32(), 0x100, (int)Keys.F2, 0);
                    TextColumnStyle tsc = (TextColumnStyle)this.grdSendFile.TableStyles[0].GridColumnStyles[this.grdSendFile.CurrentCell.ColumnNumber];
                    tsc.TextBox.Text = e.KeyChar.ToString();
                    tsc.TextBox.Select(1, 0);
                }
            }
        }
        #endregion
        #region "その他のイベント処理"
        /// <summary>
        /// Saves the current column widths under REGKEY_COLINFO, and FillSendFile reads them back
        /// next time. Failures are shown and the close still goes ahead.
        /// </summary>
        private void FrmSendFile_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Common.SetGridColWidth(grdSendFile, REGKEY_COLINFO);
            }
            catch (Exception ex)
            {
                this.ShowErrMsg(ex.Message);
            }
        }
        /// <summary>
        /// Loads the images for the variable, folder and arrow buttons from IconHandler's file by
        /// resource number. A failure leaves those buttons without images.
        /// </summary>
        private void FrmSendFile_Load(object sender, System.EventArgs e)
        {
            try
            {
                IconHandler fip = new IconHandler(IconHandler.BF_ICON_FILE);
                this.btnEnv1.Image = fip.ImagesFromFile(new IntPtr(123), new System.Drawing.Size(32, 32));
                this.btnEnv2.Image = fip.ImagesFromFile(new IntPtr(126), new System.Drawing.Size(32, 32));
                this.btnEnv3.Image = fip.ImagesFromFile(new IntPtr(127), new System.Drawing.Size(32, 32));
                this.btnEnv4.Image = fip.ImagesFromFile(new IntPtr(118), new System.Drawing.Size(32, 32));
                this.btnEnv5.Image = fip.ImagesFromFile(new IntPtr(103), new System.Drawing.Size(32, 32));
                this.btnFolderBrowser.Image = fip.ImagesFromFile(new IntPtr(115), new System.Drawing.Size(32, 32));
                this.btnUp.Image = fip.ImagesFromFile(new IntPtr(130), new System.Drawing.Size(32, 32));
                this.btnDown.Image = fip.ImagesFromFile(new IntPtr(112), new System.Drawing.Size(32, 32));
            }
            catch (Exception ex)
            {
                ShowErrMsg(ex.Message);
            }
        }
        /// <summary>
        /// 选中表格中值,离开表格后面还有效果
        /// </summary>
        private void grdSendFile_Leave(object sender, System.EventArgs e)
        {
            // When focus leaves while the current row is not highlighted, the chosen rows are
            // highlighted again and the other flags are cleared before the buttons are recomputed.
            // This keeps the chosen set visible after focus is gone.
            int rows = dtSendFile.Rows.Count;
            if (rows > 0)
            {
                int rowIndex = this.grdSendFile.CurrentCell.RowNumber;
                if (rowIndex < 0 || rowIndex >= rows || !this.grdSendFile.IsSelected(rowIndex))
                {
                    if (IsMultiSelect())
                    {
                        this.btnEnv1.Enabled = true;
                        this.btnEnv2.Enabled = true;
                        this.btnEnv3.Enabled = true;
                        this.btnEnv4.Enabled = true;
                        this.btnEnv5.Enabled = true;
                        this.btnFolderBrowser.Enabled = true;
                        this.btnSend.Enabled = true;
                        this.btnUp.Enabled = false;
                        this.btnDown.Enabled = false;
                        this.btnDelFile.Enabled = true;

                        for (int i = 0; i < dtSendFile.Rows.Count; i++)
                        {
                            if (dtSendFile.DefaultView[i][3].Equals(SEL_BE))
                            {
                                SelectRows();
                            }
                            else
                            {
                                dtSendFile.DefaultView[i][3] = SEL_NOT;
                            }
                        }
                        ButtonEnable();
                        return;
                    }
                    for (int i = 0; i < dtSendFile.Rows.Count; i++)
                    {
                        if (dtSendFile.DefaultView[i][3].Equals(SEL_BE))
                        {
                            SelectRows();
                        }
                        else
                        {
                            dtSendFile.DefaultView[i][3] = SEL_NOT;
                        }
                    }
                    ButtonEnable();
                }
                else
                {                    
                    ButtonEnable();
                }
            }

            // Restoring these lets Enter add a file and Esc close the dialog again once the grid
            // is left.
            this.AcceptButton = btnAddFile;
            this.CancelButton = this.btnClose;
        }
        private void btnClose_Click(object sender, System.EventArgs e)//閉じるボタンの処理
        {   
            this.Close();
        }
        #endregion
        
        #region "Override"
        /// <summary>
        /// Button mnemonics work only when the last key press in the grid had Alt held. Otherwise
        /// the character is reported as not handled here.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (this.bAltKeyPress)
            {
                return base.ProcessMnemonic(charCode);
            }
            else
            {
                return false;    
            }
        }
        /// <summary>
        /// Ctrl+A and Ctrl+Shift+A are reported as handled here, so they have no effect anywhere in
        /// the dialog. Every other key goes through the normal processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.A | Keys.Control))
            {
                return true;
            }
            if (keyData == (Keys.A | Keys.Shift | Keys.Control))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Check action
        /// <summary>
        /// If not select item -> selected first Item
        /// If have item -> selected items befor; defaul selected top
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSendFile_Enter(object sender, System.EventArgs e)
        {
            int grdCount = dtSendFile.Rows.Count;
            bool Check = false;

            // Mono はセルの編集ボックスにフォーカスが移る時にもこのイベントを起こす(一覧に入ったのではない)
            if (this.ActiveControl != this.grdSendFile)
                return;
            if (grdCount > 0)
            {
                // While the grid has focus there is no Accept or Cancel button, so Enter and Esc
                // reach the grid's own key handlers. grdSendFile_Leave restores both buttons.
                this.AcceptButton = null;
                this.CancelButton = null;

                for (int i = 0; i < grdCount; i++)
                {
                    if (dtSendFile.DefaultView[i][3].ToString() == SEL_BE)
                    {
                        Check = true;
                        break;
                    }
                }
                // Entering with Shift held, as with Shift+Tab, starts at the execute cell of the
                // last row. Entering with no chosen row starts at the file cell of row 0.
                // Otherwise the existing choice is kept.
                if (Control.ModifierKeys.Equals(Keys.Shift))
                {
                    int nRows = dtSendFile.Rows.Count;
                    grdSendFile.Select(nRows - 1);
                    grdSendFile.CurrentCell = new DataGridCell(nRows - 1, COL_EXECUTE);
                }
                else if(!Check)
                {
                    grdSendFile.Select(0);
                    grdSendFile.CurrentCell = new DataGridCell(0, COL_SENDFILE);
                }
                
                ButtonEnable();
            }
        }
        /// <summary>
        /// Set up arrow function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSendFile_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Releasing the mouse with Ctrl held turns Up and Down off, because a Ctrl click can
            // leave several rows chosen.
            if (Control.ModifierKeys.Equals(Keys.Control)) 
            {
                btnUp.Enabled = false;
                btnDown.Enabled = false;
            }
        }
        #endregion
	}
}
