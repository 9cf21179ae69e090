/*
 * Edits the automatic log-deletion settings: whether deletion runs, whether a backup is taken
 * first, and how long logs are kept (1 to 99 days or months). The constructor gets the product
 * info object from CProfile.theProfile and fills the controls from it, or from defaults (deletion
 * on, backup on, 6 months) when any stored value is out of range. On OK the control states are
 * written into that object and CProfile.theProfile.SaveAll is called, then a window with class
 * name WINDOWNAME_FOR_MAINSRV is sent WM_BF_DELLOG. If no window is found, the values remembered
 * at load time are written back and saved again. Every click handler only re-runs UpdateUIContent,
 * which sets each control's enabled state from the checkboxes and radio buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
    /// <summary>
    /// ログ削除条件を設定するダイアログです。
    /// </summary>
    public class FrmSetLogDelCondition : System.Windows.Forms.Form
    {
        /// <summary>
        /// SendMessageで送る際の対象アプリケーション名
        /// </summary>
        private const string WINDOWNAME_FOR_MAINSRV = "BFENGINECLASS";

        /// <summary>
        /// SendMessageで送る際の通知メッセージ
        /// </summary>
        private const int WM_BF_DELLOG = 3026;

        /// <summary>
        /// ログ削除条件（単位は"月"）
        /// </summary>
        private const int MONTHUNIT = 1;

        /// <summary>
        /// ログ削除条件（単位は"日"）
        /// </summary>
        private const int DAYUNIT = 0;

        /// <summary>
        /// ログ削除条件の上限と最低限値
        /// </summary>
        private const int MAX_DAY = 99, MAX_MONTH = 99, MIN_NUD_VALUE = 1;

        /// <summary>
        /// ログ削除条件の規定値
        /// </summary>
        private const int DEFAULT_MONTH_VALUE = 6;

        /// <summary>
        /// nudDay and nudMonth each keep their own value, but SaveSetting saves only the one whose
        /// radio button is checked.
        /// </summary>
        private System.Windows.Forms.Label lblSaveTime;
        private System.Windows.Forms.GroupBox grpSaveTime;
        private System.Windows.Forms.RadioButton rdoDay;
        private System.Windows.Forms.RadioButton rdoMonth;
        private System.Windows.Forms.NumericUpDown nudDay;
        private System.Windows.Forms.NumericUpDown nudMonth;
        private System.Windows.Forms.Label lblDay;
        private System.Windows.Forms.Label lblMonth;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkAutoDel;
        private System.Windows.Forms.CheckBox chkBackup;

        /// <summary>
        /// These four fields hold the settings as loaded when the form was built, or the defaults.
        /// btnOK_Click copies them back into bpi when the message cannot be delivered.
        /// </summary>
        private int nLogDelFlag;             // 自動的にログを削除する/しないのフラグ
        private int nLogBackup;              // ログ削除時にバックアップを取るかどうか
        private int nLogDelConditionUnit;  // ログの保存日数/月数を示す。"0":日 "1":月
        private int nLogDelCondition;       // ログ削除までの保存日数/月数


        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// SaveSetting and the restore path in btnOK_Click write into this object and then call
        /// CProfile.theProfile.SaveAll. When it is null, SaveSetting returns false.
        /// </summary>
        private CProfile.BF_PRODUCT_INFO bpi = null;

        /// <summary>
        /// Order matters: the controls must exist before Controls[1] (the inner text box of each
        /// NumericUpDown) is limited to two characters, matching the maximum of 99. UpdateUIContent
        /// runs last so the enabled states follow whatever LoadSetting chose.
        /// </summary>
        public FrmSetLogDelCondition()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            // nudから取り出した NumericBox に対してテキスト入力制限を与える
            // この部分はデザイナでの設定変更が反映されないため、やむなくコード対応
            ((TextBox)nudDay.Controls[1]).MaxLength = 2;
            ((TextBox)nudMonth.Controls[1]).MaxLength = 2;

            // 初期状態では「日」のNumericBoxを有効にしておく
            rdoDay.Checked = true;

            bpi = CProfile.theProfile.GetBFProduct_Info();

            // LoadSetting reads bpi through LogDelInfoCheck, so it is called only when bpi is not
            // null. Otherwise a warning is shown and the controls keep the designer values with
            // "day" selected.
            if(bpi != null) LoadSetting();
            else           ShowMessageBox(Common.GetResourceString("MES_FRMLOGDELCONDITION_READCONFERR"));

            // Formオブジェクトが生成される時点では、rdoDay.Checkedが
            // falseであるためUpdateUIContentを通すことで上記に対応
            UpdateUIContent();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSaveTime = new System.Windows.Forms.Label();
            this.grpSaveTime = new System.Windows.Forms.GroupBox();
            this.lblMonth = new System.Windows.Forms.Label();
            this.lblDay = new System.Windows.Forms.Label();
            this.nudMonth = new System.Windows.Forms.NumericUpDown();
            this.nudDay = new System.Windows.Forms.NumericUpDown();
            this.rdoMonth = new System.Windows.Forms.RadioButton();
            this.rdoDay = new System.Windows.Forms.RadioButton();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkAutoDel = new System.Windows.Forms.CheckBox();
            this.chkBackup = new System.Windows.Forms.CheckBox();
            this.grpSaveTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMonth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDay)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSaveTime
            // 
            this.lblSaveTime.Location = new System.Drawing.Point(10, 18);
            this.lblSaveTime.Name = "lblSaveTime";
            this.lblSaveTime.Size = new System.Drawing.Size(48, 16);
            this.lblSaveTime.TabIndex = 2;
            this.lblSaveTime.Text = "期間：";
            this.lblSaveTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpSaveTime
            // 
            this.grpSaveTime.Controls.Add(this.lblMonth);
            this.grpSaveTime.Controls.Add(this.lblDay);
            this.grpSaveTime.Controls.Add(this.nudMonth);
            this.grpSaveTime.Controls.Add(this.nudDay);
            this.grpSaveTime.Controls.Add(this.rdoMonth);
            this.grpSaveTime.Controls.Add(this.rdoDay);
            this.grpSaveTime.Controls.Add(this.lblSaveTime);
            this.grpSaveTime.Controls.Add(this.lblInfo);
            this.grpSaveTime.Location = new System.Drawing.Point(9, 28);
            this.grpSaveTime.Name = "grpSaveTime";
            this.grpSaveTime.Size = new System.Drawing.Size(382, 88);
            this.grpSaveTime.TabIndex = 1;
            this.grpSaveTime.TabStop = false;
            this.grpSaveTime.Text = "保存期間";
            // 
            // lblMonth
            // 
            this.lblMonth.Location = new System.Drawing.Point(250, 40);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(40, 19);
            this.lblMonth.TabIndex = 101;
            this.lblMonth.Text = "ヶ月";
            this.lblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay
            // 
            this.lblDay.Location = new System.Drawing.Point(250, 18);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(32, 19);
            this.lblDay.TabIndex = 100;
            this.lblDay.Text = "日";
            this.lblDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudMonth
            // 
            this.nudMonth.Location = new System.Drawing.Point(184, 40);
            this.nudMonth.Maximum = new decimal(new int[] {99,0,0,0});
            this.nudMonth.Minimum = new decimal(new int[] {1,0,0,0});
            this.nudMonth.Name = "nudMonth";
            this.nudMonth.Size = new System.Drawing.Size(56, 19);
            this.nudMonth.TabIndex = 6;
            this.nudMonth.Value = new decimal(new int[] {1,0,0,0});
            // 
            // nudDay
            // 
            this.nudDay.Location = new System.Drawing.Point(184, 18);
            this.nudDay.Maximum = new decimal(new int[] {99,0,0,0});
            this.nudDay.Minimum = new decimal(new int[] {1,0,0,0});
            this.nudDay.Name = "nudDay";
            this.nudDay.Size = new System.Drawing.Size(56, 19);
            this.nudDay.TabIndex = 4;
            this.nudDay.Value = new decimal(new int[] {1,0,0,0});
            // 
            // rdoMonth
            // 
            this.rdoMonth.Location = new System.Drawing.Point(80, 40);
            this.rdoMonth.Name = "rdoMonth";
            this.rdoMonth.Size = new System.Drawing.Size(64, 16);
            this.rdoMonth.TabIndex = 5;
            this.rdoMonth.TabStop = true;
            this.rdoMonth.Text = "月(&M)";
            this.rdoMonth.Click += new System.EventHandler(this.rdoMonth_Click);
            // 
            // rdoDay
            // 
            this.rdoDay.Location = new System.Drawing.Point(80, 18);
            this.rdoDay.Name = "rdoDay";
            this.rdoDay.Size = new System.Drawing.Size(64, 16);
            this.rdoDay.TabIndex = 3;
            this.rdoDay.TabStop = true;
            this.rdoDay.Text = "日(&D)";
            this.rdoDay.Click += new System.EventHandler(this.rdoDay_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(10, 62);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(360, 19);
            this.lblInfo.TabIndex = 102;
            this.lblInfo.Text = "以前のログを削除する(ログは一日ごとにデータベースから削除されます)";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(210, 141);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(304, 141);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "キャンセル";
            // 
            // chkAutoDel
            // 
            this.chkAutoDel.Location = new System.Drawing.Point(9, 9);
            this.chkAutoDel.Name = "chkAutoDel";
            this.chkAutoDel.Size = new System.Drawing.Size(168, 16);
            this.chkAutoDel.TabIndex = 0;
            this.chkAutoDel.Text = "ログを自動的に削除する(&A)";
            this.chkAutoDel.Click += new System.EventHandler(this.chkAutoDel_Click);
            // 
            // chkBackup
            // 
            this.chkBackup.Location = new System.Drawing.Point(9, 119);
            this.chkBackup.Name = "chkBackup";
            this.chkBackup.Size = new System.Drawing.Size(208, 19);
            this.chkBackup.TabIndex = 7;
            this.chkBackup.Text = "ログを削除時にバックアップを行う(&B)";
            this.chkBackup.Click += new System.EventHandler(this.chkBackup_Click);
            // 
            // FrmSetLogDelCondition
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(399, 170);
            this.Controls.Add(this.chkBackup);
            this.Controls.Add(this.chkAutoDel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpSaveTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSetLogDelCondition";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ログ削除条件";
            this.grpSaveTime.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudMonth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDay)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// iniファイル（BFSRV.INI）からログ削除関連の情報を読み取る
        /// </summary>
        public void LoadSetting()
        {
            // 該当iniファイルから値が正しく読み取れる場合
            if(LogDelInfoCheck())
            {
                // Kept so that a failed notification can restore them.
                nLogDelFlag = bpi.nLogDelFlag;
                nLogBackup = bpi.nLogBackup;
                nLogDelCondition = bpi.nLogDelCondition;                
                nLogDelConditionUnit = bpi.nLogDelConditionUnit;

                chkAutoDel.Checked = (bpi.nLogDelFlag == 1);
                chkBackup.Checked  = (bpi.nLogBackup  == 1);
                
                // LogDelInfoCheck has already limited the unit to 0 or 1, so the else branch means
                // months. For example, unit 1 with condition 12 checks rdoMonth and sets nudMonth
                // to 12, while nudDay stays at 1.
                if(bpi.nLogDelConditionUnit == DAYUNIT)
                {
                    rdoDay.Checked      = true;
                    // LogDelInfoCheck has guaranteed a value from 1 to 99, within both controls'
                    // Minimum and Maximum. A value outside that range would make NumericUpDown
                    // throw.
                    nudDay.Value        = bpi.nLogDelCondition;
                }
                else
                {
                    rdoMonth.Checked    = true;
                    nudMonth.Value      = bpi.nLogDelCondition;
                }
            }
            // 該当iniファイルから値が正しく読み取れない場合（規定値に基づいて値設定）
            else
            {
                // The defaults are stored in the fields as well, so a later restore writes the
                // defaults rather than the invalid values that were read.
                nLogDelFlag          = 1;
                nLogBackup           = 1;
                nLogDelCondition     = DEFAULT_MONTH_VALUE;
                nLogDelConditionUnit = MONTHUNIT;

                // nudDay gets the minimum so that switching to days shows 1.
                nudDay.Value          = MIN_NUD_VALUE;
                nudMonth.Value        = DEFAULT_MONTH_VALUE;
                rdoMonth.Checked      = true;
                chkAutoDel.Checked    = true;
                chkBackup.Checked     = true;
            }
            return;
        }

        /// <summary>
        /// Form上のコントロールの有効/無効表示を切り替える
        /// </summary>
        private void UpdateUIContent()
        {
            // ログ削除を自動的に行うかどうかで、他コントロールの有効/無効を切り替える
            grpSaveTime.Enabled = rdoDay.Enabled = rdoMonth.Enabled = chkAutoDel.Checked;

            // 日と月のNumericBoxおよびラジオボタンの設定を連動させる
            lblDay.Enabled     = nudDay.Enabled     = rdoDay.Enabled   && rdoDay.Checked;
            // A spin box and its label are enabled only when automatic deletion is checked and its
            // own radio button is checked. For example, with auto delete on and months chosen,
            // nudMonth is enabled and nudDay is disabled.
            lblMonth.Enabled   = nudMonth.Enabled   = rdoMonth.Enabled && rdoMonth.Checked;

            // The backup option applies only to automatic deletion, so it follows the same
            // checkbox.
            chkBackup.Enabled = chkAutoDel.Checked;
            return;
        }

        /// <summary>
        /// Form画面の保存期間を読み取ってBF_PRODUCT_INFOにセットし、INIに保存する
        /// </summary>
        private bool SaveSetting()
        {
            // Returning false makes btnOK_Click show the write-error message and keep the form
            // open.
            if(bpi == null) return false;
            // ログの削除を自動的に行うかどうか（削除するなら"1"、しないなら"0"）
            bpi.nLogDelFlag = (chkAutoDel.Checked == true) ? 1 : 0;
            bpi.nLogBackup  = (chkBackup.Checked  == true) ? 1 : 0;
            // Anything other than rdoDay being checked is saved as months.
            bpi.nLogDelConditionUnit = (rdoDay.Checked)? DAYUNIT : MONTHUNIT;
            // With months chosen and nudMonth at 18, this stores condition 18 with unit 1. The
            // cast drops nothing because the values are whole numbers from 1 to 99.
            bpi.nLogDelCondition     = (int)((rdoDay.Checked)? nudDay.Value : nudMonth.Value);


            // If SaveAll throws, bpi already holds the new values in memory, but the method
            // reports failure.
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // BFSRV.INI → 各ログ削除条件をセット
                CProfile.theProfile.SaveAll();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 稼動中の製品（メインサービス）をコントロールして、条件をリアルタイムに反映させる
        /// </summary>
        private bool SendAmsgToMainsvc()
        {
            // The message carries no parameters; both wParam and lParam are zero.
            int wPtr   = 0;
            int lParam = 0;
            
            // メインサービスプロセスを保存するハンドル
            int thApp=0;
            
            // メインサービスプロセスを検索
            thApp = WinAPI.FindWindow(WINDOWNAME_FOR_MAINSRV, null);
            // The window is searched by class name only. A handle that is zero or negative counts
            // as not found.
            if(thApp > 0)
            {
                // WM_BF_DELLOGを送信
                WinAPI.SendMessage(thApp, WM_BF_DELLOG, wPtr, lParam);
            }
            else
            {
                // Shows the warning here, so btnOK_Click only has to restore the settings.
                ShowMessageBox(Common.GetResourceString("MES_COMM_MAINSRVNOTFIND"));
                return false;
            }	

            return true;
        }

        /// <summary>
        /// "自動的にログを削除する"のチェックボックスが押下された時
        /// </summary>
        private void chkAutoDel_Click(object sender, System.EventArgs e)
        {
            UpdateUIContent();
        }

        /// <summary>
        /// 単位「日」のラジオボタンが押下された時
        /// </summary>
        private void rdoDay_Click(object sender, System.EventArgs e)
        {
            UpdateUIContent();
        }

        /// <summary>
        /// 単位「月」のラジオボタンが押下された時
        /// </summary>
        private void rdoMonth_Click(object sender, System.EventArgs e)
        {
            UpdateUIContent();
        }

        /// <summary>
        /// "ログを削除時にバックアップを行う"のチェックボックスが押下された時
        /// </summary>
        private void chkBackup_Click(object sender, System.EventArgs e)
        {
            UpdateUIContent();
        }

        /// <summary>
        /// OKボタンが押下された時
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Formから取得した保存条件と、ログ削除の自動/手動フラグを
            // BFSRV.INIに保存する
            if(!SaveSetting())
            {
                // Nothing is sent to the other process, and the dialog stays open.
                ShowMessageBox(Common.GetResourceString("MES_FRMLOGDELCONDITION_WRITECONFERR"));
            }
            // メインサービスプロセスに対してログ保存条件をリアルタイムに適用するよう要求
            else if(!SendAmsgToMainsvc())
            {
                // 登録しようとした条件が反映されないので、実行前の設定内容を復元して上書きする
                bpi.nLogDelFlag          = nLogDelFlag;
                // Restoring and saving again keeps the stored settings matching the ones in effect
                // before OK. Any exception from this save is ignored, and the dialog stays open.
                bpi.nLogBackup           = nLogBackup;
                bpi.nLogDelConditionUnit = nLogDelConditionUnit;
                bpi.nLogDelCondition     = nLogDelCondition;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // BFSRV.INI ← 各ログ削除条件をセット
                    CProfile.theProfile.SaveAll();
                }
                catch
                {
                }
                return;
            }
            else
            {
                // 更新成功時、Formを自動的に閉じる
                this.Close();
            }
        }

        /// <summary>
        /// Every warning in this dialog uses the same resource title, an OK button and the warning
        /// icon.
        /// </summary>
        private void ShowMessageBox(string strErrMsg)
        {
            MessageBox.Show(this, strErrMsg, Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
            return;
        }

        /// <summary>
        /// iniファイル（BFSRV.INI）にログ削除条件が既に記載されているかを確認
        /// </summary>
        private bool LogDelInfoCheck()
        {
            // ログ削除を自動的に行うかどうか
            // 読み取った値の妥当性が示されていない場合（初回起動時など）
            if(bpi.nLogDelFlag != 0 && bpi.nLogDelFlag != 1)
            {
                // Any single invalid value rejects the whole stored set, and LoadSetting then
                // falls back to the defaults for all four values.
                return false;
            }

            // ログ削除時にバックアップを行うかどうか（行うなら"1"、行わないなら"0"）
            // 読み取った値の妥当性が示されていない場合（初回起動時など）
            if(bpi.nLogBackup != 0 && bpi.nLogBackup != 1)
            {
                return false;
            }

            // ログ削除条件の単位。"単位は 0:日, 1:月"
            // 読み取った値の妥当性が示されていない場合（初回起動時など）
            if(bpi.nLogDelConditionUnit != MONTHUNIT && bpi.nLogDelConditionUnit != DAYUNIT)
            {
                // Only 0 (days) and 1 (months) are accepted.
                return false;
            }

            // ログ削除条件（日またはヶ月）
            // 読み取った値の上限/下限値が不正な場合（初回起動時など）
            if(bpi.nLogDelCondition < 1 || bpi.nLogDelCondition > 99)
            {
                // The range 1 to 99 matches the Minimum and Maximum of both NumericUpDown
                // controls.
                return false;
            }
            
            // 例外的なログ保存条件はなし、と判断
            return true;
        }

    }
}
