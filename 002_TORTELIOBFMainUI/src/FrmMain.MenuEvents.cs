/*
 * Runs the main window's startup and its menu, toolbar and tree events for a tree of companies,
 * departments, classes, users and computers. Main allows one running instance through a named
 * mutex, and Load reads the connection profile and then calls Init. Most menu items open a dialog
 * owned by this form, and the send items first need machine IDs from GetSelMachineID. The search
 * runs on a worker thread: btnSearch_Click locks the controls, start reads the inputs and reports
 * back through Invoke, and a shared iChStop flag set by the stop button ends the search through
 * BFSearchStopException. The create handlers open an edit dialog, rebuild the list view and select
 * the new object by the static strCreatedUID.
 */
namespace TORTELIO.BFMainUI
{
	using System.Windows.Forms;
	using System.Drawing;
	using System;
	using System.Threading;
	using System.Diagnostics;
	using TORTELIO.BFMainUI.Comm;

	public partial class FrmMain : System.Windows.Forms.Form
	{
		private void FrmMain_Load(object sender, System.EventArgs e)
		{
			this.txtFullPath.BackColor = System.Drawing.SystemColors.Window;
			IconHandler igh = new IconHandler(IconHandler.BF_ICON_FILE);
			this.Icon = igh.IconsFromFile((IntPtr)119);

			// Whatever LoadAll, SaveAll or the warning throws is swallowed, so Init in finally
			// runs whether the profile loads, fails or throws.
			try
			{
				//コネクションデータを読み込み
				if(!CProfile.theProfile.LoadAll())
				{
					//設定ファイルが破損しているため、ファイル上に吐き出す
					CProfile.theProfile.SaveAll();

					//エラーメッセージを表示する
					string warn = string.Format(Common.GetResourceString("MES_FRMMAIN_CONFFILEERR"),Application.StartupPath+"\\BarrierFrame.Log");
					ShowWarningMsg(warn);
				}
			}
			catch
			{
			}
			finally
			{
				Init();
			}
		}

		#region メインエントリポイント
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The Mutex constructor overwrites createNew; it is false when another process already
			// owns the name "BFMainUI".
			bool createNew = true;

			// The mutex goes into the mRet field rather than a local, and a second launch returns
			// here before any window is created.
			mRet = new Mutex(true, "BFMainUI", out createNew);
			if(createNew==false)
			{
				return;		//すでに起動されていたら無視する
			}
		
			Application.Run(new FrmMain());
		}
		#endregion

		#region メニューのクリックイベント

		#region バージョン情報
		private void mnuVersion_Click(object sender, EventArgs e)
		{
			var form = new FrmVersion();
			form.ShowDialog(this);
		}
		#endregion

		#region ファイル送信
		/// <summary>
		/// GetSelMachineID returns null when no machine is selected, and then the warning replaces
		/// the dialog; both policy-send handlers below use the same check.
		/// </summary>
		private void mnuSendFile_Click(object sender, EventArgs e)
		{
			string[] arrMachineID;
			arrMachineID = GetSelMachineID();
			if(arrMachineID==null)
			{
				ShowWarningMsg(Common.GetResourceString("MES_FRMMAIN_NOLOGINMAC"));
			}
			else
			{
				FrmSendFile frmFile = new FrmSendFile(arrMachineID);
				frmFile.ShowDialog(this);
			}
		}
		#endregion

		#region ポリシーセット作成
		/// <summary>
		/// The dialog is modal with this form as owner, so the main window is blocked until it
		/// closes.
		/// </summary>
		private void mnuEditPolicySet_Click(object sender, EventArgs e)
		{
			FrmSetPolicySet frmSetPolicySet = new FrmSetPolicySet();
			frmSetPolicySet.ShowDialog(this);
		}
		#endregion

		#region 送信結果確認
		private void mnuShowSendResult_Click(object sender, EventArgs e)
		{
			FrmSendResult frmSendResult = new FrmSendResult();
			frmSendResult.ShowDialog(this);		
		}
		#endregion

