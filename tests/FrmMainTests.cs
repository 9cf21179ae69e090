using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Windows.Forms;
using TORTELIO.BFMainUI;
using TORTELIO.BFMainUI.Comm;
using Xunit;
using static BarrierFrame.Tests.TestDatabase;

namespace BarrierFrame.Tests
{
	// The console's main window on the stand-in database, opened as the console opens it (FrmMain_Load: settings,
	// database check, tree, columns) and driven through its own tree: the list and the menus of the node selected.
	public class FrmMainTests
	{
		internal const string COMPANY = "0100000001";
		internal const string DEPARTMENT = "0200000001";

		// On the product's objects as created: 本社 with the policy set 標準 (priority 中); its department 営業部 has no set
		// of its own and holds the class 一課, the user 山田太郎 and the computer PC01 (policy set 0 = 未構成), which the
		// engine reports as running SampleAgent, the product of the shipped settings (ID 2).
		internal static void AddOrganisation()
		{
			TestDatabase.Created();
			CAccessDB.NonQuery("insert into BF_PLICYSET_M (POLICYSET_ID, POLICYSET_NAME) values (1, ?)", P("標準"));
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,'0','100000001',?,99,?,'100000001',?,1)", P(COMPANY), P("本社"), P(COMPANY), P("本社"));
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,?,'200000001',?,5,?,'100000001',?,1)", P(DEPARTMENT), P(COMPANY), P("営業部"), P(COMPANY), P("本社"));
			CAccessDB.NonQuery("insert into BF_DEPARTMENT_M (DEP_UID,POLICYSET_ID,PRIORITY_ID) values (?,1,2)", P(COMPANY));
			CAccessDB.NonQuery("insert into BF_CLASS_M (CLASS_ID,DEP_UID,CLASS_NAME) values ('5100000001',?,?)", P(DEPARTMENT), P("一課"));
			CAccessDB.NonQuery("insert into US_MEMBER_M (MBR_UID,MBR_CODE,MBR_NAME) values ('0300000001','300000001',?)", P("山田太郎"));
			CAccessDB.NonQuery("insert into US_ATTACHED_M (DEP_UID,MBR_UID,MBR_NAME,DEP_NAME) values (?,'0300000001',?,?)", P(DEPARTMENT), P("山田太郎"), P("営業部"));
			CAccessDB.NonQuery("insert into BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME) values (?,'0300000001','yamada','*')", P(DEPARTMENT));
			CAccessDB.NonQuery("insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,LOGIN_ACCOUNT,IPADRESS,MACADRESS,OS,CLASS_ID,UPDATEDATE," +
				"COMPUTER_STATUS_ID,CHANGE_FLAG,POLICYSET_ID,PRIORITY_ID) values ('5200000101','PC01',?,'yamada','192.168.1.11','00-11-22-33-44-55'," +
				"'Windows 10','',?,1,0,0,1)", P(DEPARTMENT), P(new DateTime(2024, 4, 1, 10, 15, 0)));
			CAccessDB.NonQuery("insert into BF_PRODUCT_STATUS (COMPUTER_ID,PRODUCT_ID,ENGINE_STATUS,POLICY_IN_USE) values ('5200000101',2,?,?)",
				P("起動中"), P("標準"));
		}

		// Opens the main window as the console opens it on the organisation that addOrganisation lays out, with no
		// message at its start.
		internal static void WithMainWindow(Action addOrganisation, Action<FrmMain, CGroupTree> test)
		{
			addOrganisation();
			FrmMain form = null;
			try
			{
				Assert.Empty(Dialogs.Answer(DialogResult.OK, () =>
				{
					form = new FrmMain();
					form.Show();
					Application.DoEvents();
				}));
				CGroupTree tree = (CGroupTree)Priv.Get(form, "tvwGroup");
				form.ActiveControl = tree;
				test(form, tree);
			}
			finally
			{
				if (form != null)
					form.Dispose();
			}
			// The start registered this machine as the main manager; the next tests get the objects as created.
			TestDatabase.Created();
		}

		static string[] Row(ListViewItem item)
		{
			string[] texts = new string[item.SubItems.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = item.SubItems[i].Text;
			return texts;
		}

		[Fact]
		public void DepartmentListsItsClassUserAndComputerWithTheCompanysPolicySet()
		{
			WithMainWindow(AddOrganisation, (form, tree) =>
			{
				tree.SelectedNode = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);

				ListView list = (ListView)Priv.Get(form, "lsvGroupInfo");
				Dictionary<string, ListViewItem> items = new Dictionary<string, ListViewItem>();
				foreach (ListViewItem item in list.Items)
					items.Add(item.Text, item);
				Assert.Equal(3, items.Count);
				// 名前, 種類, ポリシーセット ("*" = inherited), 優先度, 更新日時, グループ名, ログインユーザ名, ログインアカウント, IPアドレス,
				// MACアドレス, 電源状態, 一時変更, then 製品名, エンジン起動状態, 起動ポリシー for each product, and OS名.
				Assert.Equal(new[] { "PC01", "コンピュータ", "*標準", "中", "2024/04/01 10:15:00", @"\本社\営業部", "山田太郎", "yamada",
					"192.168.1.11", "00-11-22-33-44-55", "ON", "設定なし", "SampleAgent", "起動中", "標準", "Windows 10" }, Row(items["PC01"]));
				Assert.Equal(new[] { "山田太郎", "ユーザ", "*標準", "中", "", @"\本社\営業部", "", "", "", "", "", "", "", "", "", "" },
					Row(items["山田太郎"]));
				Assert.Equal(new[] { "一課", "クラス", "*標準", "中", "", @"\本社\営業部\一課" }, new List<string>(Row(items["一課"])).GetRange(0, 6));
			});
		}

		[Fact]
		public void RootOffersOnlyANewCompanyAndADepartmentItsContents()
		{
			WithMainWindow(AddOrganisation, (form, tree) =>
			{
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				Func<string, bool> enabled = name => ((MenuItem)Priv.Get(form, name)).Enabled;
				string[] creates = { "mnuCreateCompany", "mnuCreateDepartment", "mnuCreateClass", "mnuCreateUser", "mnuCreateComputer" };

				tree.SelectedNode = department;
				tree.SelectedNode = tree.nodeRoot;
				Assert.Equal(new[] { true, false, false, false, false }, Array.ConvertAll(creates, name => enabled(name)));
				Assert.False(enabled("mnuDelete"));
				Assert.False(enabled("mnuSetProperty"));
				Assert.False(enabled("mnuPolSetDep"));

				tree.SelectedNode = department;
				Assert.Equal(new[] { false, true, true, true, true }, Array.ConvertAll(creates, name => enabled(name)));
				Assert.True(enabled("mnuDelete"));
				Assert.True(enabled("mnuSetProperty"));
				// Its policy set comes from the company.
				Assert.True(enabled("mnuPolSetDep"));
			});
		}
	}
}
