/*
 * Shows and edits alert notification settings kept in an INI file: whether to send mail and with
 * which server, port, sender, account, password and recipients, and whether to run a file and
 * which one. The nested CAlertSettingInfo reads the file in GetAlertInfo, which the constructor
 * calls before SetAlertInfo copies the values into the controls. On OK, SaveAlertInfo(ref) runs
 * one Get...Info check per field in a fixed order, filling a fresh CAlertSettingInfo and stopping
 * at the first failure. That object's SaveAlertInfo then rewrites the file. The loaded object
 * stays the only source of the mail subject, which has no control on this form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;
using System.IO;

namespace TORTELIO.BFMainUI
{
	public class FrmSetAlertNotice : System.Windows.Forms.Form
	{
		/// <summary>
		/// Settings read at construction; afterwards used only to fill the controls and to carry
		/// the mail subject into the object built on OK.
		/// </summary>
		private CAlertSettingInfo infoAlert = new CAlertSettingInfo();		// 通知設定情報クラス
		/// <summary>
		/// One dialog reused on every file-selection click; its directory and filter are reset on
		/// each click.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog dlgOpen = new OpenFileDialog();
		private System.Windows.Forms.GroupBox grpSetMail;
		private System.Windows.Forms.RadioButton rdoSend;
		private System.Windows.Forms.RadioButton rdoNotSend;
		private System.Windows.Forms.TextBox txtSMTP;
		private System.Windows.Forms.Label lblSMTP;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblMailAddrFrom;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.TextBox txtMailAddrFrom;
		private System.Windows.Forms.GroupBox grpMailAddrTo;
		private System.Windows.Forms.Label lblMailAddrTo;
		private System.Windows.Forms.ListView lsvMailAddrTo;
		private System.Windows.Forms.ColumnHeader colMainAddrTo;
		private System.Windows.Forms.GroupBox grpExeFile;
		private System.Windows.Forms.TextBox txtMailAddrTo;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.RadioButton rdoNotExe;
		private System.Windows.Forms.RadioButton rdoExe;
		private System.Windows.Forms.Button btnSelFile;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtExeFile;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.Label lblAccount;
		private System.ComponentModel.Container components = null;

		public FrmSetAlertNotice()
		{
			// Controls must exist before the settings are loaded and shown below.
			InitializeComponent();

			// アイコン設定
			try
			{
				// Any failure while loading the icon is swallowed, so the form still opens with
				// its default icon.
				IconHandler icons = new IconHandler(IconHandler.BF_ICON_FILE);
				this.Icon = icons.IconsFromFile(new IntPtr(119));
			}
			catch{}

			// 通知設定情報取得
			if (infoAlert.GetAlertInfo() == false)
			{
				// A failed load still falls through to SetAlertInfo, so the user sees whatever
				// values were read, or the field defaults if the file was missing. The message
				// points to the log where GetAlertInfo recorded each bad key. The null owner lets
				// the box appear before the form itself is shown.
				ShowErrMsg(string.Format(Common.GetResourceString("MES_FRMMAIN_CONFFILEERR"), System.Windows.Forms.Application.StartupPath + @"\BarrierFrame.Log"), null);
			}

			// 初期値セット
			SetAlertInfo();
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

		#region Windows Form デザイナ
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.grpSetMail = new System.Windows.Forms.GroupBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.lblAccount = new System.Windows.Forms.Label();
            this.grpMailAddrTo = new System.Windows.Forms.GroupBox();
            this.lsvMailAddrTo = new System.Windows.Forms.ListView();
            this.colMainAddrTo = new System.Windows.Forms.ColumnHeader();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.txtMailAddrTo = new System.Windows.Forms.TextBox();
            this.lblMailAddrTo = new System.Windows.Forms.Label();
            this.txtMailAddrFrom = new System.Windows.Forms.TextBox();
            this.lblMailAddrFrom = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtSMTP = new System.Windows.Forms.TextBox();
            this.lblSMTP = new System.Windows.Forms.Label();
            this.rdoNotSend = new System.Windows.Forms.RadioButton();
            this.rdoSend = new System.Windows.Forms.RadioButton();
            this.grpExeFile = new System.Windows.Forms.GroupBox();
            this.btnSelFile = new System.Windows.Forms.Button();
            this.txtExeFile = new System.Windows.Forms.TextBox();
            this.rdoNotExe = new System.Windows.Forms.RadioButton();
            this.rdoExe = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpSetMail.SuspendLayout();
            this.grpMailAddrTo.SuspendLayout();
            this.grpExeFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpSetMail
            // 
            this.grpSetMail.Controls.Add(this.txtPassword);
            this.grpSetMail.Controls.Add(this.lblPassword);
            this.grpSetMail.Controls.Add(this.txtAccount);
            this.grpSetMail.Controls.Add(this.lblAccount);
            this.grpSetMail.Controls.Add(this.grpMailAddrTo);
            this.grpSetMail.Controls.Add(this.txtMailAddrFrom);
            this.grpSetMail.Controls.Add(this.lblMailAddrFrom);
            this.grpSetMail.Controls.Add(this.txtPort);
            this.grpSetMail.Controls.Add(this.lblPort);
            this.grpSetMail.Controls.Add(this.txtSMTP);
            this.grpSetMail.Controls.Add(this.lblSMTP);
            this.grpSetMail.Controls.Add(this.rdoNotSend);
            this.grpSetMail.Controls.Add(this.rdoSend);
            this.grpSetMail.Location = new System.Drawing.Point(9, 9);
            this.grpSetMail.Name = "grpSetMail";
            this.grpSetMail.Size = new System.Drawing.Size(450, 396);
            this.grpSetMail.TabIndex = 0;
            this.grpSetMail.TabStop = false;
            this.grpSetMail.Text = "メール通知設定";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(233, 162);
            this.txtPassword.MaxLength = 256;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(200, 19);
            this.txtPassword.TabIndex = 11;
            this.txtPassword.Text = "";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(17, 162);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(200, 19);
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = "パスワード(&W)";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAccount
            // 
            this.txtAccount.Location = new System.Drawing.Point(234, 135);
            this.txtAccount.MaxLength = 256;
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(200, 19);
            this.txtAccount.TabIndex = 9;
            this.txtAccount.Text = "";
            // 
            // lblAccount
            // 
            this.lblAccount.Location = new System.Drawing.Point(18, 135);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(200, 19);
            this.lblAccount.TabIndex = 8;
            this.lblAccount.Text = "アカウント名(&I)";
            this.lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpMailAddrTo
            // 
            this.grpMailAddrTo.Controls.Add(this.lsvMailAddrTo);
            this.grpMailAddrTo.Controls.Add(this.btnDel);
            this.grpMailAddrTo.Controls.Add(this.btnAdd);
            this.grpMailAddrTo.Controls.Add(this.txtMailAddrTo);
            this.grpMailAddrTo.Controls.Add(this.lblMailAddrTo);
            this.grpMailAddrTo.Location = new System.Drawing.Point(18, 189);
            this.grpMailAddrTo.Name = "grpMailAddrTo";
            this.grpMailAddrTo.Size = new System.Drawing.Size(416, 198);
            this.grpMailAddrTo.TabIndex = 12;
            this.grpMailAddrTo.TabStop = false;
            this.grpMailAddrTo.Text = "送信先メールアドレス設定(&M)";
            // 
            // lsvMailAddrTo
            // 
            this.lsvMailAddrTo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                             this.colMainAddrTo});
            this.lsvMailAddrTo.FullRowSelect = true;
            this.lsvMailAddrTo.HideSelection = false;
            this.lsvMailAddrTo.Location = new System.Drawing.Point(9, 63);
            this.lsvMailAddrTo.Name = "lsvMailAddrTo";
            this.lsvMailAddrTo.Size = new System.Drawing.Size(396, 126);
            this.lsvMailAddrTo.TabIndex = 4;
            this.lsvMailAddrTo.View = System.Windows.Forms.View.Details;
            this.lsvMailAddrTo.SelectedIndexChanged += new System.EventHandler(this.lsvMailAddrTo_SelectedIndexChanged);
            // 
            // colMainAddrTo
            // 
            this.colMainAddrTo.Text = "メールアドレス";
            this.colMainAddrTo.Width = 392;
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(317, 27);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(88, 23);
            this.btnDel.TabIndex = 3;
            this.btnDel.Text = "削除(&D)";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(224, 27);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(88, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "追加(&A)";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // txtMailAddrTo
            // 
            this.txtMailAddrTo.Location = new System.Drawing.Point(99, 27);
            this.txtMailAddrTo.MaxLength = 256;
            this.txtMailAddrTo.Name = "txtMailAddrTo";
            this.txtMailAddrTo.Size = new System.Drawing.Size(117, 19);
            this.txtMailAddrTo.TabIndex = 1;
            this.txtMailAddrTo.Text = "";
            this.txtMailAddrTo.TextChanged += new System.EventHandler(this.txtMailAddrTo_TextChanged);
            // 
            // lblMailAddrTo
            // 
            this.lblMailAddrTo.Location = new System.Drawing.Point(9, 27);
            this.lblMailAddrTo.Name = "lblMailAddrTo";
            this.lblMailAddrTo.Size = new System.Drawing.Size(90, 19);
            this.lblMailAddrTo.TabIndex = 0;
            this.lblMailAddrTo.Text = "メールアドレス(&X)";
            this.lblMailAddrTo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtMailAddrFrom
            // 
            this.txtMailAddrFrom.Location = new System.Drawing.Point(234, 108);
            this.txtMailAddrFrom.MaxLength = 256;
            this.txtMailAddrFrom.Name = "txtMailAddrFrom";
            this.txtMailAddrFrom.Size = new System.Drawing.Size(200, 19);
            this.txtMailAddrFrom.TabIndex = 7;
            this.txtMailAddrFrom.Text = "";
            // 
            // lblMailAddrFrom
            // 
            this.lblMailAddrFrom.Location = new System.Drawing.Point(18, 108);
            this.lblMailAddrFrom.Name = "lblMailAddrFrom";
            this.lblMailAddrFrom.Size = new System.Drawing.Size(200, 19);
            this.lblMailAddrFrom.TabIndex = 6;
            this.lblMailAddrFrom.Text = "送信元メールアドレス(&E)";
            this.lblMailAddrFrom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtPort
            // 
            this.txtPort.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.txtPort.Location = new System.Drawing.Point(234, 81);
            this.txtPort.MaxLength = 5;
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(200, 19);
            this.txtPort.TabIndex = 5;
            this.txtPort.Text = "";
            this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(18, 81);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(200, 19);
            this.lblPort.TabIndex = 4;
            this.lblPort.Text = "ポート番号(&P)";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtSMTP
            // 
            this.txtSMTP.Location = new System.Drawing.Point(234, 54);
            this.txtSMTP.MaxLength = 256;
            this.txtSMTP.Name = "txtSMTP";
            this.txtSMTP.Size = new System.Drawing.Size(200, 19);
            this.txtSMTP.TabIndex = 3;
            this.txtSMTP.Text = "";
            // 
            // lblSMTP
            // 
            this.lblSMTP.Location = new System.Drawing.Point(18, 54);
            this.lblSMTP.Name = "lblSMTP";
            this.lblSMTP.Size = new System.Drawing.Size(200, 19);
            this.lblSMTP.TabIndex = 2;
            this.lblSMTP.Text = "送信メールサーバー(&SMTP)";
            this.lblSMTP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rdoNotSend
            // 
            this.rdoNotSend.Location = new System.Drawing.Point(234, 18);
            this.rdoNotSend.Name = "rdoNotSend";
            this.rdoNotSend.Size = new System.Drawing.Size(108, 24);
            this.rdoNotSend.TabIndex = 1;
            this.rdoNotSend.Text = "送信しない(&U)";
            this.rdoNotSend.CheckedChanged += new System.EventHandler(this.rdoNotSend_CheckedChanged);
            // 
            // rdoSend
            // 
            this.rdoSend.Location = new System.Drawing.Point(18, 18);
            this.rdoSend.Name = "rdoSend";
            this.rdoSend.Size = new System.Drawing.Size(99, 24);
            this.rdoSend.TabIndex = 0;
            this.rdoSend.Text = "送信する(&O)";
            this.rdoSend.CheckedChanged += new System.EventHandler(this.rdoSend_CheckedChanged);
            // 
            // grpExeFile
            // 
            this.grpExeFile.Controls.Add(this.btnSelFile);
            this.grpExeFile.Controls.Add(this.txtExeFile);
            this.grpExeFile.Controls.Add(this.rdoNotExe);
            this.grpExeFile.Controls.Add(this.rdoExe);
            this.grpExeFile.Location = new System.Drawing.Point(9, 414);
            this.grpExeFile.Name = "grpExeFile";
            this.grpExeFile.Size = new System.Drawing.Size(450, 81);
            this.grpExeFile.TabIndex = 1;
            this.grpExeFile.TabStop = false;
            this.grpExeFile.Text = "実行ファイルの設定";
            // 
            // btnSelFile
            // 
            this.btnSelFile.Location = new System.Drawing.Point(333, 45);
            this.btnSelFile.Name = "btnSelFile";
            this.btnSelFile.Size = new System.Drawing.Size(100, 23);
            this.btnSelFile.TabIndex = 3;
            this.btnSelFile.Text = "ファイル選択(&F)...";
            this.btnSelFile.Click += new System.EventHandler(this.btnSelFile_Click);
            // 
            // txtExeFile
            // 
            this.txtExeFile.Location = new System.Drawing.Point(18, 45);
            this.txtExeFile.MaxLength = 512;
            this.txtExeFile.Name = "txtExeFile";
            this.txtExeFile.Size = new System.Drawing.Size(306, 19);
            this.txtExeFile.TabIndex = 2;
            this.txtExeFile.Text = "";
            // 
            // rdoNotExe
            // 
            this.rdoNotExe.Location = new System.Drawing.Point(234, 18);
            this.rdoNotExe.Name = "rdoNotExe";
            this.rdoNotExe.Size = new System.Drawing.Size(108, 24);
            this.rdoNotExe.TabIndex = 1;
            this.rdoNotExe.Text = "実行しない(&N)";
            this.rdoNotExe.CheckedChanged += new System.EventHandler(this.rdoNotExe_CheckedChanged);
            // 
            // rdoExe
            // 
            this.rdoExe.Location = new System.Drawing.Point(18, 18);
            this.rdoExe.Name = "rdoExe";
            this.rdoExe.Size = new System.Drawing.Size(99, 24);
            this.rdoExe.TabIndex = 0;
            this.rdoExe.Text = "実行する(&J)";
            this.rdoExe.CheckedChanged += new System.EventHandler(this.rdoExe_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(277, 504);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(371, 504);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmSetAlertNotice
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(468, 536);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpExeFile);
            this.Controls.Add(this.grpSetMail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSetAlertNotice";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "アラート通知設定";
            this.grpSetMail.ResumeLayout(false);
            this.grpMailAddrTo.ResumeLayout(false);
            this.grpExeFile.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region コントロールのイベント

		/// <summary>送信するラジオボタン選択処理</summary>
		private void rdoSend_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each radio handler sets its partner to the opposite state. The partner's own event
			// then assigns this button a value it already has, which raises no further
			// CheckedChanged, so the pair settles after one round trip.
			rdoNotSend.Checked = !rdoSend.Checked;
		}

		/// <summary>送信しないラジオボタン選択処理</summary>
		private void rdoNotSend_CheckedChanged(object sender, System.EventArgs e)
		{
			rdoSend.Checked = !rdoNotSend.Checked;
		}

		/// <summary>実行するラジオボタン選択処理</summary>
		private void rdoExe_CheckedChanged(object sender, System.EventArgs e)
		{
			rdoNotExe.Checked = !rdoExe.Checked;
		}

		/// <summary>実行しないラジオボタン選択処理</summary>
		private void rdoNotExe_CheckedChanged(object sender, System.EventArgs e)
		{
			rdoExe.Checked = !rdoNotExe.Checked;
		}

		/// <summary>テキストボックスキーハンドル処理</summary>
		private void txtPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Control characters below 32, such as backspace, and the digits 48 to 57 get through.
			// Space and the symbols 32 to 47 are dropped here.
			if (e.KeyChar >= 32 && e.KeyChar <= 47)			// 記号文字のみ
			{
				e.Handled = true;
			}
			else if (e.KeyChar >= 58)						// 数字、文字以外
			{
				// Everything from 58 up, letters included, is dropped as well. GetPortInfo parses
				// and range-checks the value in any case.
				e.Handled = true;
			}
		}

		/// <summary>テキストボックス変更イベント処理</summary>
		private void txtMailAddrTo_TextChanged(object sender, System.EventArgs e)
		{
			// 同一アドレスが追加できないように
			bool bEnable = true;
			string strMailAddr = txtMailAddrTo.Text.Trim();

			if (strMailAddr.Length <= 0)
			{
				bEnable = false;
			}
			else
			{
				for (int i=0; i<lsvMailAddrTo.Items.Count; i++)
				{
					if (strMailAddr.ToUpper().Equals(lsvMailAddrTo.Items[i].Text.Trim().ToUpper()))
					{
						bEnable = false;
						break;
					}
				}
			}

			btnAdd.Enabled = bEnable;
		}

		/// <summary>リスト選択変更イベント</summary>
		private void lsvMailAddrTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Delete is enabled exactly while at least one row is selected. The list keeps the
			// ListView default for MultiSelect, so several rows can be selected at once.
			int n = lsvMailAddrTo.SelectedItems.Count;
			if (n <= 0)
			{
				btnDel.Enabled = false;
			}
			else
			{
				btnDel.Enabled = true;
			}
		}

		#endregion

		#region ボタンイベント

		/// <summary>「ファイル選択」ボタン押下処理</summary>
		private void btnSelFile_Click(object sender, System.EventArgs e)
		{
			// ファイルオープンダイアログを表示する
			dlgOpen.InitialDirectory = System.Windows.Forms.Application.StartupPath;			// 実行ファイル位置をデフォルトにセット
			// Uses a single all-files filter; FilterIndex is 1-based, so 1 selects it.
			dlgOpen.Filter = Common.GetResourceString("IDS_COMM_ALLFILE") + " (*.*)|*.*";
			dlgOpen.FilterIndex = 1;			// 最初から選択状態にする
			if (dlgOpen.ShowDialog(this).Equals(DialogResult.OK))
			{
				// The chosen path is wrapped in double quotes. Those quotes are stored with it and
				// count toward the length check in GetRunPathInfo.
				txtExeFile.Text = "\"" + dlgOpen.FileName + "\"";	// ダイアログで選択したファイル
			}
		}

		/// <summary>「追加」ボタン押下処理</summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// アドレス取得
			string strAddr = txtMailAddrTo.Text.Trim();
			// The value from DataCheck.GetByteLength, not the string length, is compared against
			// the box's MaxLength of 256.
			int l = DataCheck.GetByteLength(strAddr);

			// 追加可能かチェック
			if (l > txtMailAddrTo.MaxLength)
			{
				// Each rejection keeps the typed text and returns focus to the box so it can be
				// corrected.
				ShowWarnMsg(string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtMailAddrTo.MaxLength), this);
				txtMailAddrTo.Focus();
				return;
			}
			else if (DataCheck.CheckMailAddr(strAddr) == false)
			{
				ShowWarnMsg(Common.GetResourceString("MES_FRMSETALERT_MAILTOERR"), this);
				txtMailAddrTo.Focus();
				return;
			}

			// 追加
			lsvMailAddrTo.Items.Add(strAddr);
			// Selecting, focusing and scrolling to the new last row raises SelectedIndexChanged,
			// which enables Delete.
			lsvMailAddrTo.SelectedItems.Clear();
			int n = lsvMailAddrTo.Items.Count - 1;
			lsvMailAddrTo.Items[n].Selected = true;
			lsvMailAddrTo.Items[n].Focused = true;
			lsvMailAddrTo.Items[n].EnsureVisible();

			// Add is disabled because the text now matches a listed address, the same result
			// txtMailAddrTo_TextChanged would reach.
			btnAdd.Enabled = false;
			txtMailAddrTo.Focus();
		}

		/// <summary>「削除」ボタン押下処理</summary>
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			// Indexes are copied first because removing items changes SelectedItems while it is
			// being walked.
			ArrayList v = new ArrayList();
			for (int i=0; i<lsvMailAddrTo.SelectedItems.Count; i++)
			{
				v.Add(lsvMailAddrTo.SelectedItems[i].Index);
			}
			v.Sort();

			// Removing from the highest index down keeps the lower indexes valid. With rows 1 and
			// 3 selected, row 3 goes first, then row 1; ascending removal would hit the old row 4
			// on the second pass.
			for (int k=v.Count-1; k>=0; k--)
			{
				lsvMailAddrTo.Items.RemoveAt((int)v[k]);
			}

			// Re-runs the duplicate check, so Add becomes available again if the typed address was
			// among the removed rows.
			txtMailAddrTo_TextChanged(null, null);
			lsvMailAddrTo.Focus();
		}

		/// <summary>「OK」ボタン押下処理</summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// 正しい入力かどうかチェック
			CAlertSettingInfo infoTemp = new CAlertSettingInfo();
			// The checks write into a fresh object rather than infoAlert, so a rejected entry
			// leaves the loaded settings untouched. A false result has already shown its warning.
			if (SaveAlertInfo(ref infoTemp) == false)
				return;

			// データを保存
			string strErr = infoTemp.SaveAlertInfo();
			// An empty string means every write succeeded. Otherwise the dialog stays open and
			// shows the exception text after the message.
			if (strErr.Length > 0)
			{
				ShowErrMsg(Common.GetResourceString("MES_FRMLOGDELCONDITION_WRITECONFERR") + "\n" + strErr, this);
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// 入力された情報が正しいかどうかチェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool SaveAlertInfo(ref CAlertSettingInfo infoTemp)
		{
			// The flag is stored as 1 or 0, the only values GetAlertInfo accepts on reload.
			infoTemp.nMailFlg = (rdoSend.Checked == true) ? 1 : 0;

			// The checks run top to bottom through the form and stop at the first failure, so only
			// one warning appears and focus lands on the first bad field.
			if (GetSMTPInfo(ref infoTemp) == false)			return false;
			if (GetPortInfo(ref infoTemp) == false)			return false;
			if (GetMailFromInfo(ref infoTemp) == false)		return false;
			// The subject has no control here, so the value read from the file is carried over
			// unchanged.
			infoTemp.strMailSubject  = infoAlert.strMailSubject;
			if (GetAccountInfo(ref infoTemp) == false)		return false;
			if (GetPasswordInfo(ref infoTemp) == false)		return false;
			if (GetMailToInfo(ref infoTemp) == false)		return false;

			// The run-file settings are checked after the mail settings, even when mail is off.
			infoTemp.nRunFlag = (rdoExe.Checked == true) ? 1 : 0;
			if (GetRunPathInfo(ref infoTemp) == false)		return false;

			// 正しい入力
			return true;
		}

		/// <summary>
		/// 送信サーバー情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetSMTPInfo(ref CAlertSettingInfo infoTemp)
		{
			string strSMTP = txtSMTP.Text.Trim();
			string strErrMsg = "";

			// 必須入力チェック
			if (rdoSend.Checked == true && strSMTP.Length <= 0)
			{
				// The server is required only when sending is chosen. When mail is off, an empty
				// value passes and is saved as empty.
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTNULL"), Common.GetResourceString("MES_FRMSETALERT_MAILSVR"));
			}
			else if (DataCheck.GetByteLength(strSMTP) > txtSMTP.MaxLength)
			{
				// Otherwise the value from DataCheck.GetByteLength must not exceed the box's
				// MaxLength.
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtSMTP.MaxLength);
			}


			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtSMTP.Focus();
				return false;
			}

			infoTemp.strSMTP = strSMTP;
			return true;
		}

		/// <summary>
		/// ポート番号情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetPortInfo(ref CAlertSettingInfo infoTemp)
		{
			string strPort = txtPort.Text.Trim();
			string strErrMsg = "";

			// 必須入力チェック
			if (rdoSend.Checked == true && strPort.Length <= 0)
			{
				// The port is required only when sending, but a value typed while mail is off is
				// still range-checked below.
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTNULL"), Common.GetResourceString("MES_FRMSETALERT_PORTNO"));
			}
			else if (strPort.Length > 0)
			{
				int num = -1;

				try
				{
					// A parse failure leaves num at -1, below MIN_PORT, so non-numeric text fails
					// the range test. For example, "70000" parses but exceeds MAX_PORT 65535.
					num = Int32.Parse(strPort);
				}
				catch{}

				if (num < CAlertSettingInfo.MIN_PORT || num > CAlertSettingInfo.MAX_PORT)
				{
					strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTERR"), Common.GetResourceString("MES_FRMSETALERT_PORT"));
				}
			}

			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtPort.Focus();
				return false;
			}

			// The trimmed text is kept, not the parsed number, so "080" is saved as typed.
			infoTemp.strPort = strPort;
			return true;
		}

		/// <summary>
		/// 送信元メールアドレス情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetMailFromInfo(ref CAlertSettingInfo infoTemp)
		{
			string strMailFrom = txtMailAddrFrom.Text.Trim();
			string strErrMsg = "";

			// 必須入力チェック
			if (rdoSend.Checked == true && strMailFrom.Length <= 0)
			{
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTNULL"), Common.GetResourceString("MES_FRMSETALERT_MAILFROM"));
			}
			else if (DataCheck.GetByteLength(strMailFrom) > txtMailAddrFrom.MaxLength)
			{
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtMailAddrFrom.MaxLength);
			}
			else if (strMailFrom.Length > 0 && DataCheck.CheckMailAddr(strMailFrom) == false)
			{
				// The format is checked only for non-empty input, so an empty sender passes when
				// mail is off.
				strErrMsg = Common.GetResourceString("MES_FRMSETALERT_MAILFROMERR");
			}


			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtMailAddrFrom.Focus();
				return false;
			}

			infoTemp.strMailFrom = strMailFrom;
			return true;
		}

		/// <summary>
		/// アカウント名情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetAccountInfo(ref CAlertSettingInfo infoTemp)
		{
			string strAccount = txtAccount.Text.Trim();
			string strErrMsg = "";

			// 入力チェック
			if (strAccount.Length > 0)
			{
				// The account name is optional even when sending. Only non-empty text is checked,
				// first for length and then with CheckAccountName.
				if (DataCheck.GetByteLength(strAccount) > txtAccount.MaxLength)
				{
					strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtAccount.MaxLength);
				}
				else if (DataCheck.CheckAccountName(strAccount) == false)
				{
					strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTERR"), Common.GetResourceString("MES_COMM_FORMATACCOUNT"));
				}
			}

			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtAccount.Focus();
				return false;
			}

			infoTemp.strAccount = strAccount;
			return true;
		}

		/// <summary>
		/// パスワード情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetPasswordInfo(ref CAlertSettingInfo infoTemp)
		{
			// The password is not trimmed, so leading and trailing spaces are saved as typed.
			string strPassword = txtPassword.Text;
			string strErrMsg   = "";

			// 入力長チェック
			if (strPassword.Length > 0 && DataCheck.GetByteLength(strPassword) > txtPassword.MaxLength)
			{
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtPassword.MaxLength);
			}

			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtPassword.Focus();
				return false;
			}

			infoTemp.strPassword = strPassword;
			return true;
		}

		/// <summary>
		/// 送信先メールアドレス情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetMailToInfo(ref CAlertSettingInfo infoTemp)
		{
			string strErrMsg  = "";
			int    nMailToNum = lsvMailAddrTo.Items.Count;

			// 必須入力チェック
			if (rdoSend.Checked == true && nMailToNum <= 0)
			{
				// At least one recipient is required only when sending.
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTNULL"), Common.GetResourceString("MES_FRMSETALERT_MAILTO"));
			}

			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtMailAddrTo.Focus();
				return false;
			}

			// infoTemp is new, so lstMailTo starts empty. Addresses are appended in list order,
			// which becomes MAILTO1, MAILTO2 and so on when saved.
			infoTemp.nMailToCount = nMailToNum;
			for (int i=0; i<nMailToNum; i++)
			{
				infoTemp.lstMailTo.Add(lsvMailAddrTo.Items[i].Text);
			}

			return true;
		}

		/// <summary>
		/// 実行ファイル情報チェック
		/// </summary>
		/// <param name="infoTemp">入力された情報格納クラス</param>
		private bool GetRunPathInfo(ref CAlertSettingInfo infoTemp)
		{
			string strRunPath = txtExeFile.Text.Trim();
			string strErrMsg = "";

			// 必須入力チェック
			if (rdoExe.Checked == true && strRunPath.Length <= 0)
			{
				// The file path is required only when running a file is chosen.
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTNULL"), Common.GetResourceString("MES_FRMSETALERT_EXEFILE"));
			}
			else if (DataCheck.GetByteLength(strRunPath) > txtExeFile.MaxLength)
			{
				strErrMsg = string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), txtExeFile.MaxLength);
			}


			if (strErrMsg.Length > 0)
			{
				ShowWarnMsg(strErrMsg, this);
				txtExeFile.Focus();
				return false;
			}

			infoTemp.strRunPath = strRunPath;
			return true;
		}

		/// <summary>
		/// 警告表示
		/// </summary>
		/// <param name="strMsg">警告メッセージ</param>
		/// <param name="win">アクティブとするウィンドウ</param>
		private void ShowWarnMsg(string strMsg, System.Windows.Forms.IWin32Window win)
		{
			// Both message helpers share the resource title and differ only in icon; the window
			// argument becomes the box's owner.
			System.Windows.Forms.MessageBox.Show(win, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
		}

		/// <summary>
		/// エラー表示
		/// </summary>
		private void ShowErrMsg(string strMsg, System.Windows.Forms.IWin32Window win)
		{
			System.Windows.Forms.MessageBox.Show(win, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}

		/// <summary>「キャンセル」ボタン押下処理</summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closes without saving. This button is also the form's CancelButton, so pressing Esc
			// ends up here too.
			Close();
		}

		#endregion

		#region プライベート関数

		/// <summary>
		/// 情報表示
		/// </summary>
		private void SetAlertInfo()
		{
			// Any nonzero flag counts as sending, though GetAlertInfo has already forced values
			// other than 0 and 1 back to 0.
			bool bSend = (infoAlert.nMailFlg == 0) ? false : true;
			rdoSend.Checked = bSend;
			// Both buttons are set explicitly rather than relying on the CheckedChanged pairing.
			rdoNotSend.Checked = !bSend;

			txtSMTP.Text		= infoAlert.strSMTP;
			txtPort.Text		= infoAlert.strPort;
			txtMailAddrFrom.Text= infoAlert.strMailFrom;
			txtAccount.Text		= infoAlert.strAccount;
			txtPassword.Text	= infoAlert.strPassword;
			// The entry box starts empty. Add and Delete are disabled at the end because there is
			// nothing to add and no row is selected yet.
			txtMailAddrTo.Text	= "";

			lsvMailAddrTo.Items.Clear();
			// The list is filled only from recipients that GetAlertInfo accepted; entries it
			// rejected are not shown and will not be saved again.
			for (int i=0; i<infoAlert.lstMailTo.Count; i++)
			{
				lsvMailAddrTo.Items.Add(infoAlert.lstMailTo[i].ToString());
			}

			bool bExe = (infoAlert.nRunFlag == 0) ? false : true;
			rdoExe.Checked = bExe;
			rdoNotExe.Checked = !bExe;
			txtExeFile.Text = infoAlert.strRunPath;

			btnAdd.Enabled = false;
			btnDel.Enabled = false;
		}

		#endregion

		/// <summary>
		/// 通知設定情報クラス
		/// </summary>
		public class CAlertSettingInfo
		{
			// INIファイル情報
			private string FILE_ALERTSET = CAccessFile.PATH_SETTING + @"\BFMailAddress.ini";	// 通知設定ファイル名

			/// <summary>
			/// The file holds three sections. The first has the send flag and sender data, the
			/// second has the recipients as NUM plus MAILTO1..MAILTOn, and the third has the run
			/// flag and run path.
			/// </summary>
			private const string FILE_SEC_FROMINFO    = "MAIL_FROM_INFO";						// 送信元の情報セクション
			private const string FILE_SEC_TOINFO      = "MAIL_TO_INFO";							// 送信先の情報セクション
			private const string FILE_SEC_RUNMODULE   = "RUN_MODULE";							// 実行モジュール情報セクション

			private const string FILE_KEY_MAILFLG     = "SEND_MAIL_FLG";						// メール通知フラグキー
			private const string FILE_KEY_SMTP        = "SMTP";									// 送信サーバーキー
			private const string FILE_KEY_PORT        = "PORT_NUMBER";							// ポート番号キー
			private const string FILE_KEY_MAILFROM    = "MAIL_FROM";							// 送信元メールアドレスキー
			private const string FILE_KEY_SUBJECT     = "MAIL_SUBJECT";							// 件名キー
			private const string FILE_KEY_ACCOUNT     = "MAIL_ACCOUNT";							// アカウント名キー
			private const string FILE_KEY_PASSWORD    = "MAIL_PASSWORD";						// パスワードキー
			private const string FILE_KEY_NUM         = "NUM";									// 送信先数キー
			private const string FILE_KEY_MAILTO      = "MAILTO";								// 送信先メールアドレスキー
			private const string FILE_KEY_RUNFLG      = "RUN_FILE_FLAG";						// 実行するフラグキー
			private const string FILE_KEY_RUNPATH     = "RUN_FILE_FULLPATH";					// 実行ファイル名（フルパス）キー

			/// <summary>
			/// Inclusive bounds used by both the form and GetAlertInfo. Because parse failures
			/// become -1, any unparsable port falls below MIN_PORT.
			/// </summary>
			public const int MAX_PORT				  = 65535;									// ポート最大値
			public const int MIN_PORT				  = 0;										// ポート最小値

			// 外部からアクセス可能なメンバ
			public int	  nMailFlg		= 0;													// メール通知フラグ
			public string strSMTP		= "";													// 送信サーバー
			public string strPort		= "";													// ポート番号
			public string strMailFrom	= "";													// 送信元メールアドレス
			public string strMailSubject= "";													// 件名
			public string strAccount	= "";													// アカウント名
			public string strPassword	= "";													// パスワード
			/// <summary>
			/// Read from NUM on load. On save it sets how many MAILTOn keys are written, so it must
			/// match lstMailTo.Count.
			/// </summary>
			public int	  nMailToCount	= 0;													// 送信先メールアドレス数
			public ArrayList lstMailTo  = new ArrayList();										// 送信先メールアドレスリスト
			public int	  nRunFlag		= 0;													// 実行ファイル指定フラグ
			public string strRunPath	= "";													// 実行ファイル（フルパス）


			/// <summary>通知設定情報取得</summary>
			public bool GetAlertInfo()
			{
				// Each problem is logged with CProfile.WriteErrLog and makes the result false, but
				// reading continues. One call therefore logs every bad key and leaves all readable
				// values in the fields.
				bool bRet = true;

				if (File.Exists(FILE_ALERTSET))
				{
					// ファイルが存在している場合
					try
					{
						// メール通知フラグ
						nMailFlg = CProfile.GetValueInt(FILE_SEC_FROMINFO, FILE_KEY_MAILFLG, FILE_ALERTSET);
						// Flags outside 0 and 1 are reset to 0, so the rest of the load treats
						// mail as off.
						if (nMailFlg != 0 && nMailFlg != 1)
						{
							nMailFlg = 0;
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_MAILFLG);
							bRet = false;
						}
							
						// 送信サーバー
						strSMTP = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_SMTP, FILE_ALERTSET);
						// Required-value checks apply only while mail is on.
						if ((nMailFlg != 0) && (strSMTP.Length <= 0))
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_SMTP);
							bRet = false;
						}

						// ポート番号
						strPort = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_PORT, FILE_ALERTSET);
						if ((nMailFlg != 0) && (strPort.Length <= 0))
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_PORT);
							bRet = false;
						}
						else if (strPort.Length > 0)
						{
							int num = -1;

							try
							{
								// Same rule as GetPortInfo: unparsable text leaves -1 and fails
								// the range check.
								num = Int32.Parse(strPort);
							}
							catch{}

							if (num < MIN_PORT || num > MAX_PORT)
							{
								CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_PORT);
								bRet = false;
							}
						}

						// 送信元メールアドレス
						strMailFrom = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_MAILFROM, FILE_ALERTSET);
						if ((nMailFlg != 0) && (strMailFrom.Length <= 0))
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_MAILFROM);
							bRet = false;
						}
						else if (strMailFrom.Length > 0 && DataCheck.CheckMailAddr(strMailFrom) == false)
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_FROMINFO + "\\" + FILE_KEY_MAILFROM);
							bRet = false;
						}
						
						// 件名
						strMailSubject = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_SUBJECT, FILE_ALERTSET);

						// アカウント名
						strAccount = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_ACCOUNT, FILE_ALERTSET);

						// パスワード
						strPassword = CProfile.GetValueString(FILE_SEC_FROMINFO, FILE_KEY_PASSWORD, FILE_ALERTSET);
						
						// 送信先メールアドレス数
						nMailToCount = CProfile.GetValueInt(FILE_SEC_TOINFO, FILE_KEY_NUM, FILE_ALERTSET);

						// 送信先メールアドレスリスト
						for (int i=0; i<nMailToCount; i++)
						{
							// Keys are numbered from 1, so NUM=2 reads MAILTO1 and MAILTO2.
							string strKey  = FILE_KEY_MAILTO + (i + 1).ToString();
							string strDest = CProfile.GetValueString(FILE_SEC_TOINFO, strKey, FILE_ALERTSET).Trim();

							// An empty entry is an error only while mail is on. When mail is off
							// the entry is skipped, though the count check below still reports the
							// shortfall.
							if (nMailFlg != 0 && strDest.Length <= 0)
							{
								// 記載がない場合
								CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_TOINFO + "\\" + strKey);
								bRet = false;
							}
							else if (strDest.Length > 0)
							{
								// 指定したメールアドレスが不正もしくは重複アドレスの場合
								if ((strDest.Length > 256)
									|| (DataCheck.CheckMailAddr(strDest) == false)
									|| (lstMailTo.IndexOf(strDest) >= 0))
								{
									// Entries over 256 characters, malformed, or already in the
									// list are logged and left out of lstMailTo.
									CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_TOINFO + "\\" + strKey);
									bRet = false;
								}
								else
								{
									lstMailTo.Add(strDest);
								}
							}
						}

						// This catches both a missing count while sending and any skipped or
						// rejected entry. For example, NUM=3 with MAILTO2 repeating MAILTO1 leaves
						// two addresses, so NUM is logged as well.
						if (((nMailFlg != 0) && (nMailToCount <= 0)) || (nMailToCount != lstMailTo.Count))
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_TOINFO + "\\" + FILE_KEY_NUM);
							bRet = false;
						}

						// 実行するかどうか
						nRunFlag = CProfile.GetValueInt(FILE_SEC_RUNMODULE, FILE_KEY_RUNFLG, FILE_ALERTSET);
						// Same rule as the mail flag: values other than 0 and 1 become 0 and are
						// logged.
						if (nRunFlag != 0 && nRunFlag != 1)
						{
							nRunFlag = 0;
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_RUNMODULE + "\\" + FILE_KEY_RUNFLG);
							bRet = false;
						}

						// 実行ファイル（フルパス）
						strRunPath = CProfile.GetValueString(FILE_SEC_RUNMODULE, FILE_KEY_RUNPATH, FILE_ALERTSET);
						if (nRunFlag != 0 && strRunPath.Length <= 0)
						{
							CProfile.WriteErrLog(FILE_ALERTSET, FILE_SEC_RUNMODULE + "\\" + FILE_KEY_RUNPATH);
							bRet = false;
						}
					}
					catch (Exception e)
					{
						// データの取得失敗
						CProfile.WriteErrLog(FILE_ALERTSET, e.Message);
						// An exception from any read skips the remaining reads; fields already set
						// keep their values.
						bRet = false;
					}
				}
				else
				{
					// ファイルが存在しない場合
					CProfile.WriteErrLog(FILE_ALERTSET, Common.GetResourceString("MES_FRMSETALERT_NOFILE"));
					// A missing file is logged and reported, and all fields stay at their
					// defaults.
					bRet = false;
				}

				return bRet;
			}

			/// <summary>
			/// 通知設定ファイルの書き込み
			/// </summary>
			/// <returns>結果 OK:"" Error:エラー原因</returns>
			public string SaveAlertInfo()
			{
				// Returns the first exception message, or an empty string on success.
				string strErr = "";

				// ディレクトリがない場合は作成
				if (!Directory.Exists(CAccessFile.PATH_SETTING))
				{
					// Builds the folder chain from the full file path one segment at a time. With
					// X:\a\b\BFMailAddress.ini the segments are X:, a, b and the file name. Each
					// pass checks the prefix built so far before appending the next segment, so
					// X:, X:\a and X:\a\b are checked or created, and the file name itself never
					// becomes a directory.
					string[] strPath = FILE_ALERTSET.Split(new char[]{'\\'});
					string strIns = strPath[0];
					for (int i=1; i<strPath.Length; i++)
					{
						try
						{
							if (!Directory.Exists(strIns))
							{
								Directory.CreateDirectory(strIns);
							}
						}
						catch (Exception e)
						{
							strErr = e.Message;
							return strErr;
						}

						strIns = strIns + "\\" + strPath[i];
					}
				}

				// セクション削除
				try
				{
					// Sections are erased before they are rewritten so that keys from an earlier
					// save cannot linger.
					CProfile.EraseSection(null,				FILE_ALERTSET);
					CProfile.EraseSection(FILE_SEC_FROMINFO,FILE_ALERTSET);

					CProfile.SetValueInt(   FILE_SEC_FROMINFO, FILE_KEY_MAILFLG,  nMailFlg,			FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_SMTP,     strSMTP,			FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_PORT,     strPort,			FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_MAILFROM, strMailFrom,		FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_SUBJECT,  strMailSubject,	FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_ACCOUNT,  strAccount,		FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_FROMINFO, FILE_KEY_PASSWORD, strPassword,		FILE_ALERTSET);

					// Clearing the recipients first matters when the list shrinks: saving two
					// addresses over three would otherwise leave the old MAILTO3 behind.
					CProfile.EraseSection(FILE_SEC_TOINFO,	FILE_ALERTSET);

					CProfile.SetValueInt(   FILE_SEC_TOINFO,   FILE_KEY_NUM,    nMailToCount,		FILE_ALERTSET);
					// Writes exactly nMailToCount entries taken from lstMailTo, so the count and
					// the list must agree.
					for (int i=0; i<nMailToCount; i++)
					{
						CProfile.SetValueString(FILE_SEC_TOINFO, FILE_KEY_MAILTO + (i + 1).ToString(), lstMailTo[i].ToString(), FILE_ALERTSET);
					}

					CProfile.EraseSection(FILE_SEC_RUNMODULE,FILE_ALERTSET);

					CProfile.SetValueInt(   FILE_SEC_RUNMODULE, FILE_KEY_RUNFLG,  nRunFlag,			FILE_ALERTSET);
					CProfile.SetValueString(FILE_SEC_RUNMODULE, FILE_KEY_RUNPATH, strRunPath,		FILE_ALERTSET);
				}
				catch (Exception e)
				{
					// ディレクトリ、ファイルの作成失敗
					strErr = e.Message;
				}

				return strErr;
			}
		}
	}
}
