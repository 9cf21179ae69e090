/*
 * A progress dialog driven from outside. The static bCloseFlag is shared with the code that runs
 * the import. Each Increase call moves the bar and, once the flag is non-zero, shows the success
 * or failure message, resets the flag and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OrgImport
{
    /// <summary>
    /// インポート中の進捗画面。OrgImport.ShowProcessBar がモーダルで表示し、
    /// ThreadProgress が Increase を呼び続ける。
    /// </summary>
    public class IBPRG : Form
    {
        /// <summary>
        /// インポートの結果　0:処理中　1:正常終了　2:異常終了
        /// </summary>
        public static int bCloseFlag = 0;

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ProgressBar prgImport;

        public IBPRG()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            lblMessage.Text = Properties.Resources.MSG_FRM_IMPORT_REQ;
            // 前回の結果を持ち越さない
            bCloseFlag = 0;
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.prgImport = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(12, 15);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 12);
            this.lblMessage.TabIndex = 0;
            // 
            // prgImport
            // 
            this.prgImport.Location = new System.Drawing.Point(12, 40);
            this.prgImport.Name = "prgImport";
            this.prgImport.Size = new System.Drawing.Size(330, 20);
            this.prgImport.TabIndex = 1;
            // 
            // IBPRG
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 75);
            this.ControlBox = false;
            this.Controls.Add(this.prgImport);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "IBPRG";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "組織インポートツール";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// 進捗を表示する。インポートが終わっていれば結果を表示して画面を閉じる。
        /// </summary>
        /// <param name="nValue">進捗</param>
        /// <returns>true:処理中　false:終了(呼び出しを止める)</returns>
        public bool Increase(int nValue)
        {
            // The bar keeps its default 0 to 100 range, so 150 shows as 100 and -5 as 0 instead of
            // throwing.
            prgImport.Value = Math.Max(prgImport.Minimum, Math.Min(prgImport.Maximum, nValue));
            if (bCloseFlag == 0)
            {
                return true;
            }

            // Any non-zero value other than 1 is reported as a failure.
            if (bCloseFlag == 1)
            {
                MessageBox.Show(this, Properties.Resources.MSG_FRM_IMPORT_OVER,
                    Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.MSG_FRM_IMPORT_FAILED,
                    Properties.Resources.MSG_COMM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reset before closing so the next run starts again at 0, meaning still processing.
            bCloseFlag = 0;
            Close();
            return false;
        }
    }
}