		#region ログ削除条件設定
		private void mnuSetLogDelCondition_Click(object sender, EventArgs e)
		{
			FrmSetLogDelCondition frmSetLogDelCondition = new FrmSetLogDelCondition();
			frmSetLogDelCondition.ShowDialog(this);	
		}
		#endregion

		#region ポリシー送信(今すぐ送信)
		private void mnuSendPolicyOnce_Click(object sender, EventArgs e)
		{
			string[] arrMachineID;
			arrMachineID = GetSelMachineID();
			if(arrMachineID==null)
			{
				ShowWarningMsg(Common.GetResourceString("MES_FRMMAIN_NOLOGINMAC"));
			}
			else
			{
				FrmSendPolicyForPresent frmSendPolicyForPresent = new FrmSendPolicyForPresent(arrMachineID);
				frmSendPolicyForPresent.ShowDialog(this);
			}
		}
		#endregion

		#region ポリシー送信(時間指定)
		private void mnuSendPolicyTimeLimit_Click(object sender, EventArgs e)
		{
			string[] arrMachineID;
			arrMachineID = GetSelMachineID();
			if(arrMachineID==null)
			{
				ShowWarningMsg(Common.GetResourceString("MES_FRMMAIN_NOLOGINMAC"));
			}
			else
			{
				FrmSendPolicyForTimeLimit frmSendPolicyForTimeLimit = new FrmSendPolicyForTimeLimit(arrMachineID);
				frmSendPolicyForTimeLimit.ShowDialog(this);
			}
		}
		#endregion

		#region ユーザの検索
		/// <summary>
		/// Clears the previous results, disables every menu and toolbar entry that could start
		/// other work, and hands the search to a new thread so the window stays responsive and the
		/// stop button can be clicked.
		/// </summary>
		public void btnSearch_Click(object sender, System.EventArgs e)
		{
			arrComp = null;
			arrUser = null;

			// 念のため ===================================
			lsvGroupInfo.Items.Clear();
			// Removing the sorter before the items are added again keeps the list from re-sorting
			// on each insertion.
			lsvGroupInfo.ListViewItemSorter = null;
			this.InputComputerName.Focus();
			// ============================================

			this.btnSearch.Enabled = false;
			this.btnSearch.BackColor=System.Drawing.SystemColors.Control;
			this.btnSearchStop.Enabled = true;
			this.btnSearchStop.BackColor=System.Drawing.SystemColors.InactiveBorder;
			this.tbbSearch.Enabled = false ;
			this.tbbUpdate.Enabled = false ;
			this.tbbSendPolicyAll.Enabled  = false ;
			this.tbbSendFile.Enabled = false ;
			this.tbbSendPolicyOnce.Enabled = false ;
			this.tbbSendPolicyTimeLimit.Enabled = false ;
			this.mnuFile.Enabled = false ;
			this.mnuTool.Enabled = false ;
			this.mnuGroup.Enabled = false ;
			this.mnuView.Enabled = false ;
			this.mnuPolicy.Enabled = false ;
			this.mnuSend.Enabled = false ;
			this.mnuAddin.Enabled = false ;
			this.mnuHelp.Enabled = false ;
			// thread is a field, so a later search replaces the reference; btnSearch is enabled
			// again only in start's finally block, which keeps one search running at a time.
			thread = new Thread(new ThreadStart(this.start));
			thread.Start();
			
		}

