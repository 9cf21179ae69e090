/*
 * Lets the user edit the list of sub-manager computers and their managed networks, then writes the
 * whole list back to the database when OK is pressed. The constructor loads the main-manager names
 * and the non-main sub-manager rows. Consecutive rows with the same computer ID are grouped into
 * one list item, whose Tag holds a SUBMGR_INFO with its networks packed as "NetID,IP,Mask,MgrIP;"
 * entries. Add validates the input, appends an unsaved item with a null ID and opens
 * FrmSetNetWorkMgr; SetEditedNetInfo copies the static m_strNetInfoEdit into the selected item.
 * Delete remembers saved IDs, and OK rewrites the sub-manager rows in one transaction, rolling
 * back on any exception.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.Odbc;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// ｻﾌﾞﾏﾈｰｼﾞｬの設定ﾌｫｰﾑ
	/// </summary>
	public class FrmSetSubManager : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed to Common.CreateUID in btnOK_Click when a new computer row has to be inserted.
		/// </summary>
		private const string CREATECOMPUTERUID = "52";
		/// <summary>
		/// CheckInput compares this with DataCheck.GetByteLength, while the TextBox MaxLength below
		/// limits characters, so both limits apply.
		/// </summary>
		private const int MAXLENGTH_COMPUTERNAME	= 128;		//ｺﾝﾋﾟｭｰﾀ名の文字数
		private const int MAXLENGTH_IPADDR			= 15;		//IPｱﾄﾞﾚｽの文字数

		//ﾘｽﾄの列
		private const int COL_COMPUTERNAME	= 0;
		/// <summary>
		/// These indexes must match the column order in Columns.AddRange and the three-element
		/// string array built in AddListItem.
		/// </summary>
		private const int COL_IPADDR		= 1;
		private const int COL_NETWORK		= 2;

		/// <summary>
		/// 管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ設定ﾌｫｰﾑ(FrmSetNetWorkMgr)が編集した管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ情報("NetID,IP,Mask,MgrIP;"の繰り返し)
		/// </summary>
		public static string m_strNetInfoEdit = "";

		#region    Windows フォーム デザイナ生成のコード 
		private System.Windows.Forms.Label  lblComputer;
		private System.Windows.Forms.TextBox  	txtComputer;
		private System.Windows.Forms.Label  lblIPAddr;
		private System.Windows.Forms.TextBox  	txtIPAddr;
		private System.Windows.Forms.Button  	btnAdd;
		private System.Windows.Forms.Label  lblSubManager;
		private System.Windows.Forms.ListView  	lsvSubManager;
		private System.Windows.Forms.ColumnHeader colComputerName;
		private System.Windows.Forms.ColumnHeader colIPAddr;
		private System.Windows.Forms.ColumnHeader colNetWork;
		private System.Windows.Forms.Button  	btnNetWork;
		private System.Windows.Forms.Button  	btnDelete;
		private System.Windows.Forms.Button  	btnOK;
		private System.Windows.Forms.Button  	btnCancel;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬ情報
		/// </summary>
		private class SUBMGR_INFO
		{
			/// <summary>
			/// Null marks a computer added in this dialog and not yet saved; btnOK_Click fills it
			/// in, and resets it to null if the transaction rolls back.
			/// </summary>
			public string strComputerID = null;		//COMPUTER_ID(新規はnull)
			public string strComputerName = "";		//COMPUTER_NAME
			public string strIPAddr = "";			//IPADRESS
			/// <summary>
			/// Parsed by CNetWorkInfo; an empty string means no managed network, and btnOK_Click
			/// refuses to save such an item.
			/// </summary>
			public string strNetInfo = "";			//管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ情報
		}

		/// <summary>
		/// Only IDs that already exist in the database are recorded, and the computers they name
		/// are deleted when OK is pressed.
		/// </summary>
		private ArrayList alDeletedID = new ArrayList();		//削除したｻﾌﾞﾏﾈｰｼﾞｬのCOMPUTER_ID
		/// <summary>
		/// IsComputerRepeat checks these names so that a main manager cannot also be added as a
		/// sub-manager.
		/// </summary>
		private ArrayList alMainManager = new ArrayList();		//ﾒｲﾝﾏﾈｰｼﾞｬのｺﾝﾋﾟｭｰﾀ名

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌｫｰﾑの初期化
		/// </summary>
		public FrmSetSubManager()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
			this.Icon = iconHandler.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_COMPUTER);

			// Must run after InitializeComponent because it fills lsvSubManager.
			ShowSubManager();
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
			this.btnAdd = new System.Windows.Forms.Button();
			this.lblSubManager = new System.Windows.Forms.Label();
			this.lsvSubManager = new System.Windows.Forms.ListView();
			this.colComputerName = new System.Windows.Forms.ColumnHeader();
			this.colIPAddr = new System.Windows.Forms.ColumnHeader();
			this.colNetWork = new System.Windows.Forms.ColumnHeader();
			this.btnNetWork = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblComputer
			// 
			this.lblComputer.Location = new System.Drawing.Point(9, 13);
			this.lblComputer.Name = "lblComputer";
			this.lblComputer.Size = new System.Drawing.Size(96, 16);
			this.lblComputer.TabIndex = 0;
			this.lblComputer.Text = "コンピュータ名(&C):";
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
			this.lblIPAddr.Size = new System.Drawing.Size(96, 16);
			this.lblIPAddr.TabIndex = 2;
			this.lblIPAddr.Text = "IPアドレス(&I):";
			// 
			// txtIPAddr
			// 
			this.txtIPAddr.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.txtIPAddr.Location = new System.Drawing.Point(112, 37);
			this.txtIPAddr.MaxLength = MAXLENGTH_IPADDR;
			this.txtIPAddr.Name = "txtIPAddr";
			this.txtIPAddr.Size = new System.Drawing.Size(192, 19);
			this.txtIPAddr.TabIndex = 3;
			this.txtIPAddr.Text = "";
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(312, 35);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(88, 23);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "追加(&A)";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// lblSubManager
			// 
			this.lblSubManager.Location = new System.Drawing.Point(9, 70);
			this.lblSubManager.Name = "lblSubManager";
			this.lblSubManager.Size = new System.Drawing.Size(120, 16);
			this.lblSubManager.TabIndex = 5;
			this.lblSubManager.Text = "サブマネージャ(&S):";
			// 
			// lsvSubManager
			// 
			this.lsvSubManager.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.colComputerName,
																							this.colIPAddr,
																							this.colNetWork});
			this.lsvSubManager.FullRowSelect = true;
			this.lsvSubManager.HideSelection = false;
			this.lsvSubManager.Location = new System.Drawing.Point(9, 88);
			this.lsvSubManager.MultiSelect = false;
			this.lsvSubManager.Name = "lsvSubManager";
			this.lsvSubManager.Size = new System.Drawing.Size(391, 200);
			this.lsvSubManager.TabIndex = 6;
			this.lsvSubManager.View = System.Windows.Forms.View.Details;
			this.lsvSubManager.DoubleClick += new System.EventHandler(this.btnNetWork_Click);
			this.lsvSubManager.SelectedIndexChanged += new System.EventHandler(this.lsvSubManager_SelectedIndexChanged);
			// 
			// colComputerName
			// 
			this.colComputerName.Text = "コンピュータ名";
			this.colComputerName.Width = 110;
			// 
			// colIPAddr
			// 
			this.colIPAddr.Text = "IPアドレス";
			this.colIPAddr.Width = 100;
			// 
			// colNetWork
			// 
			this.colNetWork.Text = "管理ネットワークアドレス";
			this.colNetWork.Width = 176;
			// 
			// btnNetWork
			// 
			this.btnNetWork.Enabled = false;
			this.btnNetWork.Location = new System.Drawing.Point(408, 88);
			this.btnNetWork.Name = "btnNetWork";
			this.btnNetWork.Size = new System.Drawing.Size(104, 23);
			this.btnNetWork.TabIndex = 7;
			this.btnNetWork.Text = "管理ネットワーク(&N)...";
			this.btnNetWork.Click += new System.EventHandler(this.btnNetWork_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(408, 117);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(104, 23);
			this.btnDelete.TabIndex = 8;
			this.btnDelete.Text = "削除(&D)";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(312, 300);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(408, 300);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(104, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmSetSubManager
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(521, 333);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNetWork);
			this.Controls.Add(this.lsvSubManager);
			this.Controls.Add(this.lblSubManager);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.txtIPAddr);
			this.Controls.Add(this.lblIPAddr);
			this.Controls.Add(this.txtComputer);
			this.Controls.Add(this.lblComputer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetSubManager";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "サブマネージャの設定";
			this.ResumeLayout(false);

		}
		#endregion

		#region ｻﾌﾞﾏﾈｰｼﾞｬを表示する
		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬと管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽを表示する
		/// </summary>
		private void ShowSubManager()
		{
			try
			{
				//ﾒｲﾝﾏﾈｰｼﾞｬ
				DataSet ds = CAccessDB.Fill("select distinct C.COMPUTER_NAME from BF_SUBMANAGER_M S inner join BF_COMPUTER_M C on S.COMPUTER_ID=C.COMPUTER_ID where S.MAIN_FLAG=1");
				foreach(DataRow dr in ds.Tables[0].Rows)
					alMainManager.Add(dr["COMPUTER_NAME"].ToString());

				//ｻﾌﾞﾏﾈｰｼﾞｬ(1行が1つの管理ﾈｯﾄﾜｰｸ)
				string strSQL = "select S.COMPUTER_ID,C.COMPUTER_NAME,C.IPADRESS,S.NETWORK_ID,S.NET_IP,S.NET_MASK,S.NET_MGRIP " +
					"from BF_SUBMANAGER_M S left join BF_COMPUTER_M C on S.COMPUTER_ID=C.COMPUTER_ID " +
					"where S.MAIN_FLAG=0 order by C.COMPUTER_NAME,S.COMPUTER_ID,S.NETWORK_ID";
				// The left join keeps sub-manager rows whose computer row is missing (shown with
				// an empty name); sorting by name and then ID keeps each computer's rows
				// contiguous, which the grouping below relies on.
				ds = CAccessDB.Fill(strSQL);
				SUBMGR_INFO smi = null;
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					// A new item starts whenever the computer ID changes, e.g. rows
					// (A,net1),(A,net2),(B,net3) become two items, with A holding two network
					// entries.
					if(smi == null || !smi.strComputerID.Equals(dr["COMPUTER_ID"].ToString()))
					{
						smi = new SUBMGR_INFO();
						smi.strComputerID = dr["COMPUTER_ID"].ToString();
						smi.strComputerName = dr["COMPUTER_NAME"].ToString();
						smi.strIPAddr = dr["IPADRESS"].ToString();
						AddListItem(smi);
					}
					// A row whose NETWORK_ID is NULL converts to "" and adds no entry.
					if(dr["NETWORK_ID"].ToString().Length > 0)
					{
						smi.strNetInfo += string.Format("{0},{1},{2},{3};", dr["NETWORK_ID"], dr["NET_IP"], dr["NET_MASK"], dr["NET_MGRIP"]);
						// AddListItem appends, so the last item is the one belonging to smi; it is
						// redrawn to show the network just added.
						ShowListItem(lsvSubManager.Items[lsvSubManager.Items.Count - 1]);
					}
				}
			}
			catch(Exception e)
			{
				// On a load error the message is shown and the form still opens, with whatever was
				// loaded before the failure.
				MessageBox.Show(this,Common.GetResourceString("MES_COMM_DBERR") + e.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬをﾘｽﾄに追加する
		/// </summary>
		private ListViewItem AddListItem(SUBMGR_INFO smi)
		{
			// Three empty subitems are created up front so that ShowListItem can write through the
			// COL_ indexes.
			ListViewItem item = new ListViewItem(new string[]{"", "", ""});
			item.Tag = smi;
			ShowListItem(item);
			lsvSubManager.Items.Add(item);
			return item;
		}

		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬの情報をﾘｽﾄの項目に表示する(管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽは「ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ/ﾏｽｸ」の並び)
		/// </summary>
		private void ShowListItem(ListViewItem item)
		{
			SUBMGR_INFO smi = (SUBMGR_INFO)item.Tag;
			string strNetWork = "";
			CNetWorkInfo netInfo = new CNetWorkInfo(smi.strNetInfo);
			foreach(CNetWorkInfo.NET_INFO ni in netInfo.lstNetInfo)
			{
				if(strNetWork.Length > 0)
					strNetWork += ", ";
				strNetWork += ni.strNetMgrIP + "/" + ni.strNetMask;
			}
			item.SubItems[COL_COMPUTERNAME].Text = smi.strComputerName;
			item.SubItems[COL_IPADDR].Text = smi.strIPAddr;
			item.SubItems[COL_NETWORK].Text = strNetWork;
		}
		#endregion

		#region 選択されたｻﾌﾞﾏﾈｰｼﾞｬ
		/// <summary>
		/// 選択されたｻﾌﾞﾏﾈｰｼﾞｬの項目(ない場合はnull)
		/// </summary>
		private ListViewItem SelectedListItem
		{
			get
			{
				// MultiSelect is false, so there is at most one selected item.
				if(lsvSubManager.SelectedItems.Count == 0)
					return null;
				return lsvSubManager.SelectedItems[0];
			}
		}

		private void lsvSubManager_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The network and delete buttons are enabled only while an item is selected.
			btnNetWork.Enabled = (SelectedListItem != null);
			btnDelete.Enabled = (SelectedListItem != null);
		}
		#endregion

		#region 入力チェック
		/// <summary>
		/// 追加するｻﾌﾞﾏﾈｰｼﾞｬのｺﾝﾋﾟｭｰﾀ名とIPｱﾄﾞﾚｽのﾁｪｯｸ(ｴﾗｰの場合はﾒｯｾｰｼﾞを表示する)
		/// </summary>
		private bool CheckInput(string strComputerName, string strIPAddr)
		{
			// txtError defaults to the computer box; only the two IP checks move focus to the IP
			// box instead.
			string strMessage = null;
			TextBox txtError = txtComputer;

			// The checks run in order and the first failure wins, so computer-name errors are
			// reported before IP errors.
			if(strComputerName.Equals(string.Empty))
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_COMPUTERNAME"));
			}
			else if(DataCheck.GetByteLength(strComputerName) > MAXLENGTH_COMPUTERNAME)
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"),MAXLENGTH_COMPUTERNAME);
			}
			else if(!CheckName(strComputerName))
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),Common.GetResourceString("MES_COMM_FORMATCOMPUTER"));
			}
			else if(IsComputerRepeat(strComputerName))
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTREPEAT"),Common.GetResourceString("MES_COMM_COMPUTER"));
			}
			else if(strIPAddr.Equals(string.Empty))
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_IPADDRESS"));
				txtError = txtIPAddr;
			}
			else if(!DataCheck.CheckIPAddr(strIPAddr))
			{
				// The message uses the dotted quad as the expected format.
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTERR"),@"255.255.255.255");
				txtError = txtIPAddr;
			}

			if(strMessage != null)
			{
				MessageBox.Show(this,strMessage,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtError.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// 名前チェック([ﾄﾞﾒｲﾝ\]ｺﾝﾋﾟｭｰﾀ名)
		/// </summary>
		private bool CheckName(string strName)
		{
			// At most one backslash is allowed: "DOM\PC" and "PC" pass, while "A\B\C" fails, and
			// so does "\PC" because of its empty part.
			string[] astrName = strName.Split('\\');
			if(astrName.Length > 2)
				return false;
			for(int i=0;i<astrName.Length;i++)
			{
				if(astrName[i].Equals(string.Empty) || !DataCheck.CheckDomain(astrName[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// ﾒｲﾝﾏﾈｰｼﾞｬかｻﾌﾞﾏﾈｰｼﾞｬ、部署のｺﾝﾋﾟｭｰﾀとして登録されているか
		/// </summary>
		private bool IsComputerRepeat(string strComputerName)
		{
			foreach(string strName in alMainManager)
			{
				// All comparisons are case-insensitive.
				if(String.Compare(strName, strComputerName, true) == 0)
					return true;
			}
			// The list includes unsaved additions and excludes items already deleted in this
			// dialog.
			foreach(ListViewItem item in lsvSubManager.Items)
			{
				if(String.Compare(((SUBMGR_INFO)item.Tag).strComputerName, strComputerName, true) == 0)
					return true;
			}
			// In SQL, rows whose DEP_UID is empty or NULL fail the condition, so only computers
			// registered to a department count here.
			string strSQL = "select count(*) from BF_COMPUTER_M where COMPUTER_NAME=? and DEP_UID<>''";
			// Any count other than "0" is treated as a duplicate.
			return CAccessDB.GetADataString(strSQL, NewParam(strComputerName)) != "0";
		}
		#endregion

		#region 追加ボタン
		/// <summary>
		/// 入力されたｺﾝﾋﾟｭｰﾀをｻﾌﾞﾏﾈｰｼﾞｬに追加し、管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽを設定する
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			string strComputerName = txtComputer.Text.Trim();
			string strIPAddr = txtIPAddr.Text.Trim();
			try
			{
				if(!CheckInput(strComputerName, strIPAddr))
					return;
			}
			catch(Exception ex)
			{
				MessageBox.Show(this,Common.GetResourceString("MES_COMM_DBERR") + ex.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}

			SUBMGR_INFO smi = new SUBMGR_INFO();
			smi.strComputerName = strComputerName;
			smi.strIPAddr = strIPAddr;
			// The new item has a null ID, so OK will create or reuse a computer row for it.
			ListViewItem item = AddListItem(smi);
			// Selecting it makes SelectedListItem return this item, so the call below edits the
			// new entry.
			item.Selected = true;
			item.Focused = true;
			txtComputer.Text = "";
			txtIPAddr.Text = "";

			// Opens the network dialog at once; if no network is set, OK later blocks the save.
			btnNetWork_Click(sender, e);
		}
		#endregion

		#region 管理ﾈｯﾄﾜｰｸボタン
		/// <summary>
		/// 選択されたｻﾌﾞﾏﾈｰｼﾞｬの管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽを編集する
		/// </summary>
		private void btnNetWork_Click(object sender, System.EventArgs e)
		{
			// Also handles a double-click on the list.
			ListViewItem itemSel = SelectedListItem;
			if(itemSel == null)
				return;

			//他のｻﾌﾞﾏﾈｰｼﾞｬの管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ(重複ﾁｪｯｸ用)
			ArrayList lstOtherSubNetInfo = new ArrayList();
			// Networks of every other item are collected so the dialog can check for duplicates
			// against them.
			foreach(ListViewItem item in lsvSubManager.Items)
			{
				if(item != itemSel)
					lstOtherSubNetInfo.AddRange(new CNetWorkInfo(((SUBMGR_INFO)item.Tag).strNetInfo).lstNetInfo);
			}

			FrmSetNetWorkMgr frmSetNetWorkMgr = new FrmSetNetWorkMgr(lstOtherSubNetInfo, ((SUBMGR_INFO)itemSel.Tag).strNetInfo, this);
			frmSetNetWorkMgr.ShowDialog(this);
		}

		/// <summary>
		/// 管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽ設定ﾌｫｰﾑで編集された管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽを選択されたｻﾌﾞﾏﾈｰｼﾞｬに設定する
		/// </summary>
		public void SetEditedNetInfo()
		{
			// The edited string is applied to whichever item is selected when this is called.
			ListViewItem item = SelectedListItem;
			if(item == null)
				return;
			((SUBMGR_INFO)item.Tag).strNetInfo = m_strNetInfoEdit;
			ShowListItem(item);
		}
		#endregion

		#region 削除ボタン
		/// <summary>
		/// 選択されたｻﾌﾞﾏﾈｰｼﾞｬを削除する
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ListViewItem item = SelectedListItem;
			if(item == null)
				return;
			if(MessageBox.Show(this,Common.GetResourceString("MES_FRMSETSUBMGR_DEL"),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			SUBMGR_INFO smi = (SUBMGR_INFO)item.Tag;
			// Unsaved items are just removed from the list.
			if(smi.strComputerID != null)
				alDeletedID.Add(smi.strComputerID);
			lsvSubManager.Items.Remove(item);
		}
		#endregion

		#region OKボタン
		/// <summary>
		/// ｻﾌﾞﾏﾈｰｼﾞｬと管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽをﾃﾞｰﾀﾍﾞｰｽに書き込む
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//管理ﾈｯﾄﾜｰｸｱﾄﾞﾚｽのないｻﾌﾞﾏﾈｰｼﾞｬは登録しない
			foreach(ListViewItem item in lsvSubManager.Items)
			{
				// The first item with no networks is selected and scrolled into view, and the save
				// stops before any database work.
				if(new CNetWorkInfo(((SUBMGR_INFO)item.Tag).strNetInfo).lstNetInfo.Count == 0)
				{
					item.Selected = true;
					item.EnsureVisible();
					MessageBox.Show(this,Common.GetResourceString("MES_FRMSETSUBMGR_NETWORKINFONULL"),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					lsvSubManager.Focus();
					return;
				}
			}

			//新規のｺﾝﾋﾟｭｰﾀ(書き込みに失敗した場合はIDを戻す)
			ArrayList alNew = new ArrayList();
			string strSQL;
			string strReturn;
			try
			{
				// Every write below shares this transaction, so a failure leaves the tables
				// unchanged.
				CAccessDB.BeginTransaction();

				//削除したｻﾌﾞﾏﾈｰｼﾞｬのｺﾝﾋﾟｭｰﾀ(部署に属さないもの)
				foreach(string strComputerID in alDeletedID)
				{
					// A computer row is removed only if it belongs to no department and is not a
					// main manager.
					strSQL = "delete from BF_COMPUTER_M where COMPUTER_ID=? and (DEP_UID='' or DEP_UID is null) " +
						"and COMPUTER_ID not in (select COMPUTER_ID from BF_SUBMANAGER_M where MAIN_FLAG=1)";
					CAccessDB.NonQuery(strSQL, NewParam(strComputerID));
				}

				//新しい管理ﾈｯﾄﾜｰｸのID
				int nNetworkID = Int32.Parse(CAccessDB.GetADataString("select ISNULL(MAX(NETWORK_ID),0) from BF_SUBMANAGER_M"));

				// All non-main rows are removed and rebuilt from the list.
				CAccessDB.NonQuery("delete from BF_SUBMANAGER_M where MAIN_FLAG=0");

				foreach(ListViewItem item in lsvSubManager.Items)
				{
					SUBMGR_INFO smi = (SUBMGR_INFO)item.Tag;
					// For a new computer, an existing row with the same name and no department is
					// reused and its IP updated; otherwise a new row is inserted.
					if(smi.strComputerID == null)
					{
						//部署に属さないｺﾝﾋﾟｭｰﾀとして登録する(既にあればそれを使う)
						strSQL = "select COMPUTER_ID from BF_COMPUTER_M where COMPUTER_NAME=? and (DEP_UID='' or DEP_UID is null)";
						string strComputerID = CAccessDB.GetADataString(strSQL, NewParam(smi.strComputerName));
						if(strComputerID.Length > 0)
						{
							CAccessDB.NonQuery("update BF_COMPUTER_M set IPADRESS=? where COMPUTER_ID=?", NewParam(smi.strIPAddr), NewParam(strComputerID));
						}
						else
						{
							strComputerID = Common.CreateUID(CREATECOMPUTERUID, "", "", out strReturn);
							// CreateUID reports failure through strReturn; throwing sends control
							// to the rollback.
							if(strReturn != null) throw new Exception(strReturn);
							strSQL = "insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,IPADRESS,COMPUTER_STATUS_ID,CHANGE_FLAG) VALUES (?,?,'',?,0,0)";
							CAccessDB.NonQuery(strSQL, NewParam(strComputerID), NewParam(smi.strComputerName), NewParam(smi.strIPAddr));
						}
						smi.strComputerID = strComputerID;
						// Remembered so the rollback can clear the ID again.
						alNew.Add(smi);
					}

					foreach(CNetWorkInfo.NET_INFO ni in new CNetWorkInfo(smi.strNetInfo).lstNetInfo)
					{
						int nID;
						// Entries loaded from the database keep their NETWORK_ID; those with an
						// empty ID take the next number.
						if(ni.strNetID.Length > 0)
							nID = Int32.Parse(ni.strNetID);
						else
							nID = ++nNetworkID;
						strSQL = "insert into BF_SUBMANAGER_M (COMPUTER_ID,MAIN_FLAG,NETWORK_ID,NET_IP,NET_MASK,NET_MGRIP) VALUES (?,0,?,?,?,?)";
						// The mask is stored as an integer, so a non-numeric mask throws and rolls
						// the transaction back.
						CAccessDB.NonQuery(strSQL, NewParam(smi.strComputerID), NewIntParam(nID), NewParam(ni.strNetIP),
							NewIntParam(Int32.Parse(ni.strNetMask)), NewParam(ni.strNetMgrIP));
					}
				}

				//なくなった管理ﾈｯﾄﾜｰｸに属していたｺﾝﾋﾟｭｰﾀ
				strSQL = "update BF_COMPUTER_M set NETWORK_ID=null where NETWORK_ID not in " +
					"(select NETWORK_ID from BF_SUBMANAGER_M where NETWORK_ID is not null)";
				// Computers that point to a network no longer present in BF_SUBMANAGER_M get
				// NETWORK_ID set to NULL.
				CAccessDB.NonQuery(strSQL);

				CAccessDB.Commit();
			}
			catch(Exception ex)
			{
				CAccessDB.Rollback();
				// Clearing the IDs makes a retry treat these computers as new again.
				foreach(SUBMGR_INFO smi in alNew)
					smi.strComputerID = null;
				MessageBox.Show(this,Common.GetResourceString("MES_COMM_DBERR") + ex.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			// OK is reported only after a successful commit.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion

		#region キャンセルボタン
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region SQLﾊﾟﾗﾒｰﾀの作成
		/// <summary>
		/// 文字列のSQLﾊﾟﾗﾒｰﾀ
		/// </summary>
		private static OdbcParameter NewParam(string strValue)
		{
			// Parameters are positional, so callers must pass them in the order of the ?
			// placeholders.
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.NVarChar;
			param.Value = strValue;
			return param;
		}

		/// <summary>
		/// 数値のSQLﾊﾟﾗﾒｰﾀ
		/// </summary>
		private static OdbcParameter NewIntParam(int nValue)
		{
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.Int;
			param.Value = nValue;
			return param;
		}
		#endregion
	}
}
