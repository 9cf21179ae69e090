/*
 * Edits the data source name, user ID and password kept under the BarrierFrame registry key. Main
 * starts the form only when it creates the named mutex, and the constructor fills the three text
 * boxes from the registry. The connect-test and OK buttons apply the same checks: a non-blank DSN
 * and user ID, then a byte-length limit. The test opens FrmDBSetPro modally with the current text,
 * while OK writes the trimmed values back and closes; Cancel closes without writing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using TORTELIO.BFDBConnect.Comm;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFDBConnect
{
	/// <summary>
	/// Summary description for FrmDBConnect.
	/// </summary>
	public class FrmDBConnect : Form
	{
		private System.Windows.Forms.Label lblDSNName;
		private System.Windows.Forms.Label lblDBUserID;
		private System.Windows.Forms.Label lblDBPWD;
		private System.Windows.Forms.TextBox txtDSNName;
		private System.Windows.Forms.TextBox txtDBUserID;
		private System.Windows.Forms.TextBox txtDBPWD;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Held in a static field so the mutex stays referenced for as long as the process runs the
		/// form.
		/// </summary>
		private static Mutex m;
		private string strDSNName = null;
		private string strDBUserID = null;
		private string strDBPassword = null;
		private const string REG_PATH	= "SOFTWARE\\TORTELIO\\BarrierFrame\\";
		private const int MAX_INPUT_LENGTH = 255;
		private System.ComponentModel.Container components = null;

		public FrmDBConnect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, since it writes into the text boxes created there.
			GetDSNConnectInfo();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDSNName = new System.Windows.Forms.Label();
			this.lblDBUserID = new System.Windows.Forms.Label();
			this.lblDBPWD = new System.Windows.Forms.Label();
			this.txtDSNName = new System.Windows.Forms.TextBox();
			this.txtDBUserID = new System.Windows.Forms.TextBox();
			this.txtDBPWD = new System.Windows.Forms.TextBox();
			this.btnConnect = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDSNName
			// 
			this.lblDSNName.Location = new System.Drawing.Point(8, 8);
			this.lblDSNName.Name = "lblDSNName";
			this.lblDSNName.Size = new System.Drawing.Size(96, 16);
			this.lblDSNName.TabIndex = 0;
			this.lblDSNName.Text = "データソース名(&D):";
			this.lblDSNName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDBUserID
			// 
			this.lblDBUserID.Location = new System.Drawing.Point(8, 32);
			this.lblDBUserID.Name = "lblDBUserID";
			this.lblDBUserID.Size = new System.Drawing.Size(96, 20);
			this.lblDBUserID.TabIndex = 2;
			this.lblDBUserID.Text = "ユーザID(&U):";
			this.lblDBUserID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDBPWD
			// 
			this.lblDBPWD.Location = new System.Drawing.Point(8, 64);
			this.lblDBPWD.Name = "lblDBPWD";
			this.lblDBPWD.Size = new System.Drawing.Size(96, 20);
			this.lblDBPWD.TabIndex = 4;
			this.lblDBPWD.Text = "パスワード(&P):";
			this.lblDBPWD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDSNName
			// 
			this.txtDSNName.AcceptsReturn = true;
			this.txtDSNName.BackColor = System.Drawing.SystemColors.Window;
			this.txtDSNName.Location = new System.Drawing.Point(112, 8);
			this.txtDSNName.MaxLength = MAX_INPUT_LENGTH;
			this.txtDSNName.Name = "txtDSNName";
			this.txtDSNName.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtDSNName.Size = new System.Drawing.Size(200, 19);
			this.txtDSNName.TabIndex = 1;
			this.txtDSNName.Text = "";
			// 
			// txtDBUserID
			// 
			this.txtDBUserID.Location = new System.Drawing.Point(112, 36);
			this.txtDBUserID.MaxLength = MAX_INPUT_LENGTH;
			this.txtDBUserID.Name = "txtDBUserID";
			this.txtDBUserID.Size = new System.Drawing.Size(200, 19);
			this.txtDBUserID.TabIndex = 3;
			this.txtDBUserID.Text = "";
			// 
			// txtDBPWD
			// 
			this.txtDBPWD.Location = new System.Drawing.Point(112, 64);
			this.txtDBPWD.MaxLength = MAX_INPUT_LENGTH;
			this.txtDBPWD.Name = "txtDBPWD";
			this.txtDBPWD.PasswordChar = '*';
			this.txtDBPWD.Size = new System.Drawing.Size(200, 19);
			this.txtDBPWD.TabIndex = 5;
			this.txtDBPWD.Text = "";
			// 
			// btnConnect
			// 
			this.btnConnect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnConnect.Location = new System.Drawing.Point(8, 89);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(88, 23);
			this.btnConnect.TabIndex = 6;
			this.btnConnect.Text = "接続テスト（&C）";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// btnOK
			// 
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.Default;
			this.btnOK.Location = new System.Drawing.Point(131, 89);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(225, 89);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmDBConnect
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(321, 119);
			this.Controls.Add(this.lblDBPWD);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.txtDBPWD);
			this.Controls.Add(this.txtDBUserID);
			this.Controls.Add(this.txtDSNName);
			this.Controls.Add(this.lblDBUserID);
			this.Controls.Add(this.lblDSNName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmDBConnect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BarrierFrame [データベース設定] ";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			bool isFirst = true;
			bool isNew = false;
			// Requests initial ownership; isNew is false when another process already created this
			// name, and Main then returns without showing a window.
			m = new Mutex(isFirst, "InfoBarrierV4Mutex", out isNew);

			if (isNew == true)
			{
				Application.Run(new FrmDBConnect());
			}
		}

		/// <summary>
		/// Counts bytes in the system default encoding, so under a double-byte code page one
		/// character can count 2: 128 such characters give 256, over the 255 limit, although
		/// MaxLength allows 255 characters. An encoding failure counts as 0, which passes the
		/// limit.
		/// </summary>
		private int GetByteLength(string strInput)
		{
			try
			{
				byte[] cByteChars = System.Text.Encoding.Default.GetBytes(strInput);
				return(cByteChars.Length);
			}
			catch
			{
				return(0);
			}
		}

		private bool bLimitLength()
		{
			if((GetByteLength(txtDSNName.Text) > MAX_INPUT_LENGTH) || (GetByteLength(txtDBUserID.Text) > MAX_INPUT_LENGTH) ||
				(GetByteLength(txtDBPWD.Text) > MAX_INPUT_LENGTH))
			{
				ShowErrMsg(string.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"), MAX_INPUT_LENGTH.ToString()));
				// Any field over the limit clears all three boxes, not only the long one, and
				// returns focus to the DSN box.
				txtDSNName.Text = "";
				txtDBUserID.Text = "";
				txtDBPWD.Text = "";
				txtDSNName.Focus();
				return(true);
			}
			else
			{
				return(false);
			}
		}

		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			if(txtDSNName.Text.Trim() == "")
			{
				ShowErrMsg(Common.GetResourceString("IDS_FRMDBCONNECT_DSNNAME"));
				txtDSNName.Focus();
				return;
			}

			if(txtDBUserID.Text.Trim() == "")
			{
				ShowErrMsg(Common.GetResourceString("IDS_FRMDBCONNECT_DBUSERNAME"));
				txtDBUserID.Focus();
				return;
			}
			// The password is never checked for blank; it only goes through the length limit.
			if(bLimitLength())
			{
				return;
			}

			// The untrimmed text is tested here, while SetDSNConnectInfo stores trimmed values.
			FrmDBSetPro frmDBSetPro = new FrmDBSetPro(txtDSNName.Text, txtDBUserID.Text, txtDBPWD.Text);
			frmDBSetPro.ShowDialog();
		}

		private void ShowErrMsg(string strMsg)
		{
			MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_TITLE"),
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(txtDSNName.Text.Trim() == "")
			{
				ShowErrMsg(Common.GetResourceString("IDS_FRMDBCONNECT_DSNNAME"));
				txtDSNName.Focus();
				return;
			}

			if(txtDBUserID.Text.Trim() == "")
			{
				ShowErrMsg(Common.GetResourceString("IDS_FRMDBCONNECT_DBUSERNAME"));
				txtDBUserID.Focus();
				return;
			}

			if(bLimitLength())
			{
				return;
			}
			// Runs only after every check passes, so a rejected entry leaves the registry
			// unchanged.
			SetDSNConnectInfo();
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		//**************************************************************
		// 関数名：GetDSNConnectInfo
		// 関数説明：取得DB連接ＤＳＮ，ユーザＩＤ＆パスワード
		// 参　　数：なし
		// 戻 り 値：なし
		//**************************************************************
		private void GetDSNConnectInfo()
		{
			//レジストリーから情報を取得する
			this.strDSNName = CAccessReg.GetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DSNNAME, BARRIERFRAME_KEYSET.DSNNAME_DEFAULT).ToString();
			this.strDBUserID = CAccessReg.GetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DBUSERID, BARRIERFRAME_KEYSET.DBUSERID_DEFAULT).ToString();
			this.strDBPassword = CAccessReg.GetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DBPWD, BARRIERFRAME_KEYSET.DBPWD_DEFAULT).ToString();
			// The three fields keep the values as loaded and are not updated by SetDSNConnectInfo.
			this.txtDSNName.Text = strDSNName;
			this.txtDBUserID.Text = strDBUserID;
			this.txtDBPWD.Text = strDBPassword;
		}
		//**************************************************************
		// 関数名：SetDSNConnectInfo
		// 関数説明：レジストリーに入力ＤＳＮ，ユーザＩＤ&パスワードを登録
		// 参　　数：なし
		// 戻 り 値：なし
		//**************************************************************
		private void SetDSNConnectInfo()
		{
			// Writes to the same key and value names GetDSNConnectInfo reads, so the next start
			// shows what was saved here.
			CAccessReg.SetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DSNNAME, this.txtDSNName.Text.Trim());
			CAccessReg.SetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DBUSERID, this.txtDBUserID.Text.Trim());
			CAccessReg.SetRegistryValueEx(REG_PATH, BARRIERFRAME_KEYSET.KEY_DBPWD, this.txtDBPWD.Text.Trim());
		}
	}
}