		/// <summary>
		/// The thread body for the search never touches the controls directly: it copies the inputs
		/// into locals inside one Invoke, runs both searches on this thread and sends every message
		/// and control change back through Invoke.
		/// </summary>
		public void start()
		{
			string	strInputComputerName = null;
			string	strInputUserName	 = null;
			string	strSearchGroupName	 = null;
			string	strPolicySetName	 = null;
			string	strBackDate			 = null;
			string	strTopDate			 = null;
			bool	chNoPolicyCond		 = false;
			bool	chTimeCond			 = false;
			int		iPolListIndex;
			int		iOrgListIndex;
			string	strPolicy_Set_Id	 = null;
			string	strSearchGroup_Id	 = null;
			
			try {
				// The stop flag is cleared before work begins, so a stop click from an earlier
				// search does not end this one at once.
				iChStop = false;
				// The controls are read on the UI thread that owns them.
				this.Invoke(new MethodInvoker(delegate {
					// ------------　各パラメータ取得　-------------
					strInputComputerName = this.InputComputerName.Text;
					strInputUserName	 = this.ImputUserName.Text;
					strSearchGroupName	 = this.SearchGroupList.Text;
					strPolicySetName	 = this.PolSet.Text;
					DateTime dt;
					// 日時の整合性チェック(スタートとエンドを逆転させた時のために)
					if(AfterUpDate.Value.CompareTo(BeforeUpDate.Value)<0)
					{
						// Swaps the pickers when the range is reversed: if After is earlier than
						// Before, BeforeUpDate ends up holding the earlier time, so strBackDate is
						// the lower bound and strTopDate the upper.
						dt = BeforeUpDate.Value;
						BeforeUpDate.Value = AfterUpDate.Value;
						AfterUpDate.Value = dt;
					}
					// In a custom format "/" is the culture's date separator and seconds are
					// dropped, so both bounds are strings precise to the minute.
					strBackDate			 = this.BeforeUpDate.Value.ToString("yyyy/MM/dd HH:mm");
					strTopDate			 = this.AfterUpDate.Value.ToString("yyyy/MM/dd HH:mm");
					chNoPolicyCond		 = chNonPol.Checked;
					chTimeCond			 = chUpdateTime.Checked;
					iPolListIndex		 = this.PolSet.SelectedIndex;
					// SelectedIndex is used directly as an index into policyset_id_list, so that list
					// must stay in the same order as the PolSet items. With no selection the index is
					// -1, which throws; Invoke hands the exception on (under Mono wrapped in a
					// TargetInvocationException) and the catch below reports its own message.
					strPolicy_Set_Id	 = (string)policyset_id_list[iPolListIndex];
					iOrgListIndex		 = this.SearchGroupList.SelectedIndex;
					// Same index rule as the policy set: dep_id_list must follow the item order of
					// SearchGroupList.
					strSearchGroup_Id	 = (string)dep_id_list[iOrgListIndex];
					// ----------------------------------------------
				}));
			

				// The computer search is skipped only when a user name is given with no computer
				// name. The dates go top first here but back first to the user search, so each
				// helper's parameter order decides which bound is which.
				if(strInputUserName.Length == 0 || strInputComputerName.Length != 0)
					arrComp = FillListSearchComputer(strInputComputerName, strInputUserName, strSearchGroup_Id, strPolicy_Set_Id, strTopDate, strBackDate, chNoPolicyCond, chTimeCond);
				if(arrComp  != null)
					AddAllItems(arrComp);
				// With the update-time condition checked, the user search is skipped entirely and
				// only computers are listed.
				if(!chTimeCond)
					arrUser  = FillListSearchUser(strInputComputerName, strInputUserName, strSearchGroup_Id, strPolicy_Set_Id, strBackDate, strTopDate, chNoPolicyCond);
				if(arrUser  != null)
					AddAllItems(arrUser);
				this.Invoke(new MethodInvoker(delegate {
					System.Windows.Forms.MessageBox.Show("検索終了しました。", "検索終了",MessageBoxButtons.OK,MessageBoxIcon.Information);
					this.btnSearch.BackColor=System.Drawing.SystemColors.InactiveBorder;
				}));
			} catch (BFSearchStopException) {
				// Reached when IsSearchStoped throws after a stop click, and reported as
				// information rather than as an error.
				this.Invoke(new MethodInvoker(delegate { System.Windows.Forms.MessageBox.Show("検索中止しました。", "検索中止",MessageBoxButtons.OK,MessageBoxIcon.Information); }));
			} catch (Exception exc) {
				// GetBaseException gives the innermost exception, so the message shows the first
				// failure rather than any wrapper added on the way through Invoke.
				this.Invoke(new MethodInvoker(delegate { ShowErrorMsg(exc.GetBaseException().Message); }));
			}

			finally{
				// Runs after success, stop or error: it restores the search buttons and lets
				// SetMenuStatus work out the menu and toolbar state instead of enabling every
				// item.
				this.Invoke(new MethodInvoker(delegate {
					this.btnSearchStop.Enabled=false;
					this.btnSearchStop.BackColor=System.Drawing.SystemColors.Control;
					this.btnSearch.Enabled = true;
					this.btnSearch.BackColor=System.Drawing.SystemColors.InactiveBorder;
					SetMenuStatus();
				}));
			}
		}
		/// <summary>
		/// A checkpoint for the search code: while iChStop is set it throws BFSearchStopException,
		/// which start catches. Nothing here halts the thread, so a stop takes effect only where
		/// this is called.
		/// </summary>
		private void IsSearchStoped()
		{
			if( iChStop )
				throw new BFSearchStopException();
		}

