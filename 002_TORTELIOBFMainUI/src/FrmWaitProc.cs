/*
 * Starts an external program from the constructor and keeps a small dialog with no control box
 * open until that program exits. The Load handler starts a timer that polls the started process
 * every WAIT_INTERVAL milliseconds. Once IsProcessExited reports true, the tick sets
 * DialogResult.OK and closes the form. The Closing handler uses the same check and cancels any
 * close request while the program still runs. The process handle is kept in m_process and released
 * in Dispose.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// 外部ﾌﾟﾛｸﾞﾗﾑの終了を待つﾌｫｰﾑ
	/// </summary>
	public class FrmWaitProc : System.Windows.Forms.Form
	{
		/// <summary>
		/// Poll period for the timer: at 500 ms the exit is noticed at most about half a second
		/// late.
		/// </summary>
		private const int WAIT_INTERVAL = 500;		//終了確認の間隔(ﾐﾘ秒)

		#region    Windows フォーム デザイナ生成のコード 
		/// <summary>
		/// ｱｲｺﾝ
		/// </summary>
		private System.Windows.Forms.PictureBox pbxIcon;
		/// <summary>
		/// ﾒｯｾｰｼﾞﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblMessage;
		/// <summary>
		/// ﾌﾟﾛｸﾞﾗﾑ名ﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblProgram;
		/// <summary>
		/// 終了確認ﾀｲﾏｰ
		/// </summary>
		private System.Windows.Forms.Timer tmrWait;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		/// <summary>
		/// 起動したﾌﾟﾛｸﾞﾗﾑ
		/// </summary>
		private Process m_process = null;

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌﾟﾛｸﾞﾗﾑを起動し、終了するまで表示するﾌｫｰﾑ
		/// </summary>
		/// <param name='strExePath'>起動するﾌﾟﾛｸﾞﾗﾑ</param> 
		public FrmWaitProc(string strExePath)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			//ﾊﾟｽの区切りはｼｽﾃﾑのもの(Monoでは起動したﾌﾟﾛｸﾞﾗﾑがこのﾊﾟｽから自分のﾌｫﾙﾀﾞを決める)
			string strFile = strExePath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
			// Only the file name is shown, so C:\tools\setup.exe appears as setup.exe.
			this.lblProgram.Text = System.IO.Path.GetFileName(strFile);

			// ｱｲｺﾝが読めない場合もﾌｫｰﾑは開く
			try
			{
				IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
				Icon icon = iconHandler.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_BF_PRODUCT);
				// A null icon leaves the default form icon and an empty picture box.
				if(icon != null)
				{
					this.Icon = icon;
					this.pbxIcon.Image = icon.ToBitmap();
				}
			}
			catch { }

			//ﾌﾟﾛｸﾞﾗﾑの起動(起動できない場合は呼び出し元に例外を返す)
			ProcessStartInfo startInfo = new ProcessStartInfo(strFile);
			// For a bare name such as setup.exe, GetDirectoryName returns an empty string, and the
			// program then starts in the current directory.
			startInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(strFile);
			// Process.Start can return null when no new process is started; IsProcessExited treats
			// that as already finished, so the dialog closes on the first tick.
			m_process = Process.Start(startInfo);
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
				if (m_process != null)
				{
					// Releases only the handle held by this form; the external program keeps
					// running.
					m_process.Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.pbxIcon = new System.Windows.Forms.PictureBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblProgram = new System.Windows.Forms.Label();
			this.tmrWait = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pbxIcon
			// 
			this.pbxIcon.Location = new System.Drawing.Point(16, 16);
			this.pbxIcon.Name = "pbxIcon";
			this.pbxIcon.Size = new System.Drawing.Size(32, 32);
			this.pbxIcon.TabIndex = 0;
			this.pbxIcon.TabStop = false;
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(64, 16);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(232, 16);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "処理が終了するまでお待ちください。";
			// 
			// lblProgram
			// 
			this.lblProgram.Location = new System.Drawing.Point(64, 40);
			this.lblProgram.Name = "lblProgram";
			this.lblProgram.Size = new System.Drawing.Size(232, 16);
			this.lblProgram.TabIndex = 2;
			this.lblProgram.Text = "";
			// 
			// tmrWait
			// 
			this.tmrWait.Interval = WAIT_INTERVAL;
			this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
			// 
			// FrmWaitProc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(312, 72);
			this.ControlBox = false;
			this.Controls.Add(this.lblProgram);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.pbxIcon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmWaitProc";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "実行中";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmWaitProc_Closing);
			this.Load += new System.EventHandler(this.FrmWaitProc_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region ﾌｫｰﾑのﾛｰﾄﾞ
		/// <summary>
		/// 終了確認を始める
		/// </summary>
		private void FrmWaitProc_Load(object sender, System.EventArgs e)
		{
			// Polling starts only once the form loads, so no tick can close a form that is not yet
			// shown.
			tmrWait.Start();
		}
		#endregion

		#region 終了確認
		/// <summary>
		/// ﾌﾟﾛｸﾞﾗﾑが終了したらﾌｫｰﾑを閉じる
		/// </summary>
		private void tmrWait_Tick(object sender, System.EventArgs e)
		{
			if(IsProcessExited())
			{
				tmrWait.Stop();
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// ﾌﾟﾛｸﾞﾗﾑが終了したか(ﾌﾟﾛｸﾞﾗﾑが起動されなかった場合も終了とする)
		/// </summary>
		private bool IsProcessExited()
		{
			if(m_process == null)
				return true;
			// Refresh discards cached process information before HasExited is read.
			m_process.Refresh();
			return m_process.HasExited;
		}
		#endregion

		#region ﾌｫｰﾑを閉じる
		/// <summary>
		/// ﾌﾟﾛｸﾞﾗﾑが終了するまでは閉じない
		/// </summary>
		private void FrmWaitProc_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// With ControlBox off, this keeps the dialog up until the program exits; the Close in
			// tmrWait_Tick goes through because the check is then true.
			if(!IsProcessExited())
				e.Cancel = true;
		}
		#endregion
	}
}
