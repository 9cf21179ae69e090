using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using TORTELIO.BFMainUI.Comm;
using System.Threading;
using TORTELIO.BFMainUI;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// フォームメインクラス
	/// </summary>
	public partial class FrmMain : System.Windows.Forms.Form
	{
		#region Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuCreate = new System.Windows.Forms.MenuItem();
			this.mnuCreateUser = new System.Windows.Forms.MenuItem();
			this.mnuCreateComputer = new System.Windows.Forms.MenuItem();
			this.mnuCreateClass = new System.Windows.Forms.MenuItem();
			this.mnuCreateDepartment = new System.Windows.Forms.MenuItem();
			this.mnuCreateCompany = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.mnuSetProperty = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuTool = new System.Windows.Forms.MenuItem();
			this.mnuLogSearch = new System.Windows.Forms.MenuItem();
			this.mnuSetLogDelCondition = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.mnuSetSubManager = new System.Windows.Forms.MenuItem();
			this.mnuSubStateLog = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.mnuClientModule = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuSetDataBase = new System.Windows.Forms.MenuItem();
			this.mnuSplliter = new System.Windows.Forms.MenuItem();
			this.mnuSetAlert = new System.Windows.Forms.MenuItem();
			this.mnuGroup = new System.Windows.Forms.MenuItem();
			this.mnuImportGroup = new System.Windows.Forms.MenuItem();
			this.mnuOutputGroup = new System.Windows.Forms.MenuItem();
			this.mnuView = new System.Windows.Forms.MenuItem();
			this.mnuUpdate = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.mnuPolicy = new System.Windows.Forms.MenuItem();
			this.mnuEditPolicySet = new System.Windows.Forms.MenuItem();
			this.mnuEditPolicy = new System.Windows.Forms.MenuItem();
			this.mnuSend = new System.Windows.Forms.MenuItem();
			this.mnuSendPolicyAll = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.mnuSendFile = new System.Windows.Forms.MenuItem();
			this.mnuSendPolicyOnce = new System.Windows.Forms.MenuItem();
			this.mnuSendPolicyTimeLimit = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.mnuShowSendResult = new System.Windows.Forms.MenuItem();
			this.mnuAddin = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuShowHelp = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.mnuVersion = new System.Windows.Forms.MenuItem();
			this.tlbMain = new System.Windows.Forms.ToolBar();
			this.tbbSendPolicyAll = new System.Windows.Forms.ToolBarButton();
			this.tbbSendFile = new System.Windows.Forms.ToolBarButton();
			this.tbbSendPolicyOnce = new System.Windows.Forms.ToolBarButton();
			this.tbbSendPolicyTimeLimit = new System.Windows.Forms.ToolBarButton();
			this.tbbSearch = new System.Windows.Forms.ToolBarButton();
			this.tbbUpdate = new System.Windows.Forms.ToolBarButton();
			this.cmCreate = new System.Windows.Forms.ContextMenu();
			this.mnuTLBCreateUser = new System.Windows.Forms.MenuItem();
			this.mnuTLBCreateComputer = new System.Windows.Forms.MenuItem();
			this.mnuTLBCreateClass = new System.Windows.Forms.MenuItem();
			this.mnuTLBCreateDepartment = new System.Windows.Forms.MenuItem();
			this.mnuTLBCreateCompany = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.lblFullPath = new System.Windows.Forms.Label();
			this.txtFullPath = new System.Windows.Forms.TextBox();
			this.panGroupTree = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panSearch = new System.Windows.Forms.Panel();
			this.AfterUpDate = new System.Windows.Forms.DateTimePicker();
			this.BeforeUpDate = new System.Windows.Forms.DateTimePicker();
			this.lbltext = new System.Windows.Forms.Label();
			this.chUpdateTime = new System.Windows.Forms.CheckBox();
			this.chNonPol = new System.Windows.Forms.CheckBox();
			this.PolSet = new System.Windows.Forms.ComboBox();
			this.lblPolSet = new System.Windows.Forms.Label();
			this.lblOption = new System.Windows.Forms.Label();
			this.btnSearchStop = new System.Windows.Forms.Button();
			this.btnSearch = new System.Windows.Forms.Button();
			this.SearchGroupList = new System.Windows.Forms.ComboBox();
			this.lblSearchGroupName = new System.Windows.Forms.Label();
			this.ImputUserName = new System.Windows.Forms.TextBox();
			this.InputComputerName = new System.Windows.Forms.TextBox();
			this.lblSearchUser = new System.Windows.Forms.Label();
			this.lblSearchComputer = new System.Windows.Forms.Label();
			this.tvwGroup = new TORTELIO.BFMainUI.Comm.CGroupTree();
			this.mnuGroupTree = new System.Windows.Forms.ContextMenu();
			this.mnuPopCreate = new System.Windows.Forms.MenuItem();
			this.mnuPOPCreateUser = new System.Windows.Forms.MenuItem();
			this.mnuPOPCreateComputer = new System.Windows.Forms.MenuItem();
			this.mnuPOPCreateClass = new System.Windows.Forms.MenuItem();
			this.mnuPOPCreateDepartment = new System.Windows.Forms.MenuItem();
			this.mnuPOPCreateCompany = new System.Windows.Forms.MenuItem();
			this.mnuPolSetDep = new System.Windows.Forms.MenuItem();
			this.mnuPOPDelete = new System.Windows.Forms.MenuItem();
			this.mnuPopSplt = new System.Windows.Forms.MenuItem();
			this.mnuPopProperty = new System.Windows.Forms.MenuItem();
			this.lsvGroupInfo = new TORTELIO.BFMainUI.Comm.CListView();
			this.stbMain = new System.Windows.Forms.StatusBar();
			this.sbpAll = new System.Windows.Forms.StatusBarPanel();
			this.sbpComputer = new System.Windows.Forms.StatusBarPanel();
			this.sbpUser = new System.Windows.Forms.StatusBarPanel();
			this.sbpBack1 = new System.Windows.Forms.StatusBarPanel();
			this.sbpBack2 = new System.Windows.Forms.StatusBarPanel();
			this.ProgressControl = new System.Windows.Forms.StatusBarPanel();
			this.panFullPath = new System.Windows.Forms.Panel();
			this.grpSpl = new System.Windows.Forms.GroupBox();
			this.panMain = new System.Windows.Forms.Panel();
			this.panListView = new TORTELIO.BFMainUI.Comm.CPanListView();
			this.spltTreeList = new System.Windows.Forms.Splitter();
			this.cmCopy = new System.Windows.Forms.ContextMenu();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuMove = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.panAll = new System.Windows.Forms.Panel();
			this.panGroupTree.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sbpAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpComputer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpUser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpBack1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpBack2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ProgressControl)).BeginInit();
			this.panFullPath.SuspendLayout();
			this.panMain.SuspendLayout();
			this.panListView.SuspendLayout();
			this.panAll.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuTool,
            this.mnuGroup,
            this.mnuView,
            this.mnuPolicy,
            this.mnuSend,
            this.mnuAddin,
            this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCreate,
            this.mnuDelete,
            this.mnuSetProperty,
            this.menuItem12,
            this.mnuExit});
			this.mnuFile.Text = "ファイル(&F)";
			// 
			// mnuCreate
			// 
			this.mnuCreate.Enabled = false;
			this.mnuCreate.Index = 0;
			this.mnuCreate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCreateUser,
            this.mnuCreateComputer,
            this.mnuCreateClass,
            this.mnuCreateDepartment,
            this.mnuCreateCompany});
			this.mnuCreate.Text = "新規作成(&N)";
			// 
			// mnuCreateUser
			// 
			this.mnuCreateUser.Index = 0;
			this.mnuCreateUser.Text = "ユーザ(&U)...";
			this.mnuCreateUser.Click += new System.EventHandler(this.mnuCreateUser_Click);
			// 
			// mnuCreateComputer
			// 
			this.mnuCreateComputer.Index = 1;
			this.mnuCreateComputer.Text = "コンピュータ(&P)...";
			this.mnuCreateComputer.Click += new System.EventHandler(this.mnuCreateComputer_Click);
			// 
			// mnuCreateClass
			// 
			this.mnuCreateClass.Index = 2;
			this.mnuCreateClass.Text = "クラス(&C)...";
			this.mnuCreateClass.Click += new System.EventHandler(this.mnuCreateClass_Click);
			// 
			// mnuCreateDepartment
			// 
			this.mnuCreateDepartment.Index = 3;
			this.mnuCreateDepartment.Text = "部署(&B)...";
			this.mnuCreateDepartment.Click += new System.EventHandler(this.mnuCreateDepartment_Click);
			// 
			// mnuCreateCompany
			// 
			this.mnuCreateCompany.Index = 4;
			this.mnuCreateCompany.Text = "会社(&I)...";
			this.mnuCreateCompany.Click += new System.EventHandler(this.mnuCreateCompany_Click);
			// 
			// mnuDelete
			// 
			this.mnuDelete.Enabled = false;
			this.mnuDelete.Index = 1;
			this.mnuDelete.Text = "削除(&D)";
			this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuSetProperty
			// 
			this.mnuSetProperty.Enabled = false;
			this.mnuSetProperty.Index = 2;
			this.mnuSetProperty.Text = "プロパティ(&P)...";
			this.mnuSetProperty.Click += new System.EventHandler(this.mnuSetProperty_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 3;
			this.menuItem12.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 4;
			this.mnuExit.Text = "終了(&X)";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuTool
			// 
			this.mnuTool.Index = 1;
			this.mnuTool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuLogSearch,
            this.mnuSetLogDelCondition,
            this.menuItem13,
            this.mnuSetSubManager,
            this.mnuSubStateLog,
            this.menuItem14,
            this.mnuClientModule,
            this.menuItem1,
            this.mnuSetDataBase,
            this.mnuSplliter,
            this.mnuSetAlert});
			this.mnuTool.Text = "ツール(&T)";
			// 
			// mnuLogSearch
			// 
			this.mnuLogSearch.Enabled = false;
			this.mnuLogSearch.Index = 0;
			this.mnuLogSearch.Text = "ログ検索(&L)...";
			this.mnuLogSearch.Click += new System.EventHandler(this.mnuLogSearch_Click);
			// 
			// mnuSetLogDelCondition
			// 
			this.mnuSetLogDelCondition.Enabled = false;
			this.mnuSetLogDelCondition.Index = 1;
			this.mnuSetLogDelCondition.Text = "ログの削除条件の設定(&D)...";
			this.mnuSetLogDelCondition.Click += new System.EventHandler(this.mnuSetLogDelCondition_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 2;
			this.menuItem13.Text = "-";
			// 
			// mnuSetSubManager
			// 
			this.mnuSetSubManager.Enabled = false;
			this.mnuSetSubManager.Index = 3;
			this.mnuSetSubManager.Text = "サブマネージャの設定(&S)...";
			this.mnuSetSubManager.Click += new System.EventHandler(this.mnuSetSubManager_Click);
			// 
			// mnuSubStateLog
			// 
			this.mnuSubStateLog.Enabled = false;
			this.mnuSubStateLog.Index = 4;
			this.mnuSubStateLog.Text = "サブマネージャ状態ログ(&V)...";
			this.mnuSubStateLog.Click += new System.EventHandler(this.mnuSubStateLog_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 5;
			this.menuItem14.Text = "-";
			// 
			// mnuClientModule
			// 
			this.mnuClientModule.Index = 6;
			this.mnuClientModule.Text = "クライアントモジュール一覧出力(&O)...";
			this.mnuClientModule.Click += new System.EventHandler(this.mnuClientModule_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 7;
			this.menuItem1.Text = "-";
			// 
			// mnuSetDataBase
			// 
			this.mnuSetDataBase.Index = 8;
			this.mnuSetDataBase.Text = "データベースの設定(&B)...";
			this.mnuSetDataBase.Click += new System.EventHandler(this.mnuSetDataBase_Click);
			// 
			// mnuSplliter
			// 
			this.mnuSplliter.Index = 9;
			this.mnuSplliter.Text = "-";
			// 
			// mnuSetAlert
			// 
			this.mnuSetAlert.Index = 10;
			this.mnuSetAlert.Text = "アラート通知設定(&M)...";
			this.mnuSetAlert.Click += new System.EventHandler(this.mnuSetAlert_Click);
			// 
			// mnuGroup
			// 
			this.mnuGroup.Index = 2;
			this.mnuGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuImportGroup,
            this.mnuOutputGroup});
			this.mnuGroup.Text = "組織(&G)";
			// 
			// mnuImportGroup
			// 
			this.mnuImportGroup.Index = 0;
			this.mnuImportGroup.Text = "組織インポート(&I)...";
			this.mnuImportGroup.Click += new System.EventHandler(this.mnuImportGroup_Click);
			// 
			// mnuOutputGroup
			// 
			this.mnuOutputGroup.Index = 1;
			this.mnuOutputGroup.Text = "組織エクスポート(&O)...";
			this.mnuOutputGroup.Click += new System.EventHandler(this.mnuOutputGroup_Click);
			// 
			// mnuView
			// 
			this.mnuView.Enabled = false;
			this.mnuView.Index = 3;
			this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuUpdate,
            this.menuItem10});
			this.mnuView.Text = "表示(&V)";
			// 
			// mnuUpdate
			// 
			this.mnuUpdate.Enabled = false;
			this.mnuUpdate.Index = 0;
			this.mnuUpdate.Text = "更新(&R)";
			this.mnuUpdate.Click += new System.EventHandler(this.mnuUpdate_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 1;
			this.menuItem10.Text = "-";
			this.menuItem10.Visible = false;
			// 
			// mnuPolicy
			// 
			this.mnuPolicy.Enabled = false;
			this.mnuPolicy.Index = 4;
			this.mnuPolicy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuEditPolicySet,
            this.mnuEditPolicy});
			this.mnuPolicy.Text = "ポリシー(&P)";
			// 
			// mnuEditPolicySet
			// 
			this.mnuEditPolicySet.Enabled = false;
			this.mnuEditPolicySet.Index = 0;
			this.mnuEditPolicySet.Text = "ポリシーセットの編集(&S)...";
			this.mnuEditPolicySet.Click += new System.EventHandler(this.mnuEditPolicySet_Click);
			// 
			// mnuEditPolicy
			// 
			this.mnuEditPolicy.Enabled = false;
			this.mnuEditPolicy.Index = 1;
			this.mnuEditPolicy.Text = "ポリシー作成(&P)";
			// 
			// mnuSend
			// 
			this.mnuSend.Enabled = false;
			this.mnuSend.Index = 5;
			this.mnuSend.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuSendPolicyAll,
            this.menuItem15,
            this.mnuSendFile,
            this.mnuSendPolicyOnce,
            this.mnuSendPolicyTimeLimit,
            this.menuItem16,
            this.mnuShowSendResult});
			this.mnuSend.Text = "配信(&O)";
			// 
			// mnuSendPolicyAll
			// 
			this.mnuSendPolicyAll.Enabled = false;
			this.mnuSendPolicyAll.Index = 0;
			this.mnuSendPolicyAll.Text = "ポリシー全配信(&A)";
			this.mnuSendPolicyAll.Click += new System.EventHandler(this.mnuSendPolicyAll_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 1;
			this.menuItem15.Text = "-";
			// 
			// mnuSendFile
			// 
			this.mnuSendFile.Enabled = false;
			this.mnuSendFile.Index = 2;
			this.mnuSendFile.Text = "ファイル配信(&F)...";
			this.mnuSendFile.Click += new System.EventHandler(this.mnuSendFile_Click);
			// 
			// mnuSendPolicyOnce
			// 
			this.mnuSendPolicyOnce.Enabled = false;
			this.mnuSendPolicyOnce.Index = 3;
			this.mnuSendPolicyOnce.Text = "ポリシー一時適用(&P)...";
			this.mnuSendPolicyOnce.Click += new System.EventHandler(this.mnuSendPolicyOnce_Click);
			// 
			// mnuSendPolicyTimeLimit
			// 
			this.mnuSendPolicyTimeLimit.Enabled = false;
			this.mnuSendPolicyTimeLimit.Index = 4;
			this.mnuSendPolicyTimeLimit.Text = "時限ポリシー適用(&J)...";
			this.mnuSendPolicyTimeLimit.Click += new System.EventHandler(this.mnuSendPolicyTimeLimit_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 5;
			this.menuItem16.Text = "-";
			// 
			// mnuShowSendResult
			// 
			this.mnuShowSendResult.Enabled = false;
			this.mnuShowSendResult.Index = 6;
			this.mnuShowSendResult.Text = "配信結果表示(&G)...";
			this.mnuShowSendResult.Click += new System.EventHandler(this.mnuShowSendResult_Click);
			// 
			// mnuAddin
			// 
			this.mnuAddin.Index = 6;
			this.mnuAddin.Text = "アドイン(&A)";
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 7;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuShowHelp,
            this.menuItem17,
            this.mnuVersion});
			this.mnuHelp.Text = "ヘルプ(&H)";
			// 
			// mnuShowHelp
			// 
			this.mnuShowHelp.Index = 0;
			this.mnuShowHelp.Text = "管理ツールヘルプ(&H)";
			this.mnuShowHelp.Click += new System.EventHandler(this.mnuShowHelp_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 1;
			this.menuItem17.Text = "-";
			// 
			// mnuVersion
			// 
			this.mnuVersion.Index = 2;
			this.mnuVersion.Text = "バージョン情報(&A)";
			this.mnuVersion.Click += new System.EventHandler(this.mnuVersion_Click);
			// 
			// tlbMain
			// 
			this.tlbMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbSendPolicyAll,
            this.tbbSendFile,
            this.tbbSendPolicyOnce,
            this.tbbSendPolicyTimeLimit,
            this.tbbSearch,
            this.tbbUpdate});
			this.tlbMain.Cursor = System.Windows.Forms.Cursors.Default;
			this.tlbMain.DropDownArrows = true;
			this.tlbMain.Location = new System.Drawing.Point(0, 0);
			this.tlbMain.Name = "tlbMain";
			this.tlbMain.ShowToolTips = true;
			this.tlbMain.Size = new System.Drawing.Size(704, 28);
			this.tlbMain.TabIndex = 0;
			this.tlbMain.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tlbMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbMain_ButtonClick);
			// 
			// tbbSendPolicyAll
			// 
			this.tbbSendPolicyAll.Enabled = false;
			this.tbbSendPolicyAll.Text = "ポリシー全配信";
			this.tbbSendPolicyAll.ToolTipText = "ポリシー全配信";
			// 
			// tbbSendFile
			// 
			this.tbbSendFile.Enabled = false;
			this.tbbSendFile.Text = "ファイル配信";
			this.tbbSendFile.ToolTipText = "ファイル配信";
			// 
			// tbbSendPolicyOnce
			// 
			this.tbbSendPolicyOnce.Enabled = false;
			this.tbbSendPolicyOnce.Text = "ポリシー一時適用";
			this.tbbSendPolicyOnce.ToolTipText = "ポリシー一時適用";
			// 
			// tbbSendPolicyTimeLimit
			// 
			this.tbbSendPolicyTimeLimit.Enabled = false;
			this.tbbSendPolicyTimeLimit.Text = "時限ポリシー適用";
			this.tbbSendPolicyTimeLimit.ToolTipText = "時限ポリシー適用";
			// 
			// tbbSearch
			// 
			this.tbbSearch.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbSearch.Text = "検索";
			this.tbbSearch.ToolTipText = "検索";
			// 
			// tbbUpdate
			// 
			this.tbbUpdate.Enabled = false;
			this.tbbUpdate.Text = "更新";
			this.tbbUpdate.ToolTipText = "更新";
			// 
			// cmCreate
			// 
			this.cmCreate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuTLBCreateUser,
            this.mnuTLBCreateComputer,
            this.mnuTLBCreateClass,
            this.mnuTLBCreateDepartment,
            this.mnuTLBCreateCompany});
			// 
			// mnuTLBCreateUser
			// 
			this.mnuTLBCreateUser.Index = 0;
			this.mnuTLBCreateUser.Text = "ユーザ(&U)...";
			this.mnuTLBCreateUser.Click += new System.EventHandler(this.mnuTLBCreateUser_Click);
			// 
			// mnuTLBCreateComputer
			// 
			this.mnuTLBCreateComputer.Index = 1;
			this.mnuTLBCreateComputer.Text = "コンピュータ(&P)...";
			this.mnuTLBCreateComputer.Click += new System.EventHandler(this.mnuTLBCreateComputer_Click);
			// 
			// mnuTLBCreateClass
			// 
			this.mnuTLBCreateClass.Index = 2;
			this.mnuTLBCreateClass.Text = "クラス(&C)...";
			this.mnuTLBCreateClass.Click += new System.EventHandler(this.mnuTLBCreateClass_Click);
			// 
			// mnuTLBCreateDepartment
			// 
			this.mnuTLBCreateDepartment.Index = 3;
			this.mnuTLBCreateDepartment.Text = "部署(&B)...";
			this.mnuTLBCreateDepartment.Click += new System.EventHandler(this.mnuTLBCreateDepartment_Click);
			// 
			// mnuTLBCreateCompany
			// 
			this.mnuTLBCreateCompany.Index = 4;
			this.mnuTLBCreateCompany.Text = "会社(&I)...";
			this.mnuTLBCreateCompany.Click += new System.EventHandler(this.mnuTLBCreateCompany_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 15);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblFullPath
			// 
			this.lblFullPath.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblFullPath.Location = new System.Drawing.Point(0, 3);
			this.lblFullPath.Name = "lblFullPath";
			this.lblFullPath.Size = new System.Drawing.Size(72, 23);
			this.lblFullPath.TabIndex = 1;
			this.lblFullPath.Text = "組織パス(&D)";
			this.lblFullPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtFullPath
			// 
			this.txtFullPath.AutoSize = false;
			this.txtFullPath.BackColor = System.Drawing.SystemColors.Window;
			this.txtFullPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtFullPath.Location = new System.Drawing.Point(72, 3);
			this.txtFullPath.Name = "txtFullPath";
			this.txtFullPath.ReadOnly = true;
			this.txtFullPath.Size = new System.Drawing.Size(632, 23);
			this.txtFullPath.TabIndex = 200;
			this.txtFullPath.Text = "";
			this.txtFullPath.Enter += new System.EventHandler(this.txtFullPath_Enter);
			// 
			// panGroupTree
			// 
			this.panGroupTree.Controls.Add(this.groupBox1);
			this.panGroupTree.Controls.Add(this.panSearch);
			this.panGroupTree.Controls.Add(this.tvwGroup);
			this.panGroupTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.panGroupTree.Location = new System.Drawing.Point(0, 0);
			this.panGroupTree.Name = "panGroupTree";
			this.panGroupTree.Size = new System.Drawing.Size(416, 475);
			this.panGroupTree.TabIndex = 3;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(0, -4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 36);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(4, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = JP_ROOT;
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panSearch
			// 
			this.panSearch.BackColor = System.Drawing.SystemColors.Window;
			this.panSearch.Controls.Add(this.AfterUpDate);
			this.panSearch.Controls.Add(this.BeforeUpDate);
			this.panSearch.Controls.Add(this.lbltext);
			this.panSearch.Controls.Add(this.chUpdateTime);
			this.panSearch.Controls.Add(this.chNonPol);
			this.panSearch.Controls.Add(this.PolSet);
			this.panSearch.Controls.Add(this.lblPolSet);
			this.panSearch.Controls.Add(this.lblOption);
			this.panSearch.Controls.Add(this.btnSearchStop);
			this.panSearch.Controls.Add(this.btnSearch);
			this.panSearch.Controls.Add(this.SearchGroupList);
			this.panSearch.Controls.Add(this.lblSearchGroupName);
			this.panSearch.Controls.Add(this.ImputUserName);
			this.panSearch.Controls.Add(this.InputComputerName);
			this.panSearch.Controls.Add(this.lblSearchUser);
			this.panSearch.Controls.Add(this.lblSearchComputer);
			this.panSearch.Location = new System.Drawing.Point(0, 24);
			this.panSearch.Name = "panSearch";
			this.panSearch.Size = new System.Drawing.Size(952, 864);
			this.panSearch.TabIndex = 4;
			this.panSearch.Visible = false;
			// 
			// AfterUpDate
			// 
			this.AfterUpDate.CustomFormat = "yyyy/MM/dd HH:mm";
			this.AfterUpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.AfterUpDate.Location = new System.Drawing.Point(128, 368);
			this.AfterUpDate.Name = "AfterUpDate";
			this.AfterUpDate.Size = new System.Drawing.Size(136, 19);
			this.AfterUpDate.TabIndex = 23;
			this.AfterUpDate.Value = new System.DateTime(2008, 2, 19, 0, 0, 0, 0);
			this.AfterUpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// BeforeUpDate
			// 
			this.BeforeUpDate.CustomFormat = "yyyy/MM/dd HH:mm";
			this.BeforeUpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.BeforeUpDate.Location = new System.Drawing.Point(128, 328);
			this.BeforeUpDate.Name = "BeforeUpDate";
			this.BeforeUpDate.Size = new System.Drawing.Size(136, 19);
			this.BeforeUpDate.TabIndex = 22;
			this.BeforeUpDate.Value = new System.DateTime(2008, 2, 19, 0, 0, 0, 0);
			this.BeforeUpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// lbltext
			// 
			this.lbltext.BackColor = System.Drawing.SystemColors.Window;
			this.lbltext.Location = new System.Drawing.Point(128, 352);
			this.lbltext.Name = "lbltext";
			this.lbltext.Size = new System.Drawing.Size(24, 16);
			this.lbltext.TabIndex = 18;
			this.lbltext.Text = "から";
			// 
			// chUpdateTime
			// 
			this.chUpdateTime.BackColor = System.Drawing.SystemColors.Window;
			this.chUpdateTime.Location = new System.Drawing.Point(40, 328);
			this.chUpdateTime.Name = "chUpdateTime";
			this.chUpdateTime.Size = new System.Drawing.Size(76, 16);
			this.chUpdateTime.TabIndex = 13;
			this.chUpdateTime.Text = JP_UPDATETIME;
			this.chUpdateTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// chNonPol
			// 
			this.chNonPol.BackColor = System.Drawing.SystemColors.Window;
			this.chNonPol.Location = new System.Drawing.Point(112, 280);
			this.chNonPol.Name = "chNonPol";
			this.chNonPol.TabIndex = 12;
			this.chNonPol.Text = "未構成を含む";
			this.chNonPol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// PolSet
			// 
			this.PolSet.Location = new System.Drawing.Point(40, 260);
			this.PolSet.Name = "PolSet";
			this.PolSet.Size = new System.Drawing.Size(224, 20);
			this.PolSet.TabIndex = 11;
			this.PolSet.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			this.PolSet.DropDown += new System.EventHandler(this.PolSet_DropDown);
			// 
			// lblPolSet
			// 
			this.lblPolSet.BackColor = System.Drawing.SystemColors.Window;
			this.lblPolSet.Location = new System.Drawing.Point(40, 245);
			this.lblPolSet.Name = "lblPolSet";
			this.lblPolSet.Size = new System.Drawing.Size(72, 16);
			this.lblPolSet.TabIndex = 10;
			this.lblPolSet.Text = JP_POLICYSET;
			// 
			// lblOption
			// 
			this.lblOption.BackColor = System.Drawing.SystemColors.Window;
			this.lblOption.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblOption.Location = new System.Drawing.Point(24, 224);
			this.lblOption.Name = "lblOption";
			this.lblOption.Size = new System.Drawing.Size(56, 16);
			this.lblOption.TabIndex = 9;
			this.lblOption.Text = "オプション";
			// 
			// btnSearchStop
			// 
			this.btnSearchStop.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.btnSearchStop.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnSearchStop.Enabled = false;
			this.btnSearchStop.ForeColor = System.Drawing.Color.Black;
			this.btnSearchStop.Location = new System.Drawing.Point(160, 168);
			this.btnSearchStop.Name = "btnSearchStop";
			this.btnSearchStop.Size = new System.Drawing.Size(104, 23);
			this.btnSearchStop.TabIndex = 8;
			this.btnSearchStop.Text = "検索終了";
			this.btnSearchStop.Click += new System.EventHandler(this.btnSearchStop_Click);
			// 
			// btnSearch
			// 
			this.btnSearch.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.btnSearch.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnSearch.ForeColor = System.Drawing.Color.Black;
			this.btnSearch.Location = new System.Drawing.Point(24, 168);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(104, 23);
			this.btnSearch.TabIndex = 7;
			this.btnSearch.Text = "検索開始";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// SearchGroupList
			// 
			this.SearchGroupList.DropDownWidth = 240;
			this.SearchGroupList.Location = new System.Drawing.Point(24, 128);
			this.SearchGroupList.Name = "SearchGroupList";
			this.SearchGroupList.Size = new System.Drawing.Size(240, 20);
			this.SearchGroupList.TabIndex = 6;
			this.SearchGroupList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			this.SearchGroupList.DropDown += new System.EventHandler(this.SearchGroupList_DropDown);
			// 
			// lblSearchGroupName
			// 
			this.lblSearchGroupName.BackColor = System.Drawing.SystemColors.Window;
			this.lblSearchGroupName.Location = new System.Drawing.Point(24, 112);
			this.lblSearchGroupName.Name = "lblSearchGroupName";
			this.lblSearchGroupName.Size = new System.Drawing.Size(104, 16);
			this.lblSearchGroupName.TabIndex = 5;
			this.lblSearchGroupName.Text = "検索するグループ名";
			// 
			// ImputUserName
			// 
			this.ImputUserName.Location = new System.Drawing.Point(24, 80);
			this.ImputUserName.Name = "ImputUserName";
			this.ImputUserName.Size = new System.Drawing.Size(240, 19);
			this.ImputUserName.TabIndex = 4;
			this.ImputUserName.Text = "";
			this.ImputUserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// InputComputerName
			// 
			this.InputComputerName.Location = new System.Drawing.Point(24, 40);
			this.InputComputerName.Name = "InputComputerName";
			this.InputComputerName.Size = new System.Drawing.Size(240, 19);
			this.InputComputerName.TabIndex = 3;
			this.InputComputerName.Text = "";
			this.InputComputerName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputComputerName_KeyDown);
			// 
			// lblSearchUser
			// 
			this.lblSearchUser.BackColor = System.Drawing.SystemColors.Window;
			this.lblSearchUser.Location = new System.Drawing.Point(24, 64);
			this.lblSearchUser.Name = "lblSearchUser";
			this.lblSearchUser.Size = new System.Drawing.Size(104, 16);
			this.lblSearchUser.TabIndex = 2;
			this.lblSearchUser.Text = "ユーザ(アカウント名)";
			// 
			// lblSearchComputer
			// 
			this.lblSearchComputer.BackColor = System.Drawing.SystemColors.Window;
			this.lblSearchComputer.Location = new System.Drawing.Point(24, 24);
			this.lblSearchComputer.Name = "lblSearchComputer";
			this.lblSearchComputer.Size = new System.Drawing.Size(72, 16);
			this.lblSearchComputer.TabIndex = 1;
			this.lblSearchComputer.Text = "コンピュータ名";
			// 
			// tvwGroup
			// 
			this.tvwGroup.AllowDrop = true;
			this.tvwGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tvwGroup.ContextMenu = this.mnuGroupTree;
			this.tvwGroup.HideSelection = false;
			this.tvwGroup.ImageIndex = -1;
			this.tvwGroup.Location = new System.Drawing.Point(0, 32);
			this.tvwGroup.Name = "tvwGroup";
			this.tvwGroup.SelectedImageIndex = -1;
			this.tvwGroup.ShowRootLines = false;
			this.tvwGroup.Size = new System.Drawing.Size(416, 438);
			this.tvwGroup.TabIndex = 3;
			this.tvwGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvwGroup_KeyDown);
			this.tvwGroup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvwGroup_MouseDown);
			this.tvwGroup.DragOver += new System.Windows.Forms.DragEventHandler(this.tvwGroup_DragOver);
			this.tvwGroup.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvwGroup_DragDrop);
			this.tvwGroup.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwGroup_AfterSelect);
			this.tvwGroup.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvwGroup_ItemDrag);
			this.tvwGroup.DragLeave += new System.EventHandler(this.tvwGroup_DragLeave);
			this.tvwGroup.Enter += new System.EventHandler(this.tvwGroup_Enter);
			// 
			// mnuGroupTree
			// 
			this.mnuGroupTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuPopCreate,
            this.mnuPolSetDep,
            this.mnuPOPDelete,
            this.mnuPopSplt,
            this.mnuPopProperty});
			this.mnuGroupTree.Popup += new System.EventHandler(this.mnuGroupTree_Popup);
			// 
			// mnuPopCreate
			// 
			this.mnuPopCreate.Index = 0;
			this.mnuPopCreate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuPOPCreateUser,
            this.mnuPOPCreateComputer,
            this.mnuPOPCreateClass,
            this.mnuPOPCreateDepartment,
            this.mnuPOPCreateCompany});
			this.mnuPopCreate.Text = "新規作成(&N)";
			// 
			// mnuPOPCreateUser
			// 
			this.mnuPOPCreateUser.Index = 0;
			this.mnuPOPCreateUser.Text = "ユーザ(&U)...";
			this.mnuPOPCreateUser.Click += new System.EventHandler(this.mnuPOPCreateUser_Click);
			// 
			// mnuPOPCreateComputer
			// 
			this.mnuPOPCreateComputer.Index = 1;
			this.mnuPOPCreateComputer.Text = "コンピュータ(&P)...";
			this.mnuPOPCreateComputer.Click += new System.EventHandler(this.mnuPOPCreateComputer_Click);
			// 
			// mnuPOPCreateClass
			// 
			this.mnuPOPCreateClass.Index = 2;
			this.mnuPOPCreateClass.Text = "クラス(&C)...";
			this.mnuPOPCreateClass.Click += new System.EventHandler(this.mnuPOPCreateClass_Click);
			// 
			// mnuPOPCreateDepartment
			// 
			this.mnuPOPCreateDepartment.Index = 3;
			this.mnuPOPCreateDepartment.Text = "部署(&B)...";
			this.mnuPOPCreateDepartment.Click += new System.EventHandler(this.mnuPOPCreateDepartment_Click);
			// 
			// mnuPOPCreateCompany
			// 
			this.mnuPOPCreateCompany.Index = 4;
			this.mnuPOPCreateCompany.Text = "会社(&I)...";
			this.mnuPOPCreateCompany.Click += new System.EventHandler(this.mnuPOPCreateCompany_Click);
			// 
			// mnuPolSetDep
			// 
			this.mnuPolSetDep.Index = 1;
			this.mnuPolSetDep.Text = "ポリシー継承要素を開く";
			this.mnuPolSetDep.Click += new System.EventHandler(this.mnuPolSetDep_Click);
			// 
			// mnuPOPDelete
			// 
			this.mnuPOPDelete.Index = 2;
			this.mnuPOPDelete.Text = "削除(&D)";
			this.mnuPOPDelete.Click += new System.EventHandler(this.mnuPOPDelete_Click);
			// 
			// mnuPopSplt
			// 
			this.mnuPopSplt.Index = 3;
			this.mnuPopSplt.Text = "-";
			// 
			// mnuPopProperty
			// 
			this.mnuPopProperty.Index = 4;
			this.mnuPopProperty.Text = "プロパティ(&P)...";
			this.mnuPopProperty.Click += new System.EventHandler(this.mnuPopProperty_Click);
			// 
			// lsvGroupInfo
			// 
			this.lsvGroupInfo.AllowColumnReorder = true;
			this.lsvGroupInfo.AllowDrop = true;
			this.lsvGroupInfo.ContextMenu = this.mnuGroupTree;
			this.lsvGroupInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lsvGroupInfo.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lsvGroupInfo.FullRowSelect = true;
			this.lsvGroupInfo.Location = new System.Drawing.Point(0, 0);
			this.lsvGroupInfo.Name = "lsvGroupInfo";
			this.lsvGroupInfo.Size = new System.Drawing.Size(283, 475);
			this.lsvGroupInfo.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lsvGroupInfo.TabIndex = 4;
			this.lsvGroupInfo.View = System.Windows.Forms.View.Details;
			this.lsvGroupInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lsvGroupInfo_KeyDown);
			this.lsvGroupInfo.DoubleClick += new System.EventHandler(this.lsvGroupInfo_DoubleClick);
			this.lsvGroupInfo.DragOver += new System.Windows.Forms.DragEventHandler(this.lsvGroupInfo_DragOver);
			this.lsvGroupInfo.DragDrop += new System.Windows.Forms.DragEventHandler(this.lsvGroupInfo_DragDrop);
			this.lsvGroupInfo.SelectedIndexChanged += new System.EventHandler(this.lsvGroupInfo_SelectedIndexChanged);
			this.lsvGroupInfo.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvGroupInfo_ColumnClick);
			this.lsvGroupInfo.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lsvGroupInfo_ItemDrag);
			this.lsvGroupInfo.DragLeave += new System.EventHandler(this.lsvGroupInfo_DragLeave);
			this.lsvGroupInfo.Enter += new System.EventHandler(this.lsvGroupInfo_Enter);
			// 
			// stbMain
			// 
			this.stbMain.Location = new System.Drawing.Point(0, 529);
			this.stbMain.Name = "stbMain";
			this.stbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbpAll,
            this.sbpComputer,
            this.sbpUser,
            this.sbpBack1,
            this.sbpBack2,
            this.ProgressControl});
			this.stbMain.ShowPanels = true;
			this.stbMain.Size = new System.Drawing.Size(704, 24);
			this.stbMain.TabIndex = 5;
			this.stbMain.Text = "statusBar";
			// 
			// sbpAll
			// 
			this.sbpAll.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbpAll.Text = "全ての要素：";
			this.sbpAll.Width = 97;
			// 
			// sbpComputer
			// 
			this.sbpComputer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbpComputer.Text = "選択中のコンピュータ：";
			this.sbpComputer.Width = 97;
			// 
			// sbpUser
			// 
			this.sbpUser.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbpUser.Text = "選択中のユーザ：";
			this.sbpUser.Width = 97;
			// 
			// sbpBack2
			// 
			this.sbpBack2.Width = 200;
			// 
			// ProgressControl
			// 
			this.ProgressControl.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.ProgressControl.Width = 97;
			// 
			// panFullPath
			// 
			this.panFullPath.Controls.Add(this.txtFullPath);
			this.panFullPath.Controls.Add(this.lblFullPath);
			this.panFullPath.Controls.Add(this.grpSpl);
			this.panFullPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.panFullPath.Location = new System.Drawing.Point(0, 0);
			this.panFullPath.Name = "panFullPath";
			this.panFullPath.Size = new System.Drawing.Size(704, 26);
			this.panFullPath.TabIndex = 6;
			// 
			// grpSpl
			// 
			this.grpSpl.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpSpl.Location = new System.Drawing.Point(0, 0);
			this.grpSpl.Name = "grpSpl";
			this.grpSpl.Size = new System.Drawing.Size(704, 3);
			this.grpSpl.TabIndex = 3;
			this.grpSpl.TabStop = false;
			// 
			// panMain
			// 
			this.panMain.Controls.Add(this.panListView);
			this.panMain.Controls.Add(this.spltTreeList);
			this.panMain.Controls.Add(this.panGroupTree);
			this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panMain.Location = new System.Drawing.Point(0, 26);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(704, 475);
			this.panMain.TabIndex = 8;
			// 
			// panListView
			// 
			this.panListView.Controls.Add(this.lsvGroupInfo);
			this.panListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panListView.Location = new System.Drawing.Point(421, 0);
			this.panListView.Name = "panListView";
			this.panListView.Size = new System.Drawing.Size(283, 475);
			this.panListView.TabIndex = 6;
			// 
			// spltTreeList
			// 
			this.spltTreeList.Location = new System.Drawing.Point(416, 0);
			this.spltTreeList.Name = "spltTreeList";
			this.spltTreeList.Size = new System.Drawing.Size(5, 475);
			this.spltTreeList.TabIndex = 5;
			this.spltTreeList.TabStop = false;
			// 
			// cmCopy
			// 
			this.cmCopy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCopy,
            this.mnuMove,
            this.menuItem4,
            this.mnuCancel});
			this.cmCopy.Popup += new System.EventHandler(this.cmCopy_Popup);
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 0;
			this.mnuCopy.Text = "コピー(&C)";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuMove
			// 
			this.mnuMove.Index = 1;
			this.mnuMove.Text = "移動(&M)";
			this.mnuMove.Click += new System.EventHandler(this.mnuMove_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// mnuCancel
			// 
			this.mnuCancel.Index = 3;
			this.mnuCancel.Text = "キャンセル";
			// 
			// panAll
			// 
			this.panAll.Controls.Add(this.panMain);
			this.panAll.Controls.Add(this.panFullPath);
			this.panAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panAll.Location = new System.Drawing.Point(0, 28);
			this.panAll.Name = "panAll";
			this.panAll.Size = new System.Drawing.Size(704, 501);
			this.panAll.TabIndex = 10;
			// 
			// FrmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(704, 553);
			this.Controls.Add(this.panAll);
			this.Controls.Add(this.stbMain);
			this.Controls.Add(this.tlbMain);
			this.Menu = this.mnuMain;
			this.Name = "FrmMain";
			this.Text = "Barrier-管理ツール";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmMain_Closing);
			this.Load += new System.EventHandler(this.FrmMain_Load);
			this.panGroupTree.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panSearch.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sbpAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpComputer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpUser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpBack1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpBack2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ProgressControl)).EndInit();
			this.panFullPath.ResumeLayout(false);
			this.panMain.ResumeLayout(false);
			this.panListView.ResumeLayout(false);
			this.panAll.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