		private void btnSearchStop_Click(object sender, System.EventArgs e)
		{
			// Only sets the shared flag from the UI thread; the worker notices it at its next
			// IsSearchStoped call.
			iChStop = true;
		}
		#endregion

		#region 組織ツリー検索
		private void mnuSeach_Click(object sender, EventArgs e)
		{
			try
			{
				// Picks the view from the toolbar button's Pushed state: not pushed shows the
				// organization tree; pushed selects the search-result node and shows the search
				// panel.
				if (!this.tbbSearch.Pushed)
				{								
					this.panSearch.Visible = false;
					this.tvwGroup.Visible = true;
					this.tbbSearch.Pushed = false;		
					SetMenuStatus();
					this.label1.Text = JP_ROOT;			//ラベル上に「組織ツリー」と表示

				}
				else
				{
					tvwGroup.SelectedNode = tvwGroup.nodeSearchResult;					

					FillListView();//探す検索結果のみで右側の情報を完成させる
					// start indexes dep_id_list and policyset_id_list by the SelectedIndex of
					// these two lists, so each list and its ID list must be loaded in the same
					// order.
					SearchGroupList_load();
					PolSet_load();
					this.btnSearchStop.BackColor=System.Drawing.SystemColors.Control;
					this.panSearch.Visible = true;
					this.tvwGroup.Visible = false;
					this.tbbSearch.Pushed = true;
					// Both pickers start at the current time, so a time-filtered search begins
					// with a zero-width range until the user changes it.
					BeforeUpDate.Value = System.DateTime.Now;
					AfterUpDate.Value = System.DateTime.Now;
					this.label1.Text = "検索";
				}
			}
			catch (Exception)
			{
				// Any exception from either branch, not only a connection failure, shows this
				// fixed connection warning.
				ShowWarningMsg("データソースへの接続が失敗しました。");				
				return;
			}
		}
		#endregion

		#region サブ管理者の作成
		private void mnuSetSubManager_Click(object sender, EventArgs e)
		{
			FrmSetSubManager frmSetSubManager = new FrmSetSubManager();
			frmSetSubManager.ShowDialog(this);
		}
		#endregion

		#region ログ検索
		private void mnuLogSearch_Click(object sender, EventArgs e)
		{
			FrmLogSearch frmLogSearch = new FrmLogSearch();
			frmLogSearch.ShowDialog(this);
		}
		#endregion

		#region 組織情報読込み
		private void mnuImportGroup_Click(object sender, EventArgs e)
		{
			try
			{
				// The import runs inside FrmWaitProc, which gets the startup folder with a
				// trailing backslash joined to ORG_IMPORT; errors raised while creating or showing
				// it are shown as an error.
				FrmWaitProc frmWaitProc = new FrmWaitProc(Common.EndWith(Application.StartupPath,"\\")+ORG_IMPORT);
				frmWaitProc.ShowDialog(this);
				return;
			}
			catch (Exception exp)
			{
				ShowErrorMsg(exp.Message);
				return;
			}
		}
		#endregion

