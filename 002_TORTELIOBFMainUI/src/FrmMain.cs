/*
 * Declares the main WinForms window's fields and its construction and disposal code. The fields
 * cover the menus, toolbar, context menus, group tree, list view, status bar and search controls,
 * plus tree node type codes and Japanese header and label text. The constructor allocates the ID
 * lists, builds the controls, routes the list view's selection-change event to SetStatusBarContent
 * and loads the toolbar images. Any failure while loading the images is reported as a warning.
 * Dispose closes the shared CAccessDB connection if it is open, then releases the form's
 * components and hands off to the base Form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	///This FrmMain of the main control of class.And GroupInfoViewCollection of controls loaded is defined,with the menu, toolbar and list controls
	/// </summary>
	public partial class FrmMain : System.Windows.Forms.Form
	{
		// Organized tree control three views of the types of
		private const int TYPE_ROOT = 0;
		/// <summary>
		/// Node type codes run from 0 (TYPE_ROOT) to 7 (TYPE_SEARCHRESULT). Every value is
		/// distinct, so a node's kind can be told apart by a single integer comparison.
		/// </summary>
		private const int TYPE_NOTLOGIN = 1;
		private const int TYPE_COMPANY = 2;
		private const int TYPE_DEPARTMENT = 3;
		private const int TYPE_CLASS = 4;
		private const int TYPE_USER = 5;
		private const int TYPE_COMPUTER = 6;	
		/// <summary>
		///<para>The Enumerated variable that shows the structure of a search process is to do.</para>
		/// </summary>
		private const int TYPE_SEARCHRESULT = 7;
		
		/// <summary>
		/// ORG_EXPORT_PROC is ORG_EXPORT without its ".exe" suffix. The other two constants here
		/// are executable file names.
		/// </summary>
		private const string ORG_IMPORT = "OrgImport.exe";
		private const string ORG_EXPORT = "OrgExport.exe";
		private const string ORG_EXPORT_PROC = "OrgExport";
		/// <summary>
		/// Each TYPE_ code has a JP_ label with the same suffix (COMPANY, ROOT, NOTLOGIN,
		/// DEPARTMENT, CLASS, SEARCHRESULT, USER, COMPUTER), giving one display text per node kind.
		/// The last two constants form a pair of setting-state texts.
		/// </summary>
		private const string JP_COMPANY = "会社";
		private const string JP_ROOT = "組織ツリー";
		private const string JP_NOTLOGIN = "未登録";
		private const string JP_DEPARTMENT = "部署";
		private const string JP_CLASS = "クラス";
		private const string JP_SEARCHRESULT = "検索結果";
		private const string JP_USER = "ユーザ";
		private const string JP_COMPUTER = "コンピュータ";
		private const string JP_SETTING_HAVE = "設定あり";
		private const string JP_SETTING_NOT = "設定なし";
		
		/// <summary>
		/// Every column in both strColInfo and strProductColInfo starts at this width, so all
		/// headers open equally wide.
		/// </summary>
		private const int DEFAULT_COLWIDTH = 100;
		/// <summary>
		/// These header texts feed strColInfo. The row order there, not the order of these
		/// declarations, decides the column sequence.
		/// </summary>
		private const string JP_NAME = "名前";
		private const string JP_TYPE = "種類";
		private const string JP_GROUPNAME = "グループ名";
		private const string JP_LOGINUSER = "ログインユーザ名";
		private const string JP_LOGINACCOUNT = "ログインアカウント";
		private const string JP_IPADDR = "IPアドレス";
		private const string JP_MACADDR = "MACアドレス";
		private const string JP_STATUS = "電源状態";
		private const string JP_POLICYSET = "ポリシーセット";
		private const string JP_PRIORITY = "優先度";
		// UI用フラグ文字列
		public const string UP_POLICYSET_FLAG = "*";
		private const string JP_CHANGE = "一時変更";
		private const string JP_OS = "OS名";
		private const string JP_UPDATETIME = "更新日時";
		
		/// <summary>
		/// These three headers are used only by strProductColInfo, which is the separate product
		/// column layout.
		/// </summary>
		private const string JP_PRODUCTNAME = "製品名";
		private const string JP_ENGINESTATUS = "エンジン起動状態";
		private const string JP_POLICYINUSE = "起動ポリシー";

		private const bool bCreateClass = true;
		private const string WINDOWNAME_FOR_MAINSRV = "BFENGINECLASS";
		private const int WM_BFCMD_HAISIN = 3025;

		private System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.ToolBar tlbMain;
		internal System.Windows.Forms.ToolBarButton tbbUpdate;
		internal System.Windows.Forms.ToolBarButton tbbSendPolicyAll;
		internal System.Windows.Forms.ToolBarButton tbbSendFile;
		internal System.Windows.Forms.ToolBarButton tbbSendPolicyOnce;
		internal System.Windows.Forms.ToolBarButton tbbSendPolicyTimeLimit;

		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuCreate;
		private System.Windows.Forms.MenuItem mnuCreateUser;
		private System.Windows.Forms.MenuItem mnuCreateComputer;
		private System.Windows.Forms.MenuItem mnuCreateClass;
		private System.Windows.Forms.MenuItem mnuCreateDepartment;
		private System.Windows.Forms.MenuItem mnuCreateCompany;
		private System.Windows.Forms.MenuItem mnuDelete;
		private System.Windows.Forms.MenuItem mnuSetProperty;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuTool;
		private System.Windows.Forms.MenuItem mnuLogSearch;
		private System.Windows.Forms.MenuItem mnuSetLogDelCondition;
		private System.Windows.Forms.MenuItem mnuSetSubManager;
		private System.Windows.Forms.MenuItem mnuSetDataBase;
		private System.Windows.Forms.MenuItem mnuGroup;
		private System.Windows.Forms.MenuItem mnuImportGroup;
		private System.Windows.Forms.MenuItem mnuView;
		private System.Windows.Forms.MenuItem mnuUpdate;
		private System.Windows.Forms.MenuItem mnuPolicy;
		private System.Windows.Forms.MenuItem mnuEditPolicySet;
		private System.Windows.Forms.MenuItem mnuEditPolicy;
		private System.Windows.Forms.MenuItem mnuSend;
		private System.Windows.Forms.MenuItem mnuSendPolicyAll;
		private System.Windows.Forms.MenuItem mnuSendFile;
		private System.Windows.Forms.MenuItem mnuSendPolicyOnce;
		private System.Windows.Forms.MenuItem mnuSendPolicyTimeLimit;
		private System.Windows.Forms.MenuItem mnuShowSendResult;
		private System.Windows.Forms.MenuItem mnuAddin;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuShowHelp;
		private System.Windows.Forms.MenuItem mnuVersion;

		private System.Windows.Forms.StatusBar stbMain;
		private System.Windows.Forms.Label lblFullPath;
		private System.Windows.Forms.ContextMenu cmCreate;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem mnuOutputGroup;
		
		private CListView lsvGroupInfo;
		private System.Windows.Forms.MenuItem mnuPopProperty;
		private System.Windows.Forms.ContextMenu mnuGroupTree;
		private System.Windows.Forms.TextBox txtFullPath;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MenuItem mnuTLBCreateUser;
		private System.Windows.Forms.MenuItem mnuPOPCreateUser;
		private System.Windows.Forms.MenuItem mnuTLBCreateComputer;
		private MenuItem mnuPOPCreateComputer;
		private MenuItem mnuPOPCreateClass;
		private MenuItem mnuPOPCreateDepartment;
		private MenuItem mnuPOPCreateCompany;
		private MenuItem mnuTLBCreateClass;
		private MenuItem mnuTLBCreateDepartment;
		private MenuItem mnuTLBCreateCompany;
		private MenuItem mnuPOPDelete;
		public static Mutex mRet;
		/// <summary>
		/// This is a 13-by-2 table. Entry [i,0] is a header text and entry [i,1] is its width
		/// stored as a string. DEFAULT_COLWIDTH.ToString() makes every width "100", so any reader
		/// must parse it back to an int before sizing a column.
		/// </summary>
		private string[,] strColInfo = {
			{JP_NAME, DEFAULT_COLWIDTH.ToString()},
			{JP_TYPE, DEFAULT_COLWIDTH.ToString()},
			{JP_POLICYSET, DEFAULT_COLWIDTH.ToString()},
			{JP_PRIORITY, DEFAULT_COLWIDTH.ToString()},
			{JP_UPDATETIME, DEFAULT_COLWIDTH.ToString()},
			{JP_GROUPNAME, DEFAULT_COLWIDTH.ToString()},
			{JP_LOGINUSER, DEFAULT_COLWIDTH.ToString()},
			{JP_LOGINACCOUNT, DEFAULT_COLWIDTH.ToString()},
			{JP_IPADDR, DEFAULT_COLWIDTH.ToString()},
			{JP_MACADDR, DEFAULT_COLWIDTH.ToString()},
			{JP_STATUS, DEFAULT_COLWIDTH.ToString()},
			{JP_CHANGE, DEFAULT_COLWIDTH.ToString()},
			{JP_OS, DEFAULT_COLWIDTH.ToString()}
		};
		/// <summary>
		/// The product column table has the same two-column layout as strColInfo, with 3 rows, each
		/// holding a header and the width "100".
		/// </summary>
		private string[,] strProductColInfo = {
			{JP_PRODUCTNAME, DEFAULT_COLWIDTH.ToString()},
			{JP_ENGINESTATUS, DEFAULT_COLWIDTH.ToString()},
			{JP_POLICYINUSE, DEFAULT_COLWIDTH.ToString()}
		};

		//Used for DragDrop.
		private System.Windows.Forms.ListViewItem itemLastDragOver = null;
		
		//排序設置
		private int nLastSortCol = 0;
		/// <summary>
		/// Together with nLastSortCol, this holds the sort state, which starts at column index 0 in
		/// ascending order.
		/// </summary>
		private bool bOrderASC = true;
		private MenuItem mnuPopCreate;
		
		private TOTAL_INFO[] m_tiSrces = null;
		private TOTAL_INFO m_tiDest;
		/// <summary>
		/// These four collections are created at declaration, so they begin empty rather than null.
		/// </summary>
		private System.Collections.ArrayList strProducts = new System.Collections.ArrayList();
		private System.Collections.ArrayList strPolicies = new System.Collections.ArrayList();
		private System.Collections.Hashtable hsAddins = new System.Collections.Hashtable();
		private System.Collections.ArrayList m_strProductsID = new System.Collections.ArrayList();
		
		#region 複製/移動処理用定義

		private System.Windows.Forms.ContextMenu cmCopy;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuMove;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.Splitter spltTreeList;
		private System.Windows.Forms.MenuItem mnuPopSplt;
		private System.Windows.Forms.Panel panGroupTree;
		private System.Windows.Forms.Panel panFullPath;
		private System.Windows.Forms.Panel panMain;
		private CPanListView panListView;
		private System.Windows.Forms.GroupBox grpSpl;

		#endregion

		private System.Windows.Forms.Panel panAll;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private TORTELIO.BFMainUI.Comm.CGroupTree tvwGroup;
		private System.Windows.Forms.StatusBarPanel sbpAll;
		private System.Windows.Forms.StatusBarPanel sbpBack1;
		private System.Windows.Forms.StatusBarPanel sbpBack2;
		private System.Windows.Forms.StatusBarPanel sbpComputer;
		private System.Windows.Forms.StatusBarPanel sbpUser;
		private System.Windows.Forms.MenuItem mnuSubStateLog;
		private System.Windows.Forms.MenuItem mnuSplliter;
		private System.Windows.Forms.MenuItem mnuSetAlert;
		private System.Windows.Forms.MenuItem mnuClientModule;
		private System.Windows.Forms.MenuItem menuItem1;
		internal System.Windows.Forms.ToolBarButton tbbSearch;
		private System.Windows.Forms.DateTimePicker BeforeUpDate;
		private System.Windows.Forms.Label lbltext;
		private System.Windows.Forms.CheckBox chUpdateTime;
		private System.Windows.Forms.CheckBox chNonPol;
		private System.Windows.Forms.ComboBox PolSet;
		private System.Windows.Forms.Label lblPolSet;
		private System.Windows.Forms.Label lblOption;
		private System.Windows.Forms.Button btnSearchStop;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.ComboBox SearchGroupList;
		private System.Windows.Forms.Label lblSearchGroupName;
		private System.Windows.Forms.TextBox ImputUserName;
		private System.Windows.Forms.TextBox InputComputerName;
		private System.Windows.Forms.Label lblSearchUser;
		private System.Windows.Forms.Label lblSearchComputer;
		private System.Windows.Forms.Panel panSearch;
		private System.Windows.Forms.DateTimePicker AfterUpDate;
		private System.Windows.Forms.MenuItem mnuPolSetDep;
		private System.Windows.Forms.StatusBarPanel ProgressControl;
		private System.Threading.Thread thread;
		private TOTAL_INFO[] arrComp;
		private TOTAL_INFO[] arrUser;
		private bool iChStop = false;
		/// <summary>
		/// These two lists have no initializer. The constructor allocates them, so they are null
		/// only before construction runs.
		/// </summary>
		private System.Collections.ArrayList dep_id_list;
		private System.Collections.ArrayList policyset_id_list;

		#region 初期処理
		/// <summary>
		/// Default constructor
		/// </summary>
		public FrmMain()
		{
			itemLastDragOver = null;
			// Both ID lists are allocated first in the constructor and start empty.
			policyset_id_list = new ArrayList();
			dep_id_list = new ArrayList();
			//
			// Fixed code in VSdotnet for the designer supports.
			//
			InitializeComponent();
			// lsvGroupInfo has no initializer, so this subscription relies on InitializeComponent
			// having assigned it. Placed before that call, it would throw a
			// NullReferenceException. After this line, every selection change in the list raises
			// SetStatusBarContent.
			lsvGroupInfo.SelectionChangeEvent += new SelectionChangeHandler(SetStatusBarContent);

			// A failure while loading the toolbar images does not abort construction. Its message
			// goes to ShowWarningMsg and the form is still created.
			try
			{
				AddImageToToolBar();
			}
			catch (Exception ex)
			{
				ShowWarningMsg(ex.Message);
			}
		}

		/// <summary>
		/// The clean-up work of each resource.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The empty catch keeps an error from closing the connection from stopping disposal.
			// Without it, the components and the base Form would not be released.
			try
			{
				// CAccessDB.connection is reached through the type name, so it is static state
				// shared by the whole process. Disposing this form closes it for every user. The
				// State check skips Close when the connection is already closed, and the null
				// check covers a connection that was never opened. This step runs whether
				// disposing is true or false.
				if ((CAccessDB.connection != null) 
					&& (CAccessDB.connection.State != System.Data.ConnectionState.Closed))
					CAccessDB.Close();
			}
			catch
			{}

			// Components are released only when disposing is true, which means an explicit Dispose
			// call. On the false path only the connection step and the base call run.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			// base.Dispose runs last, after this form's own resources have been released.
			base.Dispose( disposing );
		}
		#endregion
	}
}
