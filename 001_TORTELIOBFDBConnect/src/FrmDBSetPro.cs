/*
 * Shows connection progress while a worker thread tests the given data source. Load creates two
 * events and starts the thread, which connects through CAccessDB, checks the tables and, once the
 * user agrees in a prompt, creates them. Between steps it polls mreStop and, when set, signals
 * mreStoped and exits. Progress and errors reach the controls through pdbChange and
 * ShowErrAndClose, which post back to the UI thread; the cancel button and form closing both run
 * Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using TORTELIO.BFMainUI.Comm;


namespace TORTELIO.BFDBConnect
{
	/// <summary>
	/// Summary description for FrmDBSetPro.
	/// </summary>
	public class FrmDBSetPro : Form
	{
		#region "フィールド"
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblMess;
		internal System.Windows.Forms.PictureBox pbxOrigin;
		private System.Windows.Forms.ProgressBar pgbCon;
		internal System.Windows.Forms.PictureBox pictureOrigin;
		public System.Threading.Thread thdDBConProcess = null;
		/// <summary>
		/// Set by the UI thread to ask the worker to stop; mreStoped is set by the worker only when
		/// it leaves early because of that request.
		/// </summary>
		internal System.Threading.ManualResetEvent mreStop;
		internal System.Threading.ManualResetEvent mreStoped;
		private System.Windows.Forms.PictureBox pbxMid;
		private System.Windows.Forms.PictureBox picConnectOver;
		private System.ComponentModel.Container components = null;
		private string strDBDSNName = "";
		private string strDBUserName = "";
		private string strDBPassword = "";
		#endregion
        
		#region "デリゲート"
		/// <summary>
		/// Signatures match pdbChange, ShowErrAndClose and AskTable so each can be marshalled to
		/// the UI thread.
		/// </summary>
		public delegate void dlgCon(int nValue);
		private delegate void dlgErr(string strMsg);
		private delegate DialogResult dlgAsk();
		#endregion

		#region "プロシシャー"
		public FrmDBSetPro(string strDSNName, string strUserName, string strPassword)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Mono sizes the window without a title bar while ControlBox is off and Text is still
			// empty, which cuts the message and the button off: sized again now that Text is set.
			this.ClientSize = this.ClientSize;
			strDBDSNName = strDSNName;
			strDBUserName = strUserName;
			strDBPassword = strPassword;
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
		#endregion
      
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmDBSetPro));
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblMess = new System.Windows.Forms.Label();
			this.pbxOrigin = new System.Windows.Forms.PictureBox();
			this.pictureOrigin = new System.Windows.Forms.PictureBox();
			this.pgbCon = new System.Windows.Forms.ProgressBar();
			this.pbxMid = new System.Windows.Forms.PictureBox();
			this.picConnectOver = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(224, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblMess
			// 
			this.lblMess.Location = new System.Drawing.Point(8, 96);
			this.lblMess.Name = "lblMess";
			this.lblMess.Size = new System.Drawing.Size(208, 16);
			this.lblMess.TabIndex = 3;
			this.lblMess.Text = "データベースに接続中．．．";
			// 
			// pbxOrigin
			// 
			this.pbxOrigin.Image = ((System.Drawing.Image)(resources.GetObject("pbxOrigin.Image")));
			this.pbxOrigin.Location = new System.Drawing.Point(8, 8);
			this.pbxOrigin.Name = "pbxOrigin";
			this.pbxOrigin.Size = new System.Drawing.Size(48, 48);
			this.pbxOrigin.TabIndex = 30;
			this.pbxOrigin.TabStop = false;
			// 
			// pictureOrigin
			// 
			this.pictureOrigin.Image = ((System.Drawing.Image)(resources.GetObject("pictureOrigin.Image")));
			this.pictureOrigin.Location = new System.Drawing.Point(264, 8);
			this.pictureOrigin.Name = "pictureOrigin";
			this.pictureOrigin.Size = new System.Drawing.Size(48, 48);
			this.pictureOrigin.TabIndex = 31;
			this.pictureOrigin.TabStop = false;
			// 
			// pgbCon
			// 
			this.pgbCon.Location = new System.Drawing.Point(8, 64);
			this.pgbCon.Name = "pgbCon";
			this.pgbCon.Size = new System.Drawing.Size(304, 16);
			this.pgbCon.TabIndex = 32;
			this.pgbCon.Value = 5;
			// 
			// pbxMid
			// 
			this.pbxMid.Image = ((System.Drawing.Image)(resources.GetObject("pbxMid.Image")));
			this.pbxMid.Location = new System.Drawing.Point(80, 8);
			this.pbxMid.Name = "pbxMid";
			this.pbxMid.Size = new System.Drawing.Size(160, 48);
			this.pbxMid.TabIndex = 33;
			this.pbxMid.TabStop = false;
			// 
			// picConnectOver
			// 
			this.picConnectOver.Image = ((System.Drawing.Image)(resources.GetObject("picConnectOver.Image")));
			this.picConnectOver.Location = new System.Drawing.Point(80, 8);
			this.picConnectOver.Name = "picConnectOver";
			this.picConnectOver.Size = new System.Drawing.Size(160, 48);
			this.picConnectOver.TabIndex = 34;
			this.picConnectOver.TabStop = false;
			// 
			// FrmDBSetPro
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(322, 117);
			this.ControlBox = false;
			this.Controls.Add(this.pgbCon);
			this.Controls.Add(this.pictureOrigin);
			this.Controls.Add(this.pbxOrigin);
			this.Controls.Add(this.lblMess);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pbxMid);
			this.Controls.Add(this.picConnectOver);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmDBSetPro";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BarrierFrame  [データべース接続]";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmDBSetPro_Closing);
			this.Load += new System.EventHandler(this.FrmDBSetPro_Load);
			this.ResumeLayout(false);
		}

		#endregion
      
		#region "メソッド"
		private void pdbChange(int nValue) 
		{
			if (InvokeRequired)
			{
				// BeginInvoke posts without waiting, so the worker carries on while the UI thread
				// updates.
				BeginInvoke(new dlgCon(pdbChange), new object[] { nValue });
				return;
			}
			try
			{
				// 0 and 30 show the connecting text, 70 the checking text and 100 the success
				// text; other values only move the bar. Outside the bar's 0 to 100 range the
				// assignment throws and the form closes with the error.
				switch(nValue)
				{
					case 0:
						lblMess.Text = Common.GetResourceString("IDS_FRMDBSETPRO_CONNECT");
						pgbCon.Value = nValue;
						break;
					case 30:
						lblMess.Text = Common.GetResourceString("IDS_FRMDBSETPRO_CONNECT");
						pgbCon.Value = nValue;
						break;
					case 70:
						lblMess.Text = Common.GetResourceString("IDS_FRMDBSETPRO_CHECK");
						pgbCon.Value = nValue;
						break;
					case 100:
						lblMess.Text = Common.GetResourceString("IDS_FRMDBSETPRO_SUCCESS");
						// picConnectOver sits behind pbxMid at the same spot and size, so hiding
						// pbxMid reveals it.
						pbxMid.Visible = false;
						picConnectOver.Visible = true;
						pgbCon.Value = nValue;
						break;
					default:
						pgbCon.Value = nValue;
						break;
				}
			}
			catch(System.Exception err)
			{
				ShowErrAndClose(Common.GetResourceString("IDS_COMMON_ASK") + err.Message);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Cancel();
			this.Close();
		}

		private void Cancel()
		{
			if (thdDBConProcess != null  && thdDBConProcess.IsAlive )
			{
				mreStop.Set();
				while (thdDBConProcess.IsAlive)
				{
					// Keeps the message loop running while waiting, so the worker's posted updates
					// and its blocking Invoke of AskTable can complete instead of stalling this
					// loop.
					Application.DoEvents();

					// Waits 500 ms at a time; the loop also ends once the thread finishes
					// normally, which does not set mreStoped.
					if (mreStoped.WaitOne(500, true))
					{
						break;
					}
				}   
			}
			else 
			{
				// Reached when the thread has already ended, as on the second call from Closing
				// after btnCancel_Click has run Cancel.
				thdDBConProcess.Abort();  
			}   
		}

		private void thdDBConProcessProcess()
		{
			try
			{
				if (mreStop.WaitOne(0, true))
				{
					mreStoped.Set();
					return;
				}
				pdbChange(30);
				CAccessDB.ConnectDS(strDBDSNName, strDBUserName, strDBPassword);

				if (mreStop.WaitOne(0, true))
				{
					mreStoped.Set();
					return;
				}
				if (!CAccessDB.isTableOK())
				{
					if (mreStop.WaitOne(0, true))
					{
						mreStoped.Set();
						return;
					}
					// Invoke blocks the worker until the user answers the prompt on the UI thread.
					if ((DialogResult)Invoke(new dlgAsk(AskTable)) == DialogResult.OK)
					{
						if (mreStop.WaitOne(0, true))
						{
							mreStoped.Set();
							return;
						}
						try
						{
							pdbChange(70);
						}
						catch
						{
						}
						CAccessDB.CreateDBObjects();
						CAccessDB.SetCmdShell(CAccessDB.strCmdShellSetting);
						pdbChange(100);
						BeginInvoke(new MethodInvoker(SetOkText));
					}
					else
					{
						// Declining table creation closes the form, and Closing then runs Cancel.
						BeginInvoke(new MethodInvoker(Close));
					}
				}
				else
				{
					// Pauses up to one second, less if mreStop is set, then reports success either
					// way.
					mreStop.WaitOne(1000, true);

					pdbChange(100);
					BeginInvoke(new MethodInvoker(SetOkText));
				}
			}
			catch(System.Exception err)
			{
				// Failures from CAccessDB land here on the worker thread; ShowErrAndClose reposts
				// them to the UI thread.
				ShowErrAndClose(Common.GetResourceString("IDS_COMMON_ASK") + err.Message);
			}
		}

		private void ShowErrMsg(string strMsg)
		{
			MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_TITLE"),
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void SetOkText()
		{
			btnCancel.Text = "OK";
		}

		private DialogResult AskTable()
		{
			return MessageBox.Show(this, Common.GetResourceString("IDS_FRMDBSETPRO_TABLE"),
				Common.GetResourceString("MES_COMM_TITLE"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
		}

		private void ShowErrAndClose(string strMsg)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new dlgErr(ShowErrAndClose), new object[] { strMsg });
				return;
			}
			// Shows the same end image as success before the warning; Close then raises Closing
			// and so Cancel.
			pbxMid.Visible = false;
			picConnectOver.Visible = true;
			ShowErrMsg(strMsg);
			Close();
		}
		#endregion

		#region "イベント"
		private void FrmDBSetPro_Load(object sender, System.EventArgs e)
		{
			this.mreStop = new System.Threading.ManualResetEvent(false);
			this.mreStoped = new System.Threading.ManualResetEvent(false);
			this.mreStop.Reset();
			this.mreStoped.Reset();
			thdDBConProcess = new Thread(new ThreadStart(thdDBConProcessProcess));
			thdDBConProcess.Start();
		}
		private void FrmDBSetPro_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Cancel();
		}
		#endregion
	}
}