		#region アドイン
		private void mnuAddin_Click(object sender, EventArgs e)
		{
			MenuItem addin = (MenuItem)sender;
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

			// hsAddins is keyed by the menu item object itself. A missing key gives a null
			// FileName, Process.Start then throws, and the catch below reports it.
			startInfo.FileName = (string)hsAddins[sender];
			try 
			{
				Process p = Process.Start(startInfo);
				return;
			}
			catch (Exception exc)
			{
				ShowErrorMsg( Common.GetResourceString("MES_FRMMAIN_CALLADINTOOLFAIL") + "\n" + exc.Message );
				return;
			}
		}
		#endregion

		#region ポリシー作成
		private void mnuEditPolicy_Click(object sender, EventArgs e)
		{
			// Index is the item's position in its parent menu, so strProducts and strPolicies must
			// be ordered to match the editor menu items.
			MenuItem productEditor = (MenuItem)sender;
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

			// サブポリシーエディタを起動する
			startInfo.FileName = (string)this.strProducts[productEditor.Index];
			startInfo.Arguments = '"' + (string)this.strPolicies[productEditor.Index] + " \"";

			try 
			{
				Process p = Process.Start(startInfo);
				return;
			}
			catch (Exception exc)
			{
				// 失敗メッセージ
				ShowErrorMsg( Common.GetResourceString("MES_FRMMAIN_CALLPLCTOOLFAIL") + "\n" + exc.Message );
				return;
			}
		}
		#endregion

