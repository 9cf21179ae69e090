/*
 * Collects log-search criteria, turns them into a SQL WHERE clause over BF_LOG, and opens
 * FrmLogDisplay with the full select only when a count query with the same clause finds rows. The
 * constructor builds the controls, sets which date inputs are enabled, then loads the product list
 * and the function list. The product combo's index 0 is an "all" entry, so combo index i matches
 * row i-1 of dsProductInfo. Changing the product reloads the function list. The message ID box
 * accepts digits only.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// ログ検索画面です。
	/// </summary>
	public class FrmLogSearch : System.Windows.Forms.Form
	{
		#region コントロール宣言

		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.ComboBox cmbProduct;
		private System.Windows.Forms.CheckBox chkAlert;
		private System.Windows.Forms.CheckBox chkError;
		private System.Windows.Forms.CheckBox chkWarning;
		private System.Windows.Forms.CheckBox chkInfo;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.TextBox txtComputer;
		private System.Windows.Forms.TextBox txtMessageID;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblAccount;
		private System.Windows.Forms.Label lblMessageID;
		private System.Windows.Forms.Label lblMonth;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grpSearchCondition;
		private System.Windows.Forms.ComboBox cmbFunction;
		private System.Windows.Forms.TextBox txtLogContent;
		private System.Windows.Forms.Label lblLogContent;
		private System.Windows.Forms.Label lblFunction;
		private System.Windows.Forms.GroupBox grpSearchSqueeze;
		private System.Windows.Forms.Label lblComputer;
		private System.Windows.Forms.Label lblGroup;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.TextBox txtGroup;
		private System.Windows.Forms.CheckBox chkTrace;
		private System.Windows.Forms.GroupBox grpSearchDate;
		private System.Windows.Forms.Label lblTo;
		private System.Windows.Forms.Label lblFrom;
		private System.Windows.Forms.Label lblDay;
		private System.Windows.Forms.DateTimePicker dtpTo;
		private System.Windows.Forms.DateTimePicker dtpFrom;
		private System.Windows.Forms.NumericUpDown nudDay;
		private System.Windows.Forms.NumericUpDown nudMonth;
		private System.Windows.Forms.RadioButton rdoFromTo;
		private System.Windows.Forms.RadioButton rdoDay;
		private System.Windows.Forms.RadioButton rdoMonth;
		private System.Windows.Forms.RadioButton rdoNoDate;
		/// <summary>
		/// Product rows ordered by PRODUCT_ID. They are filled by SetFormDefault and read by index
		/// in btnOK_Click and SelectCmbFunctionname.
		/// </summary>
		private System.Data.DataSet dsProductInfo;

		/// <summary>
		/// Shared scratch text for the message shown next; each use overwrites it.
		/// </summary>
		private string strMessageContent;
		#endregion

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region "初期化処理"
		/// <summary>
		/// コンストラクタです
		/// </summary>
		public FrmLogSearch()
		{
			//
			// Windows フォーム デザイナに必要です。
			//
			InitializeComponent();

			((TextBox)nudDay.Controls[1]).MaxLength = 2;
			((TextBox)nudMonth.Controls[1]).MaxLength = 2;

			// No radio is checked yet, so this first disables every date input. SetFormDefault
			// then checks rdoNoDate, which raises CheckedChanged and runs UIControl again.
			UIControl();
			SetFormDefault();
		}
		#endregion
	
		/// <summary>
		/// 使用されているリソースに、後処理を実行します。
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.grpSearchCondition = new System.Windows.Forms.GroupBox();
			this.cmbFunction = new System.Windows.Forms.ComboBox();
			this.cmbProduct = new System.Windows.Forms.ComboBox();
			this.txtLogContent = new System.Windows.Forms.TextBox();
			this.lblLogContent = new System.Windows.Forms.Label();
			this.lblFunction = new System.Windows.Forms.Label();
			this.lblProduct = new System.Windows.Forms.Label();
			this.grpSearchSqueeze = new System.Windows.Forms.GroupBox();
			this.lblMessageID = new System.Windows.Forms.Label();
			this.lblAccount = new System.Windows.Forms.Label();
			this.lblUser = new System.Windows.Forms.Label();
			this.lblComputer = new System.Windows.Forms.Label();
			this.lblGroup = new System.Windows.Forms.Label();
			this.lblCategory = new System.Windows.Forms.Label();
			this.txtMessageID = new System.Windows.Forms.TextBox();
			this.txtComputer = new System.Windows.Forms.TextBox();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtGroup = new System.Windows.Forms.TextBox();
			this.chkTrace = new System.Windows.Forms.CheckBox();
			this.chkInfo = new System.Windows.Forms.CheckBox();
			this.chkWarning = new System.Windows.Forms.CheckBox();
			this.chkError = new System.Windows.Forms.CheckBox();
			this.chkAlert = new System.Windows.Forms.CheckBox();
			this.grpSearchDate = new System.Windows.Forms.GroupBox();
			this.lblTo = new System.Windows.Forms.Label();
			this.lblFrom = new System.Windows.Forms.Label();
			this.lblDay = new System.Windows.Forms.Label();
			this.lblMonth = new System.Windows.Forms.Label();
			this.dtpTo = new System.Windows.Forms.DateTimePicker();
			this.dtpFrom = new System.Windows.Forms.DateTimePicker();
			this.nudDay = new System.Windows.Forms.NumericUpDown();
			this.nudMonth = new System.Windows.Forms.NumericUpDown();
			this.rdoFromTo = new System.Windows.Forms.RadioButton();
			this.rdoDay = new System.Windows.Forms.RadioButton();
			this.rdoMonth = new System.Windows.Forms.RadioButton();
			this.rdoNoDate = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpSearchCondition.SuspendLayout();
			this.grpSearchSqueeze.SuspendLayout();
			this.grpSearchDate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudDay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMonth)).BeginInit();
			this.SuspendLayout();
			// 
			// grpSearchCondition
			// 
			this.grpSearchCondition.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.cmbFunction,
																							 this.cmbProduct,
																							 this.txtLogContent,
																							 this.lblLogContent,
																							 this.lblFunction,
																							 this.lblProduct});
			this.grpSearchCondition.Location = new System.Drawing.Point(9, 9);
			this.grpSearchCondition.Name = "grpSearchCondition";
			this.grpSearchCondition.Size = new System.Drawing.Size(423, 98);
			this.grpSearchCondition.TabIndex = 0;
			this.grpSearchCondition.TabStop = false;
			this.grpSearchCondition.Text = "検索条件";
			// 
			// cmbFunction
			// 
			this.cmbFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFunction.Location = new System.Drawing.Point(80, 47);
			this.cmbFunction.Name = "cmbFunction";
			this.cmbFunction.Size = new System.Drawing.Size(200, 20);
			this.cmbFunction.TabIndex = 4;
			// 
			// cmbProduct
			// 
			this.cmbProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProduct.Location = new System.Drawing.Point(80, 24);
			this.cmbProduct.Name = "cmbProduct";
			this.cmbProduct.Size = new System.Drawing.Size(200, 20);
			this.cmbProduct.TabIndex = 2;
			this.cmbProduct.SelectedIndexChanged += new System.EventHandler(this.cmbProduct_SelectedIndexChanged);
			// 
			// txtLogContent
			// 
			this.txtLogContent.Location = new System.Drawing.Point(80, 70);
			this.txtLogContent.MaxLength = 128;
			this.txtLogContent.Name = "txtLogContent";
			this.txtLogContent.Size = new System.Drawing.Size(334, 19);
			this.txtLogContent.TabIndex = 6;
			this.txtLogContent.Text = "";
			// 
			// lblLogContent
			// 
			this.lblLogContent.Location = new System.Drawing.Point(8, 70);
			this.lblLogContent.Name = "lblLogContent";
			this.lblLogContent.Size = new System.Drawing.Size(64, 16);
			this.lblLogContent.TabIndex = 5;
			this.lblLogContent.Text = "ログ内容(&L):";
			this.lblLogContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFunction
			// 
			this.lblFunction.Location = new System.Drawing.Point(8, 47);
			this.lblFunction.Name = "lblFunction";
			this.lblFunction.Size = new System.Drawing.Size(48, 16);
			this.lblFunction.TabIndex = 3;
			this.lblFunction.Text = "機能(&F):";
			this.lblFunction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblProduct
			// 
			this.lblProduct.Location = new System.Drawing.Point(8, 24);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(48, 16);
			this.lblProduct.TabIndex = 1;
			this.lblProduct.Text = "製品(&P):";
			this.lblProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpSearchSqueeze
			// 
			this.grpSearchSqueeze.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.lblMessageID,
																						   this.lblAccount,
																						   this.lblUser,
																						   this.lblComputer,
																						   this.lblGroup,
																						   this.lblCategory,
																						   this.txtMessageID,
																						   this.txtComputer,
																						   this.txtAccount,
																						   this.txtUser,
																						   this.txtGroup,
																						   this.chkTrace,
																						   this.chkInfo,
																						   this.chkWarning,
																						   this.chkError,
																						   this.chkAlert});
			this.grpSearchSqueeze.Location = new System.Drawing.Point(9, 110);
			this.grpSearchSqueeze.Name = "grpSearchSqueeze";
			this.grpSearchSqueeze.Size = new System.Drawing.Size(423, 132);
			this.grpSearchSqueeze.TabIndex = 7;
			this.grpSearchSqueeze.TabStop = false;
			this.grpSearchSqueeze.Text = "絞り込み";
			// 
			// lblMessageID
			// 
			this.lblMessageID.Location = new System.Drawing.Point(207, 84);
			this.lblMessageID.Name = "lblMessageID";
			this.lblMessageID.Size = new System.Drawing.Size(80, 16);
			this.lblMessageID.TabIndex = 22;
			this.lblMessageID.Text = "メッセージID(&S):";
			this.lblMessageID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblAccount
			// 
			this.lblAccount.Location = new System.Drawing.Point(8, 106);
			this.lblAccount.Name = "lblAccount";
			this.lblAccount.Size = new System.Drawing.Size(70, 16);
			this.lblAccount.TabIndex = 18;
			this.lblAccount.Text = "アカウント(&N):";
			this.lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 84);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(70, 16);
			this.lblUser.TabIndex = 16;
			this.lblUser.Text = "ユーザ名(&U):";
			this.lblUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblComputer
			// 
			this.lblComputer.Location = new System.Drawing.Point(207, 62);
			this.lblComputer.Name = "lblComputer";
			this.lblComputer.Size = new System.Drawing.Size(85, 16);
			this.lblComputer.TabIndex = 20;
			this.lblComputer.Text = "コンピュータ(&C):";
			this.lblComputer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblGroup
			// 
			this.lblGroup.Location = new System.Drawing.Point(8, 62);
			this.lblGroup.Name = "lblGroup";
			this.lblGroup.Size = new System.Drawing.Size(70, 16);
			this.lblGroup.TabIndex = 14;
			this.lblGroup.Text = "部署名(&H):";
			this.lblGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCategory
			// 
			this.lblCategory.Location = new System.Drawing.Point(8, 24);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(48, 16);
			this.lblCategory.TabIndex = 8;
			this.lblCategory.Text = "カテゴリ:";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMessageID
			// 
			this.txtMessageID.Location = new System.Drawing.Point(294, 84);
			this.txtMessageID.MaxLength = 10;
			this.txtMessageID.Name = "txtMessageID";
			this.txtMessageID.Size = new System.Drawing.Size(120, 19);
			this.txtMessageID.TabIndex = 23;
			this.txtMessageID.Text = "";
			this.txtMessageID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMessageID_KeyPress);
			this.txtMessageID.TextChanged += new System.EventHandler(this.txtMessageID_TextChanged);
			// 
			// txtComputer
			// 
			this.txtComputer.Location = new System.Drawing.Point(294, 62);
			this.txtComputer.MaxLength = 128;
			this.txtComputer.Name = "txtComputer";
			this.txtComputer.Size = new System.Drawing.Size(120, 19);
			this.txtComputer.TabIndex = 21;
			this.txtComputer.Text = "";
			// 
			// txtAccount
			// 
			this.txtAccount.Location = new System.Drawing.Point(80, 106);
			this.txtAccount.MaxLength = 255;
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(120, 19);
			this.txtAccount.TabIndex = 19;
			this.txtAccount.Text = "";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(80, 84);
			this.txtUser.MaxLength = 40;
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(120, 19);
			this.txtUser.TabIndex = 17;
			this.txtUser.Text = "";
			// 
			// txtGroup
			// 
			this.txtGroup.Location = new System.Drawing.Point(80, 62);
			this.txtGroup.MaxLength = 30;
			this.txtGroup.Name = "txtGroup";
			this.txtGroup.Size = new System.Drawing.Size(120, 19);
			this.txtGroup.TabIndex = 15;
			this.txtGroup.Text = "";
			// 
			// chkTrace
			// 
			this.chkTrace.Location = new System.Drawing.Point(167, 43);
			this.chkTrace.Name = "chkTrace";
			this.chkTrace.Size = new System.Drawing.Size(80, 16);
			this.chkTrace.TabIndex = 13;
			this.chkTrace.Text = "トレース(&T)";
			// 
			// chkInfo
			// 
			this.chkInfo.Location = new System.Drawing.Point(80, 43);
			this.chkInfo.Name = "chkInfo";
			this.chkInfo.Size = new System.Drawing.Size(80, 16);
			this.chkInfo.TabIndex = 12;
			this.chkInfo.Text = "情報(&I)";
			// 
			// chkWarning
			// 
			this.chkWarning.Location = new System.Drawing.Point(257, 24);
			this.chkWarning.Name = "chkWarning";
			this.chkWarning.Size = new System.Drawing.Size(72, 16);
			this.chkWarning.TabIndex = 11;
			this.chkWarning.Text = "警告(&W)";
			// 
			// chkError
			// 
			this.chkError.Location = new System.Drawing.Point(167, 24);
			this.chkError.Name = "chkError";
			this.chkError.Size = new System.Drawing.Size(72, 16);
			this.chkError.TabIndex = 10;
			this.chkError.Text = "エラー(&E)";
			// 
			// chkAlert
			// 
			this.chkAlert.Location = new System.Drawing.Point(80, 24);
			this.chkAlert.Name = "chkAlert";
			this.chkAlert.Size = new System.Drawing.Size(80, 16);
			this.chkAlert.TabIndex = 9;
			this.chkAlert.Text = "アラート(&A)";
			// 
			// grpSearchDate
			// 
			this.grpSearchDate.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.lblTo,
																						this.lblFrom,
																						this.lblDay,
																						this.lblMonth,
																						this.dtpTo,
																						this.dtpFrom,
																						this.nudDay,
																						this.nudMonth,
																						this.rdoFromTo,
																						this.rdoDay,
																						this.rdoMonth,
																						this.rdoNoDate});
			this.grpSearchDate.Location = new System.Drawing.Point(438, 9);
			this.grpSearchDate.Name = "grpSearchDate";
			this.grpSearchDate.Size = new System.Drawing.Size(276, 128);
			this.grpSearchDate.TabIndex = 24;
			this.grpSearchDate.TabStop = false;
			this.grpSearchDate.Text = "検索期間";
			// 
			// lblTo
			// 
			this.lblTo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTo.Location = new System.Drawing.Point(240, 104);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new System.Drawing.Size(24, 16);
			this.lblTo.TabIndex = 11;
			this.lblTo.Text = "まで";
			this.lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblFrom
			// 
			this.lblFrom.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblFrom.Location = new System.Drawing.Point(240, 82);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size(24, 15);
			this.lblFrom.TabIndex = 10;
			this.lblFrom.Text = "から";
			this.lblFrom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblDay
			// 
			this.lblDay.Location = new System.Drawing.Point(192, 57);
			this.lblDay.Name = "lblDay";
			this.lblDay.Size = new System.Drawing.Size(40, 16);
			this.lblDay.TabIndex = 9;
			this.lblDay.Text = "日間";
			this.lblDay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblMonth
			// 
			this.lblMonth.Location = new System.Drawing.Point(192, 38);
			this.lblMonth.Name = "lblMonth";
			this.lblMonth.Size = new System.Drawing.Size(40, 16);
			this.lblMonth.TabIndex = 8;
			this.lblMonth.Text = "ヶ月間";
			this.lblMonth.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// dtpTo
			// 
			this.dtpTo.Location = new System.Drawing.Point(120, 104);
			this.dtpTo.Name = "dtpTo";
			this.dtpTo.Size = new System.Drawing.Size(112, 19);
			this.dtpTo.TabIndex = 32;
			// 
			// dtpFrom
			// 
			this.dtpFrom.Location = new System.Drawing.Point(120, 82);
			this.dtpFrom.Name = "dtpFrom";
			this.dtpFrom.Size = new System.Drawing.Size(112, 19);
			this.dtpFrom.TabIndex = 31;
			// 
			// nudDay
			// 
			this.nudDay.Location = new System.Drawing.Point(120, 60);
			this.nudDay.Maximum = new decimal(new int[] {
															99,
															0,
															0,
															0});
			this.nudDay.Minimum = new decimal(new int[] {
															1,
															0,
															0,
															0});
			this.nudDay.Name = "nudDay";
			this.nudDay.Size = new System.Drawing.Size(64, 19);
			this.nudDay.TabIndex = 29;
			this.nudDay.Value = new decimal(new int[] {
														  1,
														  0,
														  0,
														  0});
			// 
			// nudMonth
			// 
			this.nudMonth.Location = new System.Drawing.Point(120, 38);
			this.nudMonth.Maximum = new decimal(new int[] {
															  99,
															  0,
															  0,
															  0});
			this.nudMonth.Minimum = new decimal(new int[] {
															  1,
															  0,
															  0,
															  0});
			this.nudMonth.Name = "nudMonth";
			this.nudMonth.Size = new System.Drawing.Size(64, 19);
			this.nudMonth.TabIndex = 27;
			this.nudMonth.Value = new decimal(new int[] {
															1,
															0,
															0,
															0});
			// 
			// rdoFromTo
			// 
			this.rdoFromTo.Location = new System.Drawing.Point(10, 82);
			this.rdoFromTo.Name = "rdoFromTo";
			this.rdoFromTo.Size = new System.Drawing.Size(80, 16);
			this.rdoFromTo.TabIndex = 30;
			this.rdoFromTo.Text = "期間(&G)";
			this.rdoFromTo.CheckedChanged += new System.EventHandler(this.rdoFromTo_CheckedChanged);
			// 
			// rdoDay
			// 
			this.rdoDay.Location = new System.Drawing.Point(10, 60);
			this.rdoDay.Name = "rdoDay";
			this.rdoDay.Size = new System.Drawing.Size(80, 16);
			this.rdoDay.TabIndex = 28;
			this.rdoDay.Text = "過去(&D)";
			this.rdoDay.CheckedChanged += new System.EventHandler(this.rdoDay_CheckedChanged);
			// 
			// rdoMonth
			// 
			this.rdoMonth.Location = new System.Drawing.Point(10, 38);
			this.rdoMonth.Name = "rdoMonth";
			this.rdoMonth.Size = new System.Drawing.Size(80, 16);
			this.rdoMonth.TabIndex = 26;
			this.rdoMonth.Text = "過去(&M)";
			this.rdoMonth.CheckedChanged += new System.EventHandler(this.rdoMonth_CheckedChanged);
			// 
			// rdoNoDate
			// 
			this.rdoNoDate.Location = new System.Drawing.Point(10, 19);
			this.rdoNoDate.Name = "rdoNoDate";
			this.rdoNoDate.Size = new System.Drawing.Size(136, 16);
			this.rdoNoDate.TabIndex = 25;
			this.rdoNoDate.TabStop = true;
			this.rdoNoDate.Text = "期間を指定しない(&B)";
			this.rdoNoDate.CheckedChanged += new System.EventHandler(this.rdoNoDate_CheckedChanged);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(534, 219);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 33;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(627, 219);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 34;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmLogSearch
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(721, 248);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpSearchDate);
			this.Controls.Add(this.grpSearchSqueeze);
			this.Controls.Add(this.grpSearchCondition);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmLogSearch";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ログ検索";
			this.grpSearchCondition.ResumeLayout(false);
			this.grpSearchSqueeze.ResumeLayout(false);
			this.grpSearchDate.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudDay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMonth)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region "[OK] ボタンクリック"
		private void btnOK_Click(object sender, System.EventArgs e)
		{

			string strSQL;
			string strWhere;
			string strItem;
			DataRow drTemp;
			DataSet dsTemp;
			FrmLogDisplay frmLogDisplay;
			string strSelectSQL;

			//文字列検索
			string[] tmpStr;
			bool isFirst=true;
			string strSearch;

			//期間の大小チェック
			if (rdoFromTo.Checked)
			{
				// Only the date parts are compared, so From and To on the same day pass. From the
				// 10th to the 9th is rejected, the picker text is reset and focus returns to From.
				if (dtpFrom.Value.Date.CompareTo(dtpTo.Value.Date)>0)
				{
					strMessageContent=Common.GetResourceString("MES_FRMLOGSEARCH_DATESCOPE");
					ShowMessageBox(strMessageContent);
					dtpFrom.ResetText();
					dtpTo.ResetText();
					dtpFrom.Focus();
					return;
				}
			}

			//From以後の文字列を作成する。
			strSQL="select A.UPDATE_TIME, A.DEP_NAME, A.USER_NAME, A.LOGIN_ACCOUNT, A.COMPUTER_NAME, A.PRODUCT_ID," +
				"  A.FUNCTION_NAME, A.CATEGORY_ID, A.MASSEGE_ID, A.MASSEGE" +
				" from BF_LOG as A";

			//Where以後の文字列を作成する。
			strWhere= " 1 <> 0 ";

			//製品区分
			if (cmbProduct.SelectedIndex>0)
			{
				// The combo index minus one gives the dataset row because index 0 is "all
				// products". For example, index 3 reads row 2.
				drTemp=dsProductInfo.Tables[0].Rows[cmbProduct.SelectedIndex-1];
				strWhere+= " and A.PRODUCT_ID='"+drTemp["PRODUCT_ID"].ToString()+"' ";
			}

			//機能
			if (cmbFunction.SelectedIndex>0)
			{
				strWhere+= " and A.FUNCTION_NAME = '"+CAccessDB.SQL_STR(cmbFunction.Text)+"' ";
			}

			//ログ内容
			if (txtLogContent.Text!="")
			{
				// The text is trimmed and split on single spaces. Repeated spaces give empty
				// pieces, which are skipped. Each word adds its own LIKE joined by AND, so all
				// words must appear. "disk  full" gives ["disk","","full"], which makes two
				// conditions.
				tmpStr=CAccessDB.SQL_STR(txtLogContent.Text.Trim()).Split(' ');
				for(int i=0;i<tmpStr.Length;i++)
				{
					strSearch=tmpStr[i];
					if (strSearch!="")
					{
						strWhere+=" and  A.MASSEGE like '%"+strSearch+"%' ";
					}
				}
			}

			// From here isFirst is true once a category has been added, so each later one is
			// prefixed with a comma. With Error and Info checked the clause becomes "A.CATEGORY_ID
			// in ( 1 , 3 )". If none are checked, no category condition is added.
			isFirst=false;
			strItem=	" A.CATEGORY_ID in ( ";
			//カテゴリ
			if (chkAlert.Checked==true)
			{
				strItem+=" 0 ";
				isFirst=true;
			}
			if (chkError.Checked==true)
			{
				strItem+=(isFirst==true? " , " : "");
				strItem+=" 1 ";
				isFirst=true;
			}
			if (chkWarning.Checked==true)
			{
				strItem+=(isFirst==true? " , " : "");
				strItem+=" 2 ";
				isFirst=true;
			}
			if (chkInfo.Checked==true)
			{
				strItem+=(isFirst==true? " , " : "");
				strItem+=" 3 ";
				isFirst=true;
			}
			if (chkTrace.Checked==true)
			{
				strItem+=(isFirst==true? " , " : "");
				strItem+=" 4 ";
				isFirst=true;
			}
			//すべてをオフにした場合はカテゴリで絞り込まない。
			strWhere+=(isFirst==true? " and "+strItem+" ) " : "");


			//部署名
			if (txtGroup.Text!="")
			{
				strWhere+=" and  A.DEP_NAME like '%"+CAccessDB.SQL_STR(txtGroup.Text.Trim())+"%' ";
			}
			//コンピュータ
			if (txtComputer.Text!="")
			{
				strWhere+="  and A.COMPUTER_NAME like '%"+CAccessDB.SQL_STR(txtComputer.Text.Trim())+"%' ";
			}
			//ユーザ名
			if (txtUser.Text!="")
			{
				strWhere+=" and A.USER_NAME like '%"+CAccessDB.SQL_STR(txtUser.Text.Trim())+"%' ";
			}
			//メッセージID
			if (txtMessageID.Text!="")
			{
				// Exact match on the untrimmed text, which holds only digits because of the two
				// handlers below.
				strWhere+=" and A.MASSEGE_ID = '"+CAccessDB.SQL_STR(txtMessageID.Text)+"' ";
			}
			//アカウント
			if (txtAccount.Text!="")
			{
				strWhere+=" and A.LOGIN_ACCOUNT like '%"+CAccessDB.SQL_STR(txtAccount.Text.Trim())+"%' ";
			}

			
			//検索期間で過去の設定があるかどうか
			if (!rdoNoDate.Checked)	
			{
				// Month and Day use SQL Server datediff, which counts calendar boundaries crossed.
				// With 1 month, every row from the start of the previous calendar month matches.
				// The range option converts UPDATE_TIME with style 112 to yyyyMMdd text and
				// compares it as a string against the two picked dates. Both ends are inclusive
				// and cover whole days.
				if (rdoMonth.Checked)
				{
					//SQLに現在の日時から何ヶ月前かの条件を追加する
					strWhere+=" and  datediff(Month,A.UPDATE_TIME,getdate()) <= '"+nudMonth.Value+"' ";
				}
				else if(rdoDay.Checked)
				{
					//SQLに現在の日時から何日前かの条件を追加する
					strWhere+=" and datediff(Day,A.UPDATE_TIME,getdate()) <= '"+nudDay.Value+"' ";
				}
				else if(rdoFromTo.Checked)
				{
					//SQLにから-までの日付比較の条件を追加する
					strWhere+=" and  convert(varchar,A.UPDATE_TIME,112) >= '"+dtpFrom.Value.Date.ToString("yyyyMMdd")+"'"+
						" and convert(varchar,A.UPDATE_TIME,112) <= '"+dtpTo.Value.Date.ToString("yyyyMMdd")+"' ";

				}

			}

			//表示SQLのWHERE句追加
			strSQL+=" where "+strWhere;


			

			//検索結果が0の場合、「該当するログは存在しません」を表示する。
			strSelectSQL="select count(1) from BF_LOG as A where "+ strWhere;

			//表示するデータを取得する
			dsTemp=new DataSet();
			// The count query runs first with the same WHERE clause as strSQL, so the display form
			// is created only when matching rows exist.
			try{
				//カーソルを待機状態に変更する
				Cursor.Current=Cursors.WaitCursor;

				//SQLを実行して結果を格納する
				dsTemp=CAccessDB.Fill(strSelectSQL);
	
			}
			catch(System.Exception ex)
			{
				//SQL実行に異常有りシステムエラーメッセージを表示する
				CAccessDB.ShowErrMsg(this,ex.Message);
				// A failed count shows the error and opens nothing.
				return;
			}

			//「該当するログは存在しません」を表示する。
			if(dsTemp.Tables[0].Rows[0][0].ToString()=="0")
			{
				// The count comes back as the first cell of the first row and is compared as text.
				strMessageContent=Common.GetResourceString("MES_FRMLOGSEARCH_NOSEARCHRESULT");
				ShowMessageBox(strMessageContent);
			}
			else
			{
				//検索結果が1件以上の場合表示する。
 				frmLogDisplay=new FrmLogDisplay(strSQL);
 				// The display form runs the full select itself and is shown only if it reports
 				// that it got the data.
 				if (frmLogDisplay.bGetDataSuccess)
 				{
 					frmLogDisplay.ShowDialog();
 				}
			}

		}
		#endregion

		#region "フォームのデフォルト値設定"
		private void SetFormDefault()
		{
			string strSQL="";

			// The "all products" entry is added before the query, so it exists even if loading
			// fails. Setting index 0 raises SelectedIndexChanged. SelectCmbFunctionname then runs,
			// and at index 0 it does not read dsProductInfo.
			cmbProduct.Items.Add("すべての製品");
			cmbProduct.SelectedIndex=0;
			try
			{
				//カーソルを待機状態に変更する
				Cursor.Current=Cursors.WaitCursor;
				//製品名
				strSQL=" select B.PRODUCT_ID,B.PRODUCT_NAME from BF_PRODUCT_M as B order by B.PRODUCT_ID ";
				// If this throws, dsProductInfo stays unset and only the "all" entry is listed.
				dsProductInfo=CAccessDB.Fill(strSQL);
				foreach (DataRow dr in dsProductInfo.Tables[0].Rows)
				{
					cmbProduct.Items.Add(dr["PRODUCT_NAME"]);
				}
			}
			catch(System.Exception ex)
			{
				//SQL実行に異常有りシステムエラーメッセージを表示する
				CAccessDB.ShowErrMsg(this,ex.Message);
			}

			//機能名
			SelectCmbFunctionname();

			//検索期間（期間を指定しない場合）
			rdoNoDate.Checked=true;

		}
		#endregion

		#region "製品のindexが変更された時"
		/// <summary>
		/// Each product change reloads the functions recorded for that product.
		/// </summary>
		private void cmbProduct_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SelectCmbFunctionname();
		}

		#region "製品の機能名をselectCmdする"
		private void SelectCmbFunctionname()
		{
			// Distinct non-empty function names found in the log table itself, not in a master
			// table.
			string strSQL=" select distinct FUNCTION_NAME from BF_LOG where FUNCTION_NAME <> '' ";
			DataSet dsTemp;
			if (cmbProduct.SelectedIndex>0)
			{
				// The product ID is appended as it is, without quotes.
				strSQL+=" and PRODUCT_ID = "+dsProductInfo.Tables[0].Rows[cmbProduct.SelectedIndex-1]["PRODUCT_ID"].ToString();
			}
			try
			{
				//カーソルを待機状態に変更する
				Cursor.Current=Cursors.WaitCursor;
				dsTemp=CAccessDB.Fill(strSQL);
			}
			catch(System.Exception ex)
			{
				//SQL実行に異常有りシステムエラーメッセージを表示する
				CAccessDB.ShowErrMsg(this,ex.Message);
				// On failure the previous function list is kept unchanged.
				return;
			}
			// The list is rebuilt with "all functions" at index 0 and reselected. In btnOK_Click,
			// index 0 means no function filter.
			cmbFunction.Items.Clear();
			cmbFunction.Items.Add("すべての機能");
			foreach (DataRow dr in dsTemp.Tables[0].Rows)
			{
				cmbFunction.Items.Add(dr[0].ToString());
			}
			cmbFunction.SelectedIndex=0;	
		}
		#endregion
		#endregion

		#region "[キャンセル] ボタンクリック"
		/// <summary>
		/// The Escape key reaches this too, because btnCancel is the form's CancelButton.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();	
	
		}
		#endregion
		

		#region "MessageID 文字チェック"

		/// <summary>
		/// Only digits and backspace are let through. Any other key is marked Handled and never
		/// inserted. Pasted text skips this event and is checked in TextChanged.
		/// </summary>
		private void txtMessageID_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			string aStr = "0123456789\b";
			int iPos;

			iPos = aStr.IndexOf(e.KeyChar);

			if (iPos < 0)
			{
				e.Handled=true;
				return;
			}
		}

		/// <summary>
		/// At the first non-digit it shows the input error, clears the box and refocuses. Clearing
		/// raises TextChanged again with empty text, so the loop does nothing the second time.
		/// </summary>
		private void txtMessageID_TextChanged(object sender, System.EventArgs e)
		{
			string strInput;
			string strAllow;
			int iPos;

			strInput = txtMessageID.Text;

			strAllow = "0123456789";
			for (int i = 0; i < strInput.Length; i++)
			{
				iPos = strAllow.IndexOf(strInput[i]);
				if (iPos < 0)
				{
					txtMessageID.Text = strInput;

					strMessageContent=Common.GetResourceString("MES_COMM_INPUTERR");
					// The "{0}" placeholder in the input-error text is filled with the
					// number-format wording.
					strMessageContent=strMessageContent.Replace("{0}",Common.GetResourceString("MES_COMM_FORMATNUMBER")); 
					ShowMessageBox(strMessageContent);

					txtMessageID.Text = null;
					txtMessageID.Focus();

					break;
				}
			}
		}
		#endregion

		#region "検索期間制御"
		/// <summary>
		/// Each date input is enabled only while its own radio is checked. With rdoNoDate checked,
		/// all of them are disabled.
		/// </summary>
		private void UIControl()
		{
			//検索期間（過去）
			lblMonth.Enabled=nudMonth.Enabled=rdoMonth.Checked;

			//検索期間（過去）
			lblDay.Enabled=nudDay.Enabled=rdoDay.Checked;

			//検索期間（から-まで）
			lblFrom.Enabled=dtpFrom.Enabled=rdoFromTo.Checked;
			lblTo.Enabled=dtpTo.Enabled=rdoFromTo.Checked;
		}

		/// <summary>
		/// CheckedChanged fires on both the radio being unchecked and the one being checked.
		/// Recomputing every Enabled state gives the same result either way.
		/// </summary>
		private void rdoNoDate_CheckedChanged(object sender, System.EventArgs e)
		{
			UIControl();
		}

		private void rdoMonth_CheckedChanged(object sender, System.EventArgs e)
		{
			UIControl();
		}

		private void rdoDay_CheckedChanged(object sender, System.EventArgs e)
		{
			UIControl();
		}

		private void rdoFromTo_CheckedChanged(object sender, System.EventArgs e)
		{
			UIControl();
		}
		#endregion


		#region "メッセージボックスの表示"
		/// <summary>
		/// メッセージボックスを表示します。
		/// </summary>
		private void ShowMessageBox(string strErrMsg)
		{
			// Every message from this form uses the same resource title and a warning icon, and is
			// owned by the form.
			MessageBox.Show(this, strErrMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		#endregion
	}
}
