/*
 * Creates or edits one user registration in a department, and optionally a class: user name, login
 * account, computer, policy set and priority. The constructor stores the context and calls
 * ShowUserProp, which fills both combo boxes from master tables through hashtables that map ID to
 * name. When editing, ShowUserProp also loads the first matching BF_USER_M row. OK runs CheckInput
 * and IsUserRepeat, then in one transaction either inserts member, attachment, user and optional
 * class rows, or updates the names and the BF_USER_M row identified by the old account and
 * computer. NewIDParam turns the chosen names back into IDs, and the member UID is left in
 * FrmMain.strCreatedUID.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Data;
	using System.Data.Odbc;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// FrmSetUser ﾌｫｰﾑ
	/// </summary>
	public class FrmSetUser : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed to Common.CreateUID together with the company code when a new member is created.
		/// </summary>
		private const string CREATEUSERUID = "03";
		/// <summary>
		/// This value is the computer box's default and skips the name-format check in CheckInput.
		/// </summary>
		private const string ANY_COMPUTER = "*";				//全てのｺﾝﾋﾟｭｰﾀ
		/// <summary>
		/// Like the two limits below, this is compared with DataCheck.GetByteLength in CheckInput,
		/// in addition to the TextBox MaxLength.
		/// </summary>
		private const int MAXLENGTH_USERNAME		= 40;		//ﾕｰｻﾞ名の文字数
		private const int MAXLENGTH_ACCOUNT			= 255;		//ﾛｸﾞｲﾝｱｶｳﾝﾄの文字数
		private const int MAXLENGTH_COMPUTERNAME	= 128;		//ｺﾝﾋﾟｭｰﾀ名の文字数

		#region    Windows フォーム デザイナ生成のコード 
		/// <summary>
		/// ﾕｰｻﾞ名ﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblName;
		/// <summary>
		/// ﾕｰｻﾞ名
		/// </summary>
		private System.Windows.Forms.TextBox  	txtName;
		/// <summary>
		/// ﾛｸﾞｲﾝｱｶｳﾝﾄﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblAccount;
		/// <summary>
		/// ﾛｸﾞｲﾝｱｶｳﾝﾄ
		/// </summary>
		private System.Windows.Forms.TextBox  	txtAccount;
		/// <summary>
		/// ｺﾝﾋﾟｭｰﾀﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblComputer;
		/// <summary>
		/// ｺﾝﾋﾟｭｰﾀ('*'は全てのｺﾝﾋﾟｭｰﾀ)
		/// </summary>
		private System.Windows.Forms.TextBox  	txtComputer;
		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblPolicySet;
		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄ
		/// </summary>
		private System.Windows.Forms.ComboBox  	cmbPolicySet;
		/// <summary>
		/// 優先度ﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblPriority;
		/// <summary>
		/// 優先度
		/// </summary>
		private System.Windows.Forms.ComboBox  	cmbPriority;
		/// <summary>
		/// OKﾎﾞﾀﾝ
		/// </summary>
		private System.Windows.Forms.Button  	btnOK;
		/// <summary>
		/// ｷｬﾝｾﾙﾎﾞﾀﾝ
		/// </summary>
		private System.Windows.Forms.Button  	btnCancel;

		/// <summary>
		/// Chooses the insert path or the update path in btnOK_Click, and whether IsUserRepeat
		/// excludes this user.
		/// </summary>
		private bool bCreate;
		/// <summary>
		/// Read only on the edit path, where it names the existing member.
		/// </summary>
		private string strUserUID="";
		private string strDepUID="";
		/// <summary>
		/// Empty means the user is outside any class; the constructor maps null to "" so
		/// Equals(string.Empty) checks work.
		/// </summary>
		private string strClassUID="";
		private int nType;

		//編集前のﾛｸﾞｲﾝｱｶｳﾝﾄとｺﾝﾋﾟｭｰﾀ(BF_USER_Mの行を特定する)
		private string strOldAccount=null;
		/// <summary>
		/// Both stay null until a BF_USER_M row is loaded; btnOK_Click inserts a new row when
		/// strOldAccount is null.
		/// </summary>
		private string strOldComputer=null;

		/// <summary>
		/// Both map ID strings to display names; the combo boxes hold only names, so NewIDParam
		/// searches by value to get the ID back.
		/// </summary>
		private System.Collections.Hashtable hshPolicySet;
		private System.Collections.Hashtable hshPriority;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌｫｰﾑの初期化
		/// </summary>
		/// <param name='strDepUID'>所属部署のUID</param> 
		/// <param name='strClassUID'>所属ｸﾗｽのID(ｸﾗｽ外はnull)</param> 
		/// <param name='strUserUID'>ﾕｰｻﾞのUID(新規作成はnull)</param> 
		/// <param name='nType'>親ﾉｰﾄﾞの種類</param>
		/// <param name='bCreate'>新規作成</param>
		public FrmSetUser(string strDepUID, string strClassUID, string strUserUID, int nType, bool bCreate)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.strDepUID = strDepUID;
			// Null becomes "" so later comparisons against string.Empty do not fail on null.
			this.strClassUID = (strClassUID == null) ? "" : strClassUID;
			this.strUserUID = strUserUID;
			this.bCreate = bCreate;
			this.nType = nType;

			hshPolicySet = new System.Collections.Hashtable();
			hshPriority = new System.Collections.Hashtable();

			// Runs after the hashtables are created because it fills them.
			ShowUserProp(strUserUID);///ﾌｫｰﾑのﾃﾞｰﾀを表示

			IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
			this.Icon = iconHandler.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_USER);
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
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblAccount = new System.Windows.Forms.Label();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.lblComputer = new System.Windows.Forms.Label();
			this.txtComputer = new System.Windows.Forms.TextBox();
			this.lblPolicySet = new System.Windows.Forms.Label();
			this.cmbPolicySet = new System.Windows.Forms.ComboBox();
			this.lblPriority = new System.Windows.Forms.Label();
			this.cmbPriority = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(9, 13);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(96, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "ユーザ名(&N):";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(112, 9);
			this.txtName.MaxLength = MAXLENGTH_USERNAME;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(192, 19);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// lblAccount
			// 
			this.lblAccount.Location = new System.Drawing.Point(9, 42);
			this.lblAccount.Name = "lblAccount";
			this.lblAccount.Size = new System.Drawing.Size(100, 16);
			this.lblAccount.TabIndex = 2;
			this.lblAccount.Text = "ログインアカウント(&A):";
			// 
			// txtAccount
			// 
			this.txtAccount.Location = new System.Drawing.Point(112, 37);
			this.txtAccount.MaxLength = MAXLENGTH_ACCOUNT;
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(192, 19);
			this.txtAccount.TabIndex = 3;
			this.txtAccount.Text = "";
			// 
			// lblComputer
			// 
			this.lblComputer.Location = new System.Drawing.Point(9, 70);
			this.lblComputer.Name = "lblComputer";
			this.lblComputer.Size = new System.Drawing.Size(96, 16);
			this.lblComputer.TabIndex = 4;
			this.lblComputer.Text = "コンピュータ(&C):";
			// 
			// txtComputer
			// 
			this.txtComputer.Location = new System.Drawing.Point(112, 65);
			this.txtComputer.MaxLength = MAXLENGTH_COMPUTERNAME;
			this.txtComputer.Name = "txtComputer";
			this.txtComputer.Size = new System.Drawing.Size(192, 19);
			this.txtComputer.TabIndex = 5;
			this.txtComputer.Text = ANY_COMPUTER;
			// 
			// lblPolicySet
			// 
			this.lblPolicySet.Location = new System.Drawing.Point(9, 98);
			this.lblPolicySet.Name = "lblPolicySet";
			this.lblPolicySet.Size = new System.Drawing.Size(96, 16);
			this.lblPolicySet.TabIndex = 6;
			this.lblPolicySet.Text = "ポリシーセット(&S):";
			// 
			// cmbPolicySet
			// 
			this.cmbPolicySet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPolicySet.Location = new System.Drawing.Point(112, 93);
			this.cmbPolicySet.Name = "cmbPolicySet";
			this.cmbPolicySet.Size = new System.Drawing.Size(192, 20);
			this.cmbPolicySet.TabIndex = 7;
			// 
			// lblPriority
			// 
			this.lblPriority.Location = new System.Drawing.Point(9, 127);
			this.lblPriority.Name = "lblPriority";
			this.lblPriority.Size = new System.Drawing.Size(96, 16);
			this.lblPriority.TabIndex = 8;
			this.lblPriority.Text = "優先度(&P):";
			// 
			// cmbPriority
			// 
			this.cmbPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPriority.Location = new System.Drawing.Point(112, 122);
			this.cmbPriority.Name = "cmbPriority";
			this.cmbPriority.Size = new System.Drawing.Size(192, 20);
			this.cmbPriority.TabIndex = 9;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(122, 151);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(216, 151);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmSetUser
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(314, 183);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmbPriority);
			this.Controls.Add(this.lblPriority);
			this.Controls.Add(this.cmbPolicySet);
			this.Controls.Add(this.lblPolicySet);
			this.Controls.Add(this.txtComputer);
			this.Controls.Add(this.lblComputer);
			this.Controls.Add(this.txtAccount);
			this.Controls.Add(this.lblAccount);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetUser";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ユーザのプロパティ";
			this.ResumeLayout(false);

		}
		#endregion

		#region ﾕｰｻﾞ設定情報を表示する
		/// <summary>
		/// ﾕｰｻﾞ設定情報を表示する
		/// </summary>
		private bool ShowUserProp(string strMemberUID)
		{
			DataSet ds = null;
			string strSQL = null;

			try
			{
				strSQL="select POLICYSET_ID,POLICYSET_NAME from BF_PLICYSET_M";
				ds=CAccessDB.Fill(strSQL);
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					string strID=GetFieldValue(ds,i,"POLICYSET_ID");
					// Repeated IDs are skipped, so Hashtable.Add cannot throw and the combo box
					// shows no duplicates.
					if(!hshPolicySet.ContainsKey(strID))
					{
						hshPolicySet.Add(strID,GetFieldValue(ds,i,"POLICYSET_NAME"));
						cmbPolicySet.Items.Add(GetFieldValue(ds,i,"POLICYSET_NAME"));
					}
				}
				// Makes sure the default entry exists, under ID "0", so the selection below has a
				// target.
				if(!hshPolicySet.ContainsValue("未構成"))
				{
					hshPolicySet.Add("0","未構成");
					cmbPolicySet.Items.Add("未構成");
				}

				strSQL="select PRIORITY_ID,PRIORITY_NAME from BF_PRIORITY_M";
				ds=CAccessDB.Fill(strSQL);
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					string strID=GetFieldValue(ds,i,"PRIORITY_ID");
					if(!hshPriority.ContainsKey(strID))
					{
						hshPriority.Add(strID,GetFieldValue(ds,i,"PRIORITY_NAME"));
						cmbPriority.Items.Add(GetFieldValue(ds,i,"PRIORITY_NAME"));
					}
				}
				// These defaults stay in place for new users and for edits that find no BF_USER_M
				// row.
				cmbPolicySet.SelectedItem = "未構成";//初期化
				cmbPriority.SelectedItem = "低";

				if(!bCreate)
				{
					strSQL="select MBR_NAME from US_MEMBER_M where MBR_UID=?";
					txtName.Text=CAccessDB.GetADataString(strSQL,NewParam(strMemberUID));

					//部署でのﾕｰｻﾞ登録(ﾛｸﾞｲﾝｱｶｳﾝﾄ、ｺﾝﾋﾟｭｰﾀ、ﾎﾟﾘｼｰｾｯﾄ、優先度)
					strSQL="select LOGIN_ACCOUNT,COMPUTER_NAME,POLICYSET_ID,PRIORITY_ID from BF_USER_M where MBR_UID=? and DEP_UID=? order by LOGIN_ACCOUNT,COMPUTER_NAME";
					ds=CAccessDB.Fill(strSQL,NewParam(strMemberUID),NewParam(strDepUID));
					if(ds.Tables[0].Rows.Count>0)
					{
						// The old values are kept so the later update can find this exact row.
						strOldAccount=GetFieldValue(ds,0,"LOGIN_ACCOUNT");
						strOldComputer=GetFieldValue(ds,0,"COMPUTER_NAME");
						txtAccount.Text=strOldAccount;
						txtComputer.Text=strOldComputer;

						string strPolicySetID=GetFieldValue(ds,0,"POLICYSET_ID");
						// An ID missing from the hashtable leaves the default selection in place.
						if(hshPolicySet.ContainsKey(strPolicySetID))
							cmbPolicySet.SelectedItem=hshPolicySet[strPolicySetID];
						string strPriorityID=GetFieldValue(ds,0,"PRIORITY_ID");
						if(hshPriority.ContainsKey(strPriorityID))
							cmbPriority.SelectedItem=hshPriority[strPriorityID];
					}
				}
				return true;
			}
			catch(Exception e)
			{
				// The form still opens after an error; any fields not yet filled keep their
				// defaults.
				MessageBox.Show(this,e.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
		}
		#endregion

		#region キャンセルボタン
		/// <summary>
		/// キャンセルボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region 入力チェック
		/// <summary>
		/// 入力チェック(ｴﾗｰの場合はﾒｯｾｰｼﾞを表示し、その項目にﾌｫｰｶｽを移す)
		/// </summary>
		/// <returns>正しい場合はtrue</returns>
		private bool CheckInput()
		{
			// txtError is set in every branch that sets strMessage, so Focus below always has a
			// target.
			string strMessage=null;
			TextBox txtError=null;

			// All checks use trimmed text and run in order: name, account, then computer; the
			// first failure wins.
			if(txtName.Text.Trim().Equals(string.Empty))
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_USERNAME"));
				txtError=txtName;
			}
			else if(DataCheck.GetByteLength(txtName.Text.Trim()) > MAXLENGTH_USERNAME)
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"),MAXLENGTH_USERNAME);
				txtError=txtName;
			}
			else if(txtAccount.Text.Trim().Equals(string.Empty))
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_LOGINACCOUNT"));
				txtError=txtAccount;
			}
			else if(DataCheck.GetByteLength(txtAccount.Text.Trim()) > MAXLENGTH_ACCOUNT)
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"),MAXLENGTH_ACCOUNT);
				txtError=txtAccount;
			}
			else if(!DataCheck.CheckAccountName(txtAccount.Text.Trim()))
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATACCOUNT"));
				txtError=txtAccount;
			}
			else if(txtComputer.Text.Trim().Equals(string.Empty))
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_COMPUTERNAME"));
				txtError=txtComputer;
			}
			else if(DataCheck.GetByteLength(txtComputer.Text.Trim()) > MAXLENGTH_COMPUTERNAME)
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"),MAXLENGTH_COMPUTERNAME);
				txtError=txtComputer;
			}
			else if(!txtComputer.Text.Trim().Equals(ANY_COMPUTER) && !CheckName(txtComputer.Text.Trim()))
			{
				strMessage=String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATCOMPUTER"));
				txtError=txtComputer;
			}

			if(strMessage!=null)
			{
				MessageBox.Show(this,strMessage,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtError.Focus();
				return false;
			}
			return true;
		}
		#endregion

		#region 名前チェック
		/// <summary>
		/// 名前チェック([ﾄﾞﾒｲﾝ\]名前)
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		private bool CheckName(string strName)
		{
			// At most one backslash is allowed, neither part may be empty, and each part must pass
			// DataCheck.CheckDomain.
			string[] astrName=strName.Split('\\');
			if(astrName.Length>2)
				return false;
			for(int i=0;i<astrName.Length;i++)
			{
				if(astrName[i].Equals(string.Empty))
					return false;
				if(!DataCheck.CheckDomain(astrName[i]))
					return false;
			}
			return true;
		}
		#endregion

		#region 重複チェック
		/// <summary>
		/// 同じ部署(ｸﾗｽ)に同じﾛｸﾞｲﾝｱｶｳﾝﾄとｺﾝﾋﾟｭｰﾀのﾕｰｻﾞが登録されているか
		/// </summary>
		/// <returns>登録されている場合はtrue</returns>
		private bool IsUserRepeat(string strAccount,string strComputer)
		{
			// Counts users with the same account, computer and department; the left join adds
			// class membership so the filter below can split by class.
			string strSQL="select count(*) as SameUser from BF_USER_M u left join BF_CLASS_USER_M c on c.MBR_UID = u.MBR_UID "+
				"where u.LOGIN_ACCOUNT = ? and u.COMPUTER_NAME = ? and u.DEP_UID = ? ";
			OdbcParameter[] aParam;
			// Outside a class only users with no class row are counted; inside a class only
			// members of that class are counted.
			if(strClassUID.Equals(string.Empty))
			{
				strSQL+="and c.CLASS_ID is null ";
				aParam=new OdbcParameter[]{NewParam(strAccount),NewParam(strComputer),NewParam(strDepUID)};
			}
			else
			{
				strSQL+="and c.CLASS_ID = ? ";
				aParam=new OdbcParameter[]{NewParam(strAccount),NewParam(strComputer),NewParam(strDepUID),NewParam(strClassUID)};
			}
			// When editing, the user being edited is excluded; its parameter is appended last to
			// match the placeholder order.
			if(!bCreate)
			{
				strSQL+="and u.MBR_UID <> ? ";
				OdbcParameter[] aParamEdit=new OdbcParameter[aParam.Length+1];
				aParam.CopyTo(aParamEdit,0);
				aParamEdit[aParam.Length]=NewParam(strUserUID);
				aParam=aParamEdit;
			}
			DataSet ds=CAccessDB.Fill(strSQL,aParam);
			return Int32.Parse(GetFieldValue(ds,0,"SameUser")) > 0;
		}
		#endregion

		#region OKボタン
		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Validation happens before any database access.
			if(!CheckInput())
				return;

			string strName=txtName.Text.Trim();
			string strAccount=txtAccount.Text.Trim();
			string strComputer=txtComputer.Text.Trim();
			string strSQL;
			string strReturn;

			try
			{
				///
				///既に登録されているﾕｰｻﾞのチェック
				///
				if(IsUserRepeat(strAccount,strComputer))
				{
					// The duplicate check runs before the transaction starts, so a duplicate
					// aborts without any writes.
					MessageBox.Show(this,String.Format(Common.GetResourceString("MES_COMM_INPUTREPEAT"),Common.GetResourceString("MES_COMM_LOGINACCOUNT")),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					txtAccount.Focus();
					return;
				}

				CAccessDB.BeginTransaction();

				if(bCreate)
				{
					//所属部署(会社)の情報
					strSQL="select DEP_CODE,DEP_NAME,CO_UID,CO_CODE,CO_NAME from US_DEPARTMENT_M where DEP_UID=?";
					DataSet dsDep=CAccessDB.Fill(strSQL,NewParam(strDepUID));
					// The company code comes from the department row and is also used to build the
					// new UID.
					string strCoCode=GetFieldValue(dsDep,0,"CO_CODE");

					// CreateUID reports failure through strReturn; throwing sends control to the
					// rollback.
					string strMemberUID=Common.CreateUID(CREATEUSERUID,strCoCode,"",out strReturn);
					if(strReturn!=null)throw new Exception(strReturn);

					strSQL="insert into US_MEMBER_M (MBR_UID,REVERT_CO_UID,MBR_CODE,MBR_NAME) VALUES (?,?,?,?)";
					// MBR_CODE is derived from the new UID through Common.FormatCodeStr.
					CAccessDB.NonQuery(strSQL,NewParam(strMemberUID),NewParam(GetFieldValue(dsDep,0,"CO_UID")),
						NewParam(Common.FormatCodeStr(strMemberUID)),NewParam(strName));

					strSQL="insert into US_ATTACHED_M (DEP_UID,CO_UID,CO_CODE,DEP_CODE,MBR_UID,MBR_NAME,DEP_NAME,CO_NAME) VALUES (?,?,?,?,?,?,?,?)";
					CAccessDB.NonQuery(strSQL,NewParam(strDepUID),NewParam(GetFieldValue(dsDep,0,"CO_UID")),NewParam(strCoCode),
						NewParam(GetFieldValue(dsDep,0,"DEP_CODE")),NewParam(strMemberUID),NewParam(strName),
						NewParam(GetFieldValue(dsDep,0,"DEP_NAME")),NewParam(GetFieldValue(dsDep,0,"CO_NAME")));

					strSQL="insert into BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME,POLICYSET_ID,PRIORITY_ID) VALUES (?,?,?,?,?,?)";
					// The combo box texts are mapped back to their IDs, or NULL when no name
					// matches.
					CAccessDB.NonQuery(strSQL,NewParam(strDepUID),NewParam(strMemberUID),NewParam(strAccount),NewParam(strComputer),
						NewIDParam(hshPolicySet,cmbPolicySet.Text),NewIDParam(hshPriority,cmbPriority.Text));

					// A class row is added only when the user was created inside a class.
					if(!strClassUID.Equals(string.Empty))
					{
						strSQL="insert into BF_CLASS_USER_M (CLASS_ID,MBR_UID) VALUES (?,?)";
						CAccessDB.NonQuery(strSQL,NewParam(strClassUID),NewParam(strMemberUID));
					}

					// The new member's UID is exposed through the static FrmMain.strCreatedUID.
					FrmMain.strCreatedUID = strMemberUID;
				}
				else
				{
					strSQL="update US_MEMBER_M set MBR_NAME=? where MBR_UID=?";
					CAccessDB.NonQuery(strSQL,NewParam(strName),NewParam(strUserUID));

					strSQL="update US_ATTACHED_M set MBR_NAME=? where MBR_UID=?";
					CAccessDB.NonQuery(strSQL,NewParam(strName),NewParam(strUserUID));

					// A loaded row exists, and it is matched on the old account and computer
					// because the user may have changed both.
					if(strOldAccount!=null)
					{
						strSQL="update BF_USER_M set LOGIN_ACCOUNT=?,COMPUTER_NAME=?,POLICYSET_ID=?,PRIORITY_ID=? "+
							"where MBR_UID=? and DEP_UID=? and LOGIN_ACCOUNT=? and COMPUTER_NAME=?";
						CAccessDB.NonQuery(strSQL,NewParam(strAccount),NewParam(strComputer),
							NewIDParam(hshPolicySet,cmbPolicySet.Text),NewIDParam(hshPriority,cmbPriority.Text),
							NewParam(strUserUID),NewParam(strDepUID),NewParam(strOldAccount),NewParam(strOldComputer));
					}
					else
					{
						// An edited user with no row in this department gets a new one.
						strSQL="insert into BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME,POLICYSET_ID,PRIORITY_ID) VALUES (?,?,?,?,?,?)";
						CAccessDB.NonQuery(strSQL,NewParam(strDepUID),NewParam(strUserUID),NewParam(strAccount),NewParam(strComputer),
							NewIDParam(hshPolicySet,cmbPolicySet.Text),NewIDParam(hshPriority,cmbPriority.Text));
					}
					FrmMain.strCreatedUID = strUserUID;
				}

				CAccessDB.Commit();
			}
			catch(Exception err)
			{
				// Any exception, including a failed CreateUID, undoes every write in the
				// transaction.
				CAccessDB.Rollback();
				MessageBox.Show(this,err.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
		#endregion

		#region SQLﾊﾟﾗﾒｰﾀの作成
		/// <summary>
		/// 文字列のSQLﾊﾟﾗﾒｰﾀ(nullはNULL)
		/// </summary>
		private static OdbcParameter NewParam(string strValue)
		{
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.NVarChar;
			// Null is sent as a database NULL.
			param.Value = (strValue == null) ? (object)DBNull.Value : strValue;
			return param;
		}

		/// <summary>
		/// ﾊｯｼｭﾃｰﾌﾞﾙの名前に対応するIDのSQLﾊﾟﾗﾒｰﾀ(見つからない場合はNULL)
		/// </summary>
		private static OdbcParameter NewIDParam(System.Collections.Hashtable ht,string strValue)
		{
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.Int;
			param.Value = DBNull.Value;
			// A linear search by value: the first entry whose name matches gives its key parsed as
			// an int, e.g. "未構成" under key "0" gives 0; with no match the value stays NULL.
			System.Collections.IDictionaryEnumerator enmKey = ht.GetEnumerator();
			while(enmKey.MoveNext())
			{
				if(enmKey.Value.Equals(strValue))
				{
					param.Value = Int32.Parse(enmKey.Key.ToString());
					break;
				}
			}
			return param;
		}
		#endregion

		#region ﾃｰﾌﾞﾙの指定列のｻﾞｰﾀの取得
		/// <summary>
		/// ﾃｰﾌﾞﾙの指定列のｻﾞｰﾀの取得
		/// </summary>
		/// <param name='ds'></param> 
		/// <param name='row'></param> 
		/// <param name='strVolumn'></param> 
		/// <returns></returns>
		private string GetFieldValue(DataSet ds,int row,string strVolumn)
		{
			// Returns "" for a missing dataset or table, a row index out of range, or an empty
			// column name; a database NULL also becomes "" through ToString.
			if(ds==null||ds.Tables.Count==0)return "";
			int row_tmp=ds.Tables[0].Rows.Count;
			if(row_tmp==0)return "";
			if(row>=row_tmp || row<0 || strVolumn.Equals(string.Empty))return "";

			return ds.Tables[0].Rows[row][strVolumn].ToString();
		}
		#endregion
	}
}