		#region [組織新規作成]ベースリストビューの処理
		private void mnuCreateUser_Click(object sender, EventArgs e)
		{
			// Expects a selected tree node whose Tag holds NODE_DATA. A CLASS node passes its
			// parent UID plus the class UID; any other node passes only its own UID.
			CGroupTree.NODE_DATA objNodeData  = (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;
			FrmSetUser frmSetUser = null;
			// ユーザの場合

			if (objNodeData.objType == CGroupTree.NODE_TYPE.CLASS)
				frmSetUser = new FrmSetUser(objNodeData.strPUID, objNodeData.strUID, null, GetMapTypeID(objNodeData.objType ), true);
			else
				frmSetUser = new FrmSetUser(objNodeData.strUID, null, null, GetMapTypeID(objNodeData.objType ), true);

			if (DialogResult.OK != frmSetUser.ShowDialog(this))
				return;

			// After the rebuild the new user is found by the UID in FrmMain.strCreatedUID, read
			// here as the ID of the object just saved.
			FillListView();					// ベースリストビューの中味全部作り直し

			// ユーザがちゃんと表示されているかどうか分からないので選択状態を保存しておく
			TOTAL_INFO objInfo = new TOTAL_INFO();
			objInfo.nType = 5;		// User
			objInfo.strUserUID = FrmMain.strCreatedUID;
			SelectObj(objInfo);		// 新規作成されたユーザを選択
		}
		private void mnuCreateComputer_Click(object sender, EventArgs e)
		{
			// Same flow as user creation, with nType 6 used for the selection lookup.
			CGroupTree.NODE_DATA objNodeData  = (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;
			FrmSetComputer frmSetComp = null;

			//コンピュータの場合
			if (objNodeData.objType == CGroupTree.NODE_TYPE.CLASS)
				frmSetComp = new FrmSetComputer(objNodeData.strPUID, objNodeData.strUID, null, GetMapTypeID(objNodeData.objType ), true);
			else
				frmSetComp = new FrmSetComputer(objNodeData.strUID, null, null, GetMapTypeID(objNodeData.objType ), true);

			if (DialogResult.OK != frmSetComp.ShowDialog(this))
				return;

			FillListView();					// ベースリストビューの中味全部作り直し

			// コンピュータがちゃんと表示されているかどうか分からないので選択状態を保存しておく
			TOTAL_INFO objInfo = new TOTAL_INFO();
			objInfo.nType = 6;		// Computer
			objInfo.strComputerUID = FrmMain.strCreatedUID;
			SelectObj(objInfo);		// 新規作成されたコンピュータを選択
		}
		private void mnuCreateCompany_Click(object sender, EventArgs e)
		{
			string strValue;
			CGroupTree.NODE_DATA objNodeData  = (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;

			// FrmSetGroup gets type code 2 for a company; the department and class handlers pass 3
			// and 4.
			FrmSetGroup frmSetGroup = new FrmSetGroup(objNodeData.strUID, null, true, 2);

			if (DialogResult.OK != frmSetGroup.ShowDialog(this))
				return;
			// A failure after the dialog has saved, whether in the name lookup, the tree insert or
			// the reselection, is shown through CAccessDB.ShowErrMsg, and nothing saved is undone
			// here.
			try
			{
				// 会社名を取得
				strValue = "SELECT DEP_NAME FROM US_DEPARTMENT_M WHERE DEP_UID='" + (FrmMain.strCreatedUID ?? "").Replace("'", "''") + "'";
				// The name is read back by the new UID. Doubling single quotes keeps the UID
				// inside the SQL literal, and a null UID becomes an empty string.
				string strName = CAccessDB.GetADataString(strValue);

				//ベースツリーに新規会社を追加して、プロパティにノードデータを設定
				//親ノードの「ユーザID」を起点にして追加
				TreeNode newNode = this.tvwGroup.AddNode( CGroupTree.NODE_TYPE.COMPANY, objNodeData.strUID, FrmMain.strCreatedUID , strName ,this.tvwGroup.SelectedNode , tvwGroup.nodeNotLogin);
				// Only the company node is added with tvwGroup.nodeNotLogin as the last AddNode
				// argument; the department and class handlers pass null there.
				FillListView();					// ベースリストビューの中味全部作り直し

				// 会社がちゃんと表示されているかどうか分からないので選択状態を保存しておく
				TOTAL_INFO objInfo = GetTotalInfo((CGroupTree.NODE_DATA)newNode.Tag);
				SelectObj(objInfo);		// 新規作成された組織を選択
			}
			catch (Exception exc)
			{
				CAccessDB.ShowErrMsg(this,exc.Message);		//アプリケーションエラー
			}
		}
		private void mnuCreateDepartment_Click(object sender, EventArgs e)
		{
			string strValue;

			CGroupTree.NODE_DATA objNodeData  = (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;

			// Department creation follows the company flow, with type code 3 and no final node
			// argument.
			FrmSetGroup frmSetGroup = new FrmSetGroup(objNodeData.strUID, null, true, 3);

			if (DialogResult.OK != frmSetGroup.ShowDialog(this))
				return;
			try
			{
				// 部門名を取得
				strValue = "SELECT DEP_NAME FROM US_DEPARTMENT_M WHERE DEP_UID='" + (FrmMain.strCreatedUID ?? "").Replace("'", "''") + "'";
				string strName = CAccessDB.GetADataString(strValue);

				//ベースツリーに新規部門を追加して、プロパティにノードデータを設定
				//親ノードの「ユーザID」を起点にして追加
				TreeNode newNode = this.tvwGroup.AddNode( CGroupTree.NODE_TYPE.DEPARTMENT, objNodeData.strUID, FrmMain.strCreatedUID , strName ,this.tvwGroup.SelectedNode , null);

				FillListView();					// ベースリストビューの中味全部作り直し

				// 部門がちゃんと表示されているかどうか分からないので選択状態を保存しておく
				TOTAL_INFO objInfo = GetTotalInfo((CGroupTree.NODE_DATA)newNode.Tag);
				SelectObj(objInfo);		// 新規作成された組織を選択
			}
			catch (Exception exc)
			{
				CAccessDB.ShowErrMsg(this,exc.Message);		//アプリケーションエラー
			}

		}
		private void mnuCreateClass_Click(object sender, EventArgs e)
		{
			string strValue;
			CGroupTree.NODE_DATA objNodeData  = (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;

			FrmSetGroup frmSetGroup = new FrmSetGroup(objNodeData.strUID, null, true, 4);

			if (DialogResult.OK != frmSetGroup.ShowDialog(this))
				return;
			try
			{

				// クラス名を取得
				strValue = "SELECT CLASS_NAME FROM BF_CLASS_M WHERE CLASS_ID='" + (FrmMain.strCreatedUID ?? "").Replace("'", "''") + "'";
				string strName = CAccessDB.GetADataString(strValue);

				//ベースツリーに新規クラスを追加して、プロパティにノードデータを設定
				//親ノードの「ユーザID」を起点にして追加
				TreeNode newNode = this.tvwGroup.AddNode( CGroupTree.NODE_TYPE.CLASS, objNodeData.strUID	, FrmMain.strCreatedUID , strName	, this.tvwGroup.SelectedNode , null);

				FillListView();		// ベースリストビューの中味全部作り直し

				// クラスがちゃんと表示されているかどうか分からないので選択状態を保存しておく
				TOTAL_INFO objInfo = GetTotalInfo((CGroupTree.NODE_DATA)newNode.Tag);
				SelectObj(objInfo);		// 新規作成された組織を選択
			}
			catch (Exception exc)
			{
				CAccessDB.ShowErrMsg(this,exc.Message);		//アプリケーションエラー
			}
		}

		#endregion

		#region [組織新規作成]ツールバーの処理
		private void mnuTLBCreateUser_Click(object sender, EventArgs e)
		{
			// The toolbar entries reuse the menu handlers with the same sender, so both paths
			// behave the same.
			mnuCreateUser_Click( sender, e );
		}
		private void mnuTLBCreateComputer_Click(object sender, EventArgs e)
		{
			mnuCreateComputer_Click( sender, e );
		}
		private void mnuTLBCreateClass_Click(object sender, EventArgs e)
		{
			mnuCreateClass_Click( sender, e );
		}
		private void mnuTLBCreateDepartment_Click(object sender, EventArgs e)
		{
			mnuCreateDepartment_Click( sender, e );
		}
		private void mnuTLBCreateCompany_Click(object sender, EventArgs e)
		{
			mnuCreateCompany_Click( sender, e );
		}
		#endregion

		#region ツリーのクリック
		/// <summary>
		/// ツリーのノードが選択された
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvwGroup_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The menu state is updated before the list is filled again for the newly selected
			// node.
			SetMenuStatus();
			FillListView();
		}
		#endregion

		#region 削除
		/// <summary>
		/// 削除処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuDelete_Click(object sender, EventArgs e)
		{
			// SelectedItems holds TOTAL_INFO records; nothing happens when none are selected or
			// when the Delete menu is disabled.
			if( SelectedItems == null || SelectedItems.Count == 0 )
				return;
			if (false == mnuDelete.Enabled)
				return;

			if (false == this.ShowQuestionMsg(Common.GetResourceString("MES_FRMMAIN_DELSEL")))			// 削除しますか？
				return;		// 何もせずに戻る

			// Each item is deleted in the database first, then its tree node and list item. If
			// DeleteObjInDB throws, that item stays on screen and the remaining items are not
			// processed.
			foreach( TOTAL_INFO objInfo in SelectedItems )
			{
				// リストビューが選択状態の場合、リストビューを調べてからノードを調べる
				TreeNode tnNode = FindNode(objInfo);
				// Either lookup may return null when the object is not displayed, so each removal
				// below is checked on its own.
				ListViewItem lsvItem = FindListViewItem(objInfo);

				//「全てのコンピュータ」を削除しないように
				if(objInfo.nType != 1)
				{
					DeleteObjInDB(objInfo);							// DB上の削除を行う

					if (null != tnNode)
						tnNode.Remove();								// ツリーノードの削除を行う
					if (null != lsvItem)
						lsvGroupInfo.Items.Remove(lsvItem);	// リストビューアイテムを削除する
				}
			}
			// ステータスバーを更新する
			SetStatusBarContent(0);

		}
		#endregion
		#endregion

	}
}
