/*
 * Shows a dialog that creates or edits one row of BF_COMPUTER_M. The row holds a computer's name,
 * its policy set and its priority. The constructor stores the mode and IDs, then calls
 * ShowComputerProp, which loads the existing record in edit mode and fills both combo boxes from
 * the master tables. It keeps an ID-to-name Hashtable for each combo box. btnOK_Click checks the
 * name's length, format and uniqueness, then inserts or updates inside a CAccessDB transaction,
 * using GetHashKey to turn the chosen names back into IDs. The dialog closes with DialogResult.OK
 * only after a commit.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// FrmSetComputer ﾌｫｰﾑ
	/// </summary>
	public class FrmSetComputer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed as the first argument to Common.CreateUID when a new computer row is inserted.
		/// </summary>
		private const string CREATECOMPUTERUID = "52";
		/// <summary>
		/// Serves as the TextBox MaxLength and as the limit for the value DataCheck.GetByteLength
		/// returns for the trimmed name in btnOK_Click.
		/// </summary>
		private const int MAXLENGTH_COMPUTERNAME	= 128;		//ｺﾝﾋﾟｭｰﾀ名の文字数

		#region    Windows フォーム デザイナ生成のコード 
		/// <summary>
		/// Ｃｏｍｐｕｔｅｒｌａｂｅｌ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblComputer;
		/// <summary>
		/// Ｔｅｘｔ１ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.TextBox  	txtComputer;
		/// <summary>
		/// Ｉｐａｄｄｒｅｓｓｌａｂｅｌ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblIPAddr;
		/// <summary>
		/// Ｔｅｘｔ３ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.TextBox  	txtIPAddr;
		/// <summary>
		/// Ｌａｂｅｌ３ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblPolicySet;
		/// <summary>
		/// Ｃｏｍｂｏ１ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.ComboBox  	cmbPolicySet;
		/// <summary>
		/// Ｌａｂｅｌ１ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Label  label1;
		/// <summary>
		/// Ｃｏｍｂｏ２ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.ComboBox  	cmbPriority;
		/// <summary>
		/// ｂｕｔｔｏｎ１ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Button  	btnOK;
		/// <summary>
		/// ｂｕｔｔｏｎ２ ﾌﾟﾚﾟｺﾝﾄﾛｰﾙ
		/// </summary>
		private System.Windows.Forms.Button  	btnCancel;

		/// <summary>
		/// True means insert mode: ShowComputerProp skips reading an existing record and
		/// btnOK_Click inserts instead of updating.
		/// </summary>
		private bool bCreate;
		/// <summary>
		/// Identifies the row to load and update in edit mode; in create mode the new ID comes from
		/// Common.CreateUID instead.
		/// </summary>
		private string strComputerUID="";
		/// <summary>
		/// Written, along with strClassUID, only into DEP_UID and CLASS_ID of a newly inserted row;
		/// updates leave those columns alone.
		/// </summary>
		private string strDepUID="";
		private string strClassUID="";
		private int nType;

		/// <summary>
		/// Maps POLICYSET_ID to POLICYSET_NAME. The combo box holds only names, so saving needs
		/// GetHashKey to reverse the lookup.
		/// </summary>
		private System.Collections.Hashtable hshPolicySet;
		/// <summary>
		/// Maps PRIORITY_ID to PRIORITY_NAME for cmbPriority, in the same way as hshPolicySet.
		/// </summary>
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
		/// <param name='strDepUID'></param> 
		/// <param name='strClassUID'></param> 
		/// <param name='strComputerUID'></param> 
		/// <param name='nType'></param>
		/// <param name='bCreate'></param>
		public FrmSetComputer(String strDepUID ,String strClassUID,string strComputerUID, int nType, bool bCreate)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// These fields must be set before ShowComputerProp runs, because it reads bCreate.
			this.strDepUID = strDepUID;
			this.strClassUID = strClassUID;
			this.strComputerUID = strComputerUID;
			this.bCreate = bCreate;
			this.nType = nType;

			// Both tables must exist before ShowComputerProp adds entries to them.
			hshPolicySet = new System.Collections.Hashtable();
			hshPriority = new System.Collections.Hashtable();

			// The result is ignored; if loading fails, a warning is shown and the dialog still
			// opens with whatever was filled in.
			ShowComputerProp(strComputerUID);///ﾌｫｰﾑのﾃﾞｰﾀを表示
			
			IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
			this.Icon = iconHandler.IconsFromFile((IntPtr)108);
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
			this.lblComputer = new System.Windows.Forms.Label();
			this.txtComputer = new System.Windows.Forms.TextBox();
			this.lblIPAddr = new System.Windows.Forms.Label();
			this.txtIPAddr = new System.Windows.Forms.TextBox();
			this.lblPolicySet = new System.Windows.Forms.Label();
			this.cmbPolicySet = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbPriority = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblComputer
			// 
			this.lblComputer.Location = new System.Drawing.Point(9, 13);
			this.lblComputer.Name = "lblComputer";
			this.lblComputer.Size = new System.Drawing.Size(80, 16);
			this.lblComputer.TabIndex = 0;
			this.lblComputer.Text = "コンピュータ(&C):";
			// 
			// txtComputer
			// 
			this.txtComputer.Location = new System.Drawing.Point(112, 9);
			this.txtComputer.MaxLength = MAXLENGTH_COMPUTERNAME;
			this.txtComputer.Name = "txtComputer";
			this.txtComputer.Size = new System.Drawing.Size(192, 19);
			this.txtComputer.TabIndex = 1;
			this.txtComputer.Text = "";
			// 
			// lblIPAddr
			// 
			this.lblIPAddr.Location = new System.Drawing.Point(9, 42);
			this.lblIPAddr.Name = "lblIPAddr";
			this.lblIPAddr.Size = new System.Drawing.Size(80, 16);
			this.lblIPAddr.TabIndex = 2;
			this.lblIPAddr.Text = "IPアドレス(&I):";
			// 
			// txtIPAddr
			// 
			this.txtIPAddr.Location = new System.Drawing.Point(112, 37);
			this.txtIPAddr.Name = "txtIPAddr";
			this.txtIPAddr.ReadOnly = true;
			this.txtIPAddr.Size = new System.Drawing.Size(192, 19);
			this.txtIPAddr.TabIndex = 3;
			this.txtIPAddr.Text = "";
			// 
			// lblPolicySet
			// 
			this.lblPolicySet.Location = new System.Drawing.Point(9, 70);
			this.lblPolicySet.Name = "lblPolicySet";
			this.lblPolicySet.Size = new System.Drawing.Size(88, 16);
			this.lblPolicySet.TabIndex = 4;
			this.lblPolicySet.Text = "ポリシーセット(&S):";
			// 
			// cmbPolicySet
			// 
			this.cmbPolicySet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPolicySet.Location = new System.Drawing.Point(112, 65);
			this.cmbPolicySet.Name = "cmbPolicySet";
			this.cmbPolicySet.Size = new System.Drawing.Size(192, 20);
			this.cmbPolicySet.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 99);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 6;
			this.label1.Text = "優先度(&P):";
			// 
			// cmbPriority
			// 
			this.cmbPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPriority.Location = new System.Drawing.Point(112, 94);
			this.cmbPriority.Name = "cmbPriority";
			this.cmbPriority.Size = new System.Drawing.Size(192, 20);
			this.cmbPriority.TabIndex = 7;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(122, 123);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(216, 123);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmSetComputer
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(314, 155);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmbPriority);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbPolicySet);
			this.Controls.Add(this.lblPolicySet);
			this.Controls.Add(this.txtIPAddr);
			this.Controls.Add(this.txtComputer);
			this.Controls.Add(this.lblIPAddr);
			this.Controls.Add(this.lblComputer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetComputer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "コンピュータのプロパティ";
			this.ResumeLayout(false);

		}
		#endregion

		#region ｺﾝﾋﾟｭｰﾀ設定情報を表示する
		/// <summary>
		/// ｺﾝﾋﾟｭｰﾀ設定情報を表示する
		/// </summary>
		private bool ShowComputerProp(string strMachineUID)
		{
			bool bReturn=false;
			DataSet ds = null;
			string strSQL = null;

			try
			{
				if(!bCreate)
				{
					ds=new DataSet();
					strSQL="select COMPUTER_NAME,IPADRESS from BF_COMPUTER_M where COMPUTER_ID='"+strMachineUID+"'";
					ds=CAccessDB.Fill(strSQL);

					// If no row matches, the name and IP boxes stay empty. The IP box is
					// read-only, so it is only displayed.
					if(ds.Tables[0].Rows.Count>0)//ｺﾝﾋﾟｭｰﾀ情報
					{
						this.txtComputer.Text = GetFieldValue(ds,0,"COMPUTER_NAME");
						this.txtIPAddr.Text  =GetFieldValue(ds,0,"IPADRESS");
					}
				}

				// A repeated POLICYSET_ID is skipped, so each ID gives at most one combo item, in
				// query row order.
				strSQL="select POLICYSET_ID,POLICYSET_NAME from BF_PLICYSET_M";
				ds=CAccessDB.Fill(strSQL);
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					string strID=GetFieldValue(ds,i,"POLICYSET_ID");
					if(!hshPolicySet.ContainsKey(strID))
					{
						hshPolicySet.Add(strID,GetFieldValue(ds,i,"POLICYSET_NAME"));
						cmbPolicySet.Items.Add(GetFieldValue(ds,i,"POLICYSET_NAME"));
					}
				}
				// Adds the 未構成 entry under key "0" only when no loaded policy set already has that
				// name, so it appears once.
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
				// New computers start at 未構成 and 低; if no loaded priority is named 低, the priority
				// selection stays empty.
				if(bCreate)//新規作成の時
				{
					cmbPolicySet.SelectedItem = "未構成";//初期化
					cmbPriority.SelectedItem = "低";
				}
				else
				{
					// The left join yields an empty name when the computer has no matching policy
					// set; GetFieldValue also returns "" when no row comes back, and either case
					// selects 未構成.
					strSQL="select B.POLICYSET_ID,B.POLICYSET_NAME from BF_COMPUTER_M as A left join BF_PLICYSET_M as B on A.POLICYSET_ID=B.POLICYSET_ID where COMPUTER_ID='"+strMachineUID+"'";
					ds=CAccessDB.Fill(strSQL);
					string strPolicySet=GetFieldValue(ds,0,"POLICYSET_NAME");
					if(strPolicySet.Equals(string.Empty))
						cmbPolicySet.SelectedItem="未構成";
					else
						cmbPolicySet.Text=strPolicySet;

					// ISNULL gives priority 1 named 低 when no priority matches. The column alias
					// is read under this exact spelling at the next Fill, so the two must change
					// together.
					strSQL="select ISNULL(B.PRIORITY_ID,1) AS PRIORITY_ID,ISNULL(B.PRIORITY_NAME,'低') AS RPIORITY_NAME from BF_COMPUTER_M as A left join BF_PRIORITY_M as B on A.PRIORITY_ID=B.PRIORITY_ID where COMPUTER_ID='"+strMachineUID+"'";
					ds=CAccessDB.Fill(strSQL);
					cmbPriority.Text=GetFieldValue(ds,0,"RPIORITY_NAME");
				}
				bReturn=true;
				return bReturn;
			}
			catch(Exception e)
			{
				// Errors are written to the console and shown to the user, and the method returns
				// false rather than throwing.
				System.Console.WriteLine("erroermessage == " + e);
				MessageBox.Show(this,e.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				bReturn=false;
				return bReturn;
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
			// The button also has DialogResult.Cancel and is the form's CancelButton, so Escape
			// closes the dialog the same way.
			this.Close();
		}
		#endregion

		#region 名前チェック
		/// <summary>
		/// 名前チェック
		/// </summary>
		/// <param name="strName"></param>
		/// <param name="strReturn"></param>
		/// <returns></returns>
		private bool CheckName(string strName,out string strReturn)
		{
			// On success the caller ignores this placeholder; each failure path replaces it with a
			// formatted message.
			strReturn=new String('0',64);
			if(strName.Trim().Equals(string.Empty))
			{
				strReturn=String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_COMPUTERNAME"));
				return false;
			}
			string strTemp=strName.Trim();
			// At most one backslash is allowed. "DOM\PC01" gives two parts and passes; "A\B\C"
			// gives three and fails; "\PC01" gives an empty first part and fails at the loop.
			string[] astrName=strTemp.Split('\\');
			if(astrName.Length>2)
			{
				strReturn=String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATCOMPUTER"));
				return false;
			}
			for(int i=0;i<astrName.Length;i++)
			{
				if(astrName[i].Equals(string.Empty))
				{
					strReturn=String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATCOMPUTER"));
					return false;
				}
				// Each part, domain or host, must pass DataCheck.CheckDomain.
				if(!DataCheck.CheckDomain(astrName[i]))
				{
					strReturn=String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATCOMPUTER"));
					return false;
				}
			}
			return true;
		}
		#endregion

		#region UIDの生成
		/// <summary>
		/// UIDの生成
		/// </summary>
		/// <returns>UID</returns>
		private string CreateUID(string strType1, out string strReturn)
		{
			strReturn = new String('0',32);

			try
			{
				// ODBC binds parameters by position, so the Add order below must match the five ?
				// markers: three inputs, then the two outputs.
				System.Data.Odbc.OdbcCommand sp = CAccessDB.connection.CreateCommand();
				sp.CommandType = System.Data.CommandType.StoredProcedure;

				// Parameter
				string		strCODE		= "";	//ｺｰﾄﾞ
				string		strCO_CODE	= "";	//連用ｺｰﾄﾞ


				string strUIDKind = strType1;
				sp.Parameters.Add("@strUIDKind",	System.Data.Odbc.OdbcType.VarChar, 2).Value	= strUIDKind;
				sp.Parameters.Add("@strCODE",		System.Data.Odbc.OdbcType.VarChar, 10).Value	= strCODE;
				sp.Parameters.Add("@strCO_CODE",		System.Data.Odbc.OdbcType.VarChar, 10).Value	= strCO_CODE;

				System.Data.Odbc.OdbcParameter sp1 = new System.Data.Odbc.OdbcParameter("@strUID", System.Data.Odbc.OdbcType.VarChar, 10,
					System.Data.ParameterDirection.Output, true, ((System.Byte)(0)), ((System.Byte)(0)),
					"", System.Data.DataRowVersion.Current, null);
				System.Data.Odbc.OdbcParameter sp2 = new System.Data.Odbc.OdbcParameter("@strReturn", System.Data.Odbc.OdbcType.VarChar, 100,
					System.Data.ParameterDirection.Output, true, ((System.Byte)(0)), ((System.Byte)(0)),
					"", System.Data.DataRowVersion.Current, null);

				sp.Parameters.Add(sp1);
				sp.Parameters.Add(sp2);

				sp.CommandText = "{ call prdGetUID(?, ?, ?, ?, ?) }";	//ｺﾝﾋﾟｭｰﾀ
				sp.CommandTimeout = CAccessDB.COMMAND_TIMEOUT;
				// Enlists in the shared CAccessDB transaction, so the UID call commits or rolls
				// back with the caller's work.
				sp.Transaction = CAccessDB.myTransaction;

				sp.ExecuteNonQuery();

				if(sp2.Value.ToString().Equals(String.Empty))
					strReturn = null;
				else
					strReturn=sp2.Value.ToString();

				strReturn=sp2.Value.ToString();

				string strUID = sp1.Value.ToString();
				return strUID;
			}
			catch
			{
				// Any failure yields an empty UID instead of an exception.
				return "";
			}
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
			// The SQL_STR result is used only inside SQL text; the length and format checks below
			// use the raw trimmed text.
			string strComputerName=CAccessDB.SQL_STR(txtComputer.Text.Trim());
			string strSQL;
			int nValue;
			DataSet ds=null;
			
			string strReturn="";
			// The length check runs before CheckName, so an overlong name gets the length message
			// rather than a format message.
			if(DataCheck.GetByteLength(txtComputer.Text.Trim()) > MAXLENGTH_COMPUTERNAME)
			{
				string strMessage=Common.GetResourceString("MES_COMM_INPUTLENGTH");
				strMessage=string.Format(strMessage,MAXLENGTH_COMPUTERNAME);//ｺﾝﾋﾟｭｰﾀ名
				MessageBox.Show(this,strMessage,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtComputer.Focus();
				return;
			}
			if(!CheckName(txtComputer.Text.Trim(),out strReturn))
			{
				MessageBox.Show(this,strReturn,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtComputer.Focus();
				return;
			}

			if(bCreate)
			{
				try
				{
					///
					///既に登録されているｺﾝﾋﾟｭｰﾀのチェック
					///
					strSQL				= " select count(*) as SameName from BF_COMPUTER_M where  COMPUTER_NAME='" + strComputerName + "'";
				
					ds					= CAccessDB.Fill(strSQL);
				
					nValue				= Int32.Parse(GetFieldValue(ds,0,"SameName"));
				
					if(nValue > 0)
					{
						
						MessageBox.Show(this,String.Format(Common.GetResourceString("MES_COMM_INPUTREPEAT"),Common.GetResourceString("MES_COMM_COMPUTER")),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
						return;
					}

					string strMachineUID;

					// The transaction spans both UID generation and the insert. A non-null
					// strReturn from Common.CreateUID is thrown and rolled back in the catch.
					CAccessDB.BeginTransaction();

					strMachineUID=Common.CreateUID(CREATECOMPUTERUID,"","",out strReturn);
					if(strReturn!=null)throw new Exception(strReturn);

					// Unlisted details are null, and status and change flag are 0. GetHashKey
					// returns either a quoted ID such as '0' or the bare word null.
					strSQL="insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,LOGIN_ACCOUNT,IPADRESS,MACADRESS,OS,CLASS_ID,UPDATEDATE,COMPUTER_STATUS_ID,CHANGE_FLAG,POLICYSET_ID,PRIORITY_ID,	NETWORK_ID)"+
					"VALUES ('"+strMachineUID+"','"+strComputerName+"','"+strDepUID+"',null,null,null,null,'"+
					strClassUID+"',null,0,0,"+GetHashKey(hshPolicySet,cmbPolicySet.Text)+","+GetHashKey(hshPriority,cmbPriority.Text)+",null) ";

					CAccessDB.NonQuery(strSQL);
					// The new ID is published to FrmMain.strCreatedUID before the commit.
					FrmMain.strCreatedUID = strMachineUID;


					CAccessDB.Commit();
				}
				catch(Exception err)
				{
					CAccessDB.Rollback();
					MessageBox.Show(this,err.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
			}
			else
			{
				// Excluding the record itself lets an edit that keeps the same name pass the
				// uniqueness check.
				strSQL="select count(*) as SameName from BF_COMPUTER_M   where COMPUTER_ID<> '"+strComputerUID+"' and COMPUTER_NAME = '"+strComputerName+"'";
				try
				{			
				
					ds=CAccessDB.Fill(strSQL);
				
					nValue=Int32.Parse(GetFieldValue(ds,0,"SameName"));
				
					if(nValue>0)
				
					{
						MessageBox.Show(this,String.Format(Common.GetResourceString("MES_COMM_INPUTREPEAT"),Common.GetResourceString("MES_COMM_COMPUTER")),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
						return;
					}
				
					CAccessDB.BeginTransaction();

					// Only the name, policy set and priority change; the department, class and IP
					// are not touched.
					strSQL="update BF_COMPUTER_M set COMPUTER_NAME='"+strComputerName+"', POLICYSET_ID="+GetHashKey(hshPolicySet,cmbPolicySet.Text)+", PRIORITY_ID="+GetHashKey(hshPriority,cmbPriority.Text)+
					" where COMPUTER_ID='"+strComputerUID+"'";
					
					CAccessDB.NonQuery(strSQL);
					FrmMain.strCreatedUID = strComputerUID;
					CAccessDB.Commit();

				}
				catch(Exception err)
				{
					CAccessDB.Rollback();
					MessageBox.Show(this,err.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
			}
			// Reached only after a successful commit; every validation or database error returns
			// earlier and leaves the dialog open.
			this.DialogResult=DialogResult.OK;
			this.Close();

		}
		#endregion
	

		#region ﾊｯｼｭﾃｰﾌﾞﾙｷｰの取得
		/// <summary>
		/// ﾊｯｼｭﾃｰﾌﾞﾙｷｰの取得
		/// </summary>
		/// <returns></returns>
		private string GetHashKey(System.Collections.Hashtable ht,string strValue)
		{
			// The literal "null" goes into the SQL when the text is empty or matches no name. For
			// example, 未構成 stored under "0" yields "'0'".
			string strReturn="null";
			if(!strValue.Equals(string.Empty))
			{
				System.Collections.IDictionaryEnumerator enmKey = ht.GetEnumerator() ;
				while(enmKey.MoveNext())
				{
					// This is a linear search by value; the first match in Hashtable enumeration
					// order wins.
					if(enmKey.Value.Equals(strValue))
					{
						strReturn="'";
						strReturn +=enmKey.Key.ToString();
						strReturn +="'";
						break;

					}				
				}
			}
			return strReturn;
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
			try
			{
				// Returns "" for a null dataset, no tables, no rows, a negative row or an empty
				// column name, so callers can test for string.Empty instead of catching.
				if(ds==null||ds.Tables.Count==0)return "";
				int row_tmp=ds.Tables[0].Rows.Count;
				if(row_tmp==0)return "";
				if(row>row_tmp || row<0 || strVolumn.Equals(string.Empty))return "";
				
				
				return ds.Tables[0].Rows[row][strVolumn].ToString();

			}
			catch(Exception e)
			{
				// Other failures, such as an unknown column name, reach the caller's catch block.
				throw e;
			}
		}
		#endregion
	}
}
