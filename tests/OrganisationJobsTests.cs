using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TORTELIO.BFMainUI;
using TORTELIO.BFMainUI.Comm;
using Xunit;
using static BarrierFrame.Tests.TestDatabase;

namespace BarrierFrame.Tests
{
	// The console's organisation jobs as a user runs them: FrmMain's own menu, list, drag and search handlers, and the
	// dialogs they open (FrmSetGroup, FrmSetComputer, FrmSetUser) filled in and confirmed with their own OK buttons.
	// The organisation is FrmMainTests' (本社 with 標準, its department 営業部 with the class 一課, 山田太郎 and PC01) and
	// the company 支社 with the set 特別 (priority 高), the user 佐藤 (account sato, own set 標準) and the computer PC02.
	public class OrganisationJobsTests
	{
		const string COMPANY = FrmMainTests.COMPANY;
		const string DEPARTMENT = FrmMainTests.DEPARTMENT;
		const string BRANCH = "0200000101";
		const string CLASS = "5100000001";
		const string YAMADA = "0300000001";
		const string SATO = "0300000101";

		static void AddBranch()
		{
			CAccessDB.NonQuery("insert into BF_PLICYSET_M (POLICYSET_ID, POLICYSET_NAME) values (2, ?)", P("特別"));
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,'0','200000101',?,99,'0100000101','100000101',?,2)", P(BRANCH), P("支社"), P("支社"));
			CAccessDB.NonQuery("insert into BF_DEPARTMENT_M (DEP_UID,POLICYSET_ID,PRIORITY_ID) values (?,2,3)", P(BRANCH));
			// Each group's ancestors with their levels, as FrmSetGroup writes them.
			object[,] ancestors = { { COMPANY, 0, COMPANY }, { COMPANY, 1, "0" }, { DEPARTMENT, 0, DEPARTMENT }, { DEPARTMENT, 1, COMPANY },
				{ DEPARTMENT, 2, "0" }, { BRANCH, 0, BRANCH }, { BRANCH, 1, "0" } };
			for (int i = 0; i < ancestors.GetLength(0); i++)
				CAccessDB.NonQuery("insert into US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID) values (?,?,?)",
					P(ancestors[i, 0]), P(ancestors[i, 1]), P(ancestors[i, 2]));
			CAccessDB.NonQuery("insert into US_MEMBER_M (MBR_UID,MBR_CODE,MBR_NAME) values (?,'300000101',?)", P(SATO), P("佐藤"));
			CAccessDB.NonQuery("insert into US_ATTACHED_M (DEP_UID,MBR_UID,MBR_NAME,DEP_NAME) values (?,?,?,?)", P(BRANCH), P(SATO), P("佐藤"), P("支社"));
			CAccessDB.NonQuery("insert into BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME,POLICYSET_ID,PRIORITY_ID) values (?,?,'sato','*',1,1)",
				P(BRANCH), P(SATO));
			CAccessDB.NonQuery("insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,LOGIN_ACCOUNT,CLASS_ID,UPDATEDATE,COMPUTER_STATUS_ID," +
				"CHANGE_FLAG,POLICYSET_ID,PRIORITY_ID) values ('5200000102','PC02',?,'sato','',?,0,0,1,1)", P(BRANCH), P(new DateTime(2024, 5, 1, 9, 0, 0)));
		}

		// The main window on that organisation (FrmMainTests.WithMainWindow), with its list.
		static void WithConsole(Action<FrmMain, CGroupTree, ListView> test)
		{
			FrmMainTests.WithMainWindow(() =>
			{
				FrmMainTests.AddOrganisation();
				AddBranch();
			}, (form, tree) => test(form, tree, (ListView)Priv.Get(form, "lsvGroupInfo")));
		}

		// Runs a handler of the main window, answering its boxes with answer. The dialog it opens, if any, is filled by
		// fill and confirmed with its OK button, and cancelled if it stays open. Returns the boxes' texts.
		static List<string> Run(FrmMain form, string handler, DialogResult answer, Action<Form> fill = null)
		{
			bool bFilled = false;
			return Dialogs.Answer(answer, () => Priv.Call(form, handler, form, EventArgs.Empty), f =>
			{
				if (fill == null || bFilled || f == form || !f.IsHandleCreated || !f.Visible)
					return;
				bFilled = true;
				f.BeginInvoke((MethodInvoker)delegate
				{
					fill(f);
					Priv.Call(f, "btnOK_Click", f, EventArgs.Empty);
					if (f.Visible && f.DialogResult == DialogResult.None)
						f.DialogResult = DialogResult.Cancel;
				});
			});
		}

		static Action<Form> Fields(params string[] fieldsAndTexts)
		{
			return f =>
			{
				for (int i = 0; i < fieldsAndTexts.Length; i += 2)
				{
					Control control = (Control)Priv.Get(f, fieldsAndTexts[i]);
					if (control is ComboBox)
						((ComboBox)control).SelectedIndex = ((ComboBox)control).FindStringExact(fieldsAndTexts[i + 1]);
					else
						control.Text = fieldsAndTexts[i + 1];
				}
			};
		}

		static TreeNode Child(TreeNode parent, string text)
		{
			foreach (TreeNode node in parent.Nodes)
				if (node.Text == text)
					return node;
			return null;
		}

		static ListViewItem Item(ListView list, string name)
		{
			foreach (ListViewItem item in list.Items)
				if (item.Text == name)
					return item;
			return null;
		}

		// 名前, 種類, ポリシーセット, 優先度 of a listed object.
		static string[] Row(ListView list, string name)
		{
			ListViewItem item = Item(list, name);
			return item == null ? null : new[] { item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text, item.SubItems[3].Text };
		}

		static string[] Names(ICollection items)
		{
			List<string> names = new List<string>();
			foreach (object item in items)
				names.Add(item is ListViewItem ? ((ListViewItem)item).Text : item is TreeNode ? ((TreeNode)item).Text : (string)Priv.Get(item, "strName"));
			names.Sort(StringComparer.Ordinal);
			return names.ToArray();
		}

		// The list item as a click leaves it: alone selected and focused, in the list that has the focus.
		static void Select(FrmMain form, ListView list, params string[] names)
		{
			form.ActiveControl = list;
			list.SelectedItems.Clear();
			foreach (string name in names)
			{
				Item(list, name).Selected = true;
				Item(list, name).Focused = true;
			}
		}

		static Point OnScreen(TreeView tree, TreeNode node)
		{
			node.EnsureVisible();
			return tree.PointToScreen(new Point(node.Bounds.Left + 2, node.Bounds.Top + node.Bounds.Height / 2));
		}

		static Point OnScreen(ListView list, string name)
		{
			Rectangle bounds = Item(list, name).Bounds;
			return list.PointToScreen(new Point(bounds.Left + 2, bounds.Top + bounds.Height / 2));
		}

		// A drag over a control of the main window: the effect its DragOver allows of the drag's own (Move for a left
		// drag, Copy for a right drag).
		static DragDropEffects DragOver(FrmMain form, string control, object dragged, Point at, DragDropEffects allowed)
		{
			DragEventArgs e = new DragEventArgs(new DataObject(dragged), 0, at.X, at.Y, allowed, DragDropEffects.None);
			Priv.Call(form, control + "_DragOver", form, e);
			return e.Effect;
		}

		// The drop that follows with that effect; the boxes are answered with answer.
		static List<string> Drop(FrmMain form, string control, object dragged, Point at, DragDropEffects effect, DialogResult answer)
		{
			return Dialogs.Answer(answer, () =>
				Priv.Call(form, control + "_DragDrop", form, new DragEventArgs(new DataObject(dragged), 0, at.X, at.Y, effect, effect)));
		}

		// Chooses an item of a context menu when it shows: under Mono, ContextMenu.Show runs the menu's own loop until an
		// item is chosen, which a user's click does through the menu's tracker (the menu closes and the item runs).
		static void ChooseWhenShown(Control owner, ContextMenu menu, MenuItem item)
		{
			const BindingFlags ALL = BindingFlags.NonPublic | BindingFlags.Instance;
			object tracker = typeof(Menu).GetField("tracker", ALL).GetValue(menu);
			FieldInfo active = tracker.GetType().GetField("active", ALL);
			new Thread(() =>
			{
				DateTime end = DateTime.Now.AddSeconds(30);
				while (!(bool)active.GetValue(tracker) && DateTime.Now < end)
					Thread.Sleep(50);
				owner.BeginInvoke((MethodInvoker)delegate
				{
					tracker.GetType().GetMethod("ExecFocusedItem", ALL).Invoke(tracker, new object[] { menu, item });
				});
			}) { IsBackground = true }.Start();
		}

		static string Scalar(string strSQL, params object[] values)
		{
			return CAccessDB.GetADataString(strSQL, Array.ConvertAll(values, P));
		}

		[Fact]
		public void NewObjectsAppearInTheTreeAndTheListSelected()
		{
			WithConsole((form, tree, list) =>
			{
				// 会社 under the root (a company must have a policy set).
				tree.SelectedNode = tree.nodeRoot;
				Assert.Empty(Run(form, "mnuCreateCompany_Click", DialogResult.OK, Fields("txtName", "東京", "cmbPolicySet", "標準")));
				TreeNode company = Child(tree.nodeRoot, "東京");
				Assert.Equal(CGroupTree.NODE_TYPE.COMPANY, ((CGroupTree.NODE_DATA)company.Tag).objType);
				Assert.Equal(new[] { "東京" }, Names(list.SelectedItems));
				Assert.Equal(new[] { "東京", "会社", "標準", "低" }, Row(list, "東京"));

				// 部署 under it (from the tree's pop-up menu), クラス under the department.
				tree.SelectedNode = company;
				Assert.Empty(Run(form, "mnuPOPCreateDepartment_Click", DialogResult.OK, Fields("txtName", "開発部")));
				TreeNode department = Child(company, "開発部");
				Assert.Equal(new[] { "開発部", "部署", "*標準", "低" }, Row(list, "開発部"));
				tree.SelectedNode = department;
				Assert.Empty(Run(form, "mnuCreateClass_Click", DialogResult.OK, Fields("txtName", "設計課")));
				TreeNode cls = Child(department, "設計課");
				Assert.Equal(CGroupTree.NODE_TYPE.CLASS, ((CGroupTree.NODE_DATA)cls.Tag).objType);
				Assert.Equal(new[] { "設計課" }, Names(list.SelectedItems));

				// ユーザ and コンピュータ under the department, then under the class.
				Assert.Empty(Run(form, "mnuCreateUser_Click", DialogResult.OK, Fields("txtName", "鈴木", "txtAccount", "suzuki")));
				Assert.Equal(new[] { "鈴木" }, Names(list.SelectedItems));
				Assert.Empty(Run(form, "mnuTLBCreateComputer_Click", DialogResult.OK, Fields("txtComputer", "DEV01")));
				Assert.Equal(new[] { "DEV01" }, Names(list.SelectedItems));
				Assert.Equal(new[] { "DEV01", "設計課", "鈴木" }, Names(list.Items));

				tree.SelectedNode = cls;
				Assert.Empty(Run(form, "mnuCreateUser_Click", DialogResult.OK, Fields("txtName", "高橋", "txtAccount", "takahashi")));
				Assert.Empty(Run(form, "mnuCreateComputer_Click", DialogResult.OK, Fields("txtComputer", "DEV02")));
				Assert.Equal(new[] { "DEV02" }, Names(list.SelectedItems));
				Assert.Equal(new[] { "DEV02", "高橋" }, Names(list.Items));
				string strClassID = ((CGroupTree.NODE_DATA)cls.Tag).strUID;
				Assert.Equal(strClassID, Scalar("select CLASS_ID from BF_COMPUTER_M where COMPUTER_NAME='DEV02'"));
				Assert.Equal("高橋", Scalar("select m.MBR_NAME from BF_CLASS_USER_M c join US_MEMBER_M m on m.MBR_UID=c.MBR_UID where c.CLASS_ID=?", strClassID));
			});
		}

		[Fact]
		public void AnEmptyNameADuplicateClassAndADuplicateComputerAreRefused()
		{
			WithConsole((form, tree, list) =>
			{
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				tree.SelectedNode = department;
				Assert.Equal(new[] { "部署名を入力してください。" },
					Run(form, "mnuCreateDepartment_Click", DialogResult.OK, Fields("txtName", " ")));
				Assert.Equal(new[] { "同じ名前のクラスが既に存在します。" },
					Run(form, "mnuCreateClass_Click", DialogResult.OK, Fields("txtName", "一課")));
				Assert.Equal(new[] { "同じコンピュータが既に登録されています。" },
					Run(form, "mnuCreateComputer_Click", DialogResult.OK, Fields("txtComputer", "PC01")));

				// Nothing was added.
				Assert.Equal(new[] { "PC01", "一課", "山田太郎" }, Names(list.Items));
				Assert.Equal(1, department.Nodes.Count);
				Assert.Equal("1", Scalar("select count(*) from BF_COMPUTER_M where COMPUTER_NAME='PC01'"));
			});
		}

		[Fact]
		public void PropertiesChangeNamePolicySetAndPriorityInTheListAndTheTree()
		{
			WithConsole((form, tree, list) =>
			{
				// A department from the list's pop-up menu: renamed, with its own set and priority.
				tree.SelectedNode = tree.FindNode(COMPANY, CGroupTree.NODE_TYPE.COMPANY, null);
				Assert.Equal(new[] { "営業部", "部署", "*標準", "中" }, Row(list, "営業部"));
				Select(form, list, "営業部");
				Assert.Empty(Run(form, "mnuPopProperty_Click", DialogResult.OK,
					Fields("txtName", "営業一部", "cmbPolicySet", "特別", "cmbPriority", "高")));
				Assert.Equal(new[] { "営業一部", "部署", "特別", "高" }, Row(list, "営業一部"));
				Assert.Equal(new[] { "営業一部" }, Names(list.SelectedItems));
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				Assert.Equal("営業一部", department.Text);

				// A computer by double-click.
				tree.SelectedNode = department;
				Select(form, list, "PC01");
				Assert.Empty(Run(form, "lsvGroupInfo_DoubleClick", DialogResult.OK,
					Fields("txtComputer", "PC01A", "cmbPolicySet", "標準", "cmbPriority", "低")));
				Assert.Equal(new[] { "PC01A", "コンピュータ", "標準", "低" }, Row(list, "PC01A"));

				// A computer in the search's results: they show the change.
				OpenSearch(form);
				((TextBox)Priv.Get(form, "InputComputerName")).Text = "PC02";
				Search(form, list, false);
				Select(form, list, "PC02");
				Assert.Empty(Run(form, "lsvGroupInfo_DoubleClick", DialogResult.OK, Fields("txtComputer", "PC02A", "cmbPriority", "中")));
				Assert.Equal(new[] { "PC02A", "コンピュータ", "標準", "中" }, Row(list, "PC02A"));
				Assert.Equal(new[] { "PC02A" }, Names(list.Items));
			});
		}

		[Fact]
		public void APolicySetIsInheritedWithItsMarkUntilTheChildSetsItsOwnAndItsSourceIsOpened()
		{
			WithConsole((form, tree, list) =>
			{
				// 山田太郎 in the class 一課 of 営業部 of 本社 (標準, 中).
				CAccessDB.NonQuery("insert into BF_CLASS_USER_M (CLASS_ID,MBR_UID) values (?,?)", P(CLASS), P(YAMADA));
				TreeNode company = tree.FindNode(COMPANY, CGroupTree.NODE_TYPE.COMPANY, null);
				TreeNode cls = tree.FindNode(CLASS, CGroupTree.NODE_TYPE.CLASS, null);
				tree.SelectedNode = cls;
				Assert.Equal(new[] { "山田太郎", "ユーザ", "*標準", "中" }, Row(list, "山田太郎"));
				Select(form, list, "山田太郎");
				Run(form, "mnuPolSetDep_Click", DialogResult.OK);
				Assert.Same(company, tree.SelectedNode);

				// The class takes its own set: its members inherit that one, and it is their source.
				tree.SelectedNode = cls;
				form.ActiveControl = tree;
				Assert.Empty(Run(form, "mnuSetProperty_Click", DialogResult.OK, Fields("cmbPolicySet", "特別", "cmbPriority", "低")));
				tree.SelectedNode = cls;
				Assert.Equal(new[] { "山田太郎", "ユーザ", "*特別", "低" }, Row(list, "山田太郎"));
				Select(form, list, "山田太郎");
				Run(form, "mnuPolSetDep_Click", DialogResult.OK);
				Assert.Same(cls, tree.SelectedNode);

				// The member's own set ends the inheritance: no mark, nothing to open.
				tree.SelectedNode = cls;
				Select(form, list, "山田太郎");
				Assert.Empty(Run(form, "mnuSetProperty_Click", DialogResult.OK, Fields("cmbPolicySet", "標準")));
				Assert.Equal(new[] { "山田太郎", "ユーザ", "標準", "低" }, Row(list, "山田太郎"));
				Select(form, list, "山田太郎");
				Priv.Call(form, "SetMenuStatus");
				Assert.False(((MenuItem)Priv.Get(form, "mnuPolSetDep")).Enabled);
			});
		}

		[Fact]
		public void DeleteAsksAndRemovesTheObjectWithWhatBelongsToIt()
		{
			WithConsole((form, tree, list) =>
			{
				// A department from the tree: not without a yes; then with its class, member and computer.
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				tree.SelectedNode = department;
				form.ActiveControl = tree;
				Assert.Equal(new[] { "選択した項目を削除しますか？" }, Run(form, "mnuDelete_Click", DialogResult.No));
				Assert.NotNull(tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null));
				Assert.Equal(new[] { "選択した項目を削除しますか？" }, Run(form, "mnuDelete_Click", DialogResult.Yes));
				Assert.Null(tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null));
				Assert.Null(tree.FindNode(CLASS, CGroupTree.NODE_TYPE.CLASS, null));
				Assert.Equal("0", Scalar("select count(*) from US_DEPARTMENT_M where DEP_UID=?", DEPARTMENT));
				Assert.Equal("0", Scalar("select count(*) from BF_CLASS_M where CLASS_ID=?", CLASS));
				Assert.Equal("0", Scalar("select count(*) from BF_COMPUTER_M where COMPUTER_NAME='PC01'"));
				Assert.Equal("0", Scalar("select count(*) from US_MEMBER_M where MBR_UID=?", YAMADA));

				// A user and a computer from the list.
				tree.SelectedNode = tree.FindNode(BRANCH, CGroupTree.NODE_TYPE.COMPANY, null);
				Select(form, list, "佐藤", "PC02");
				Run(form, "mnuPOPDelete_Click", DialogResult.Yes);
				Assert.Empty(list.Items);
				Assert.Equal("0", Scalar("select count(*) from BF_USER_M where MBR_UID=?", SATO));
				Assert.Equal("0", Scalar("select count(*) from BF_COMPUTER_M where COMPUTER_NAME='PC02'"));

				// The root and 未登録 are not deleted, from the tree or the list: nothing is asked.
				tree.SelectedNode = tree.nodeRoot;
				Select(form, list, "未登録");
				Priv.Call(form, "SetMenuStatus");
				Assert.Empty(Run(form, "mnuDelete_Click", DialogResult.Yes));
				foreach (TreeNode node in new[] { tree.nodeRoot, tree.nodeNotLogin })
				{
					tree.SelectedNode = node;
					form.ActiveControl = tree;
					Assert.Empty(Run(form, "mnuDelete_Click", DialogResult.Yes));
				}
				Assert.NotNull(tree.nodeNotLogin.TreeView);
				Assert.Equal("1", Scalar("select count(*) from US_DEPARTMENT_M where DEP_CODE='UNKNOWN'"));
			});
		}

		[Fact]
		public void DragAndDropMovesAndCopiesInTheTreeAndTheList()
		{
			WithConsole((form, tree, list) =>
			{
				// Left drag of a department in the tree onto another company: moved with its class, the tree reloaded.
				TreeNode branch = tree.FindNode(BRANCH, CGroupTree.NODE_TYPE.COMPANY, null);
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				tree.SelectedNode = department;
				Point at = OnScreen(tree, branch);
				Assert.Equal(DragDropEffects.Move, DragOver(form, "tvwGroup", department, at, DragDropEffects.Move));
				Assert.Equal(new[] { "選択した項目を「支社」に移動しますか？" }, Drop(form, "tvwGroup", department, at, DragDropEffects.Move, DialogResult.Yes));
				Assert.Equal(BRANCH, Scalar("select P_DEP_UID from US_DEPARTMENT_M where DEP_UID=?", DEPARTMENT));
				Assert.Equal(BRANCH, Scalar("select L_DEP_UID from US_DEP_PARENT_SEARCH where DEP_UID=? and LEVEL_NO=1", DEPARTMENT));
				department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				Assert.Same(branch, department.Parent);
				Assert.Equal(new[] { "一課" }, Names(department.Nodes));
				Assert.Null(Child(tree.FindNode(COMPANY, CGroupTree.NODE_TYPE.COMPANY, null), "営業部"));

				// Left drag in the list: a computer onto the department listed beside it.
				tree.SelectedNode = branch;
				Select(form, list, "PC02");
				at = OnScreen(list, "営業部");
				Assert.Equal(DragDropEffects.Move, DragOver(form, "lsvGroupInfo", Item(list, "PC02"), at, DragDropEffects.Move));
				Drop(form, "lsvGroupInfo", Item(list, "PC02"), at, DragDropEffects.Move, DialogResult.Yes);
				Assert.Equal(DEPARTMENT, Scalar("select DEP_UID from BF_COMPUTER_M where COMPUTER_NAME='PC02'"));
				Assert.Equal(new[] { "佐藤", "営業部" }, Names(list.Items));

				// Right drag of a user from the list onto a company in the tree, and コピー from the menu: in both.
				Select(form, list, "佐藤");
				TreeNode company = tree.FindNode(COMPANY, CGroupTree.NODE_TYPE.COMPANY, null);
				at = OnScreen(tree, company);
				Assert.Equal(DragDropEffects.Copy, DragOver(form, "tvwGroup", Item(list, "佐藤"), at, DragDropEffects.Copy));
				ChooseWhenShown(form, (ContextMenu)Priv.Get(form, "cmCopy"), (MenuItem)Priv.Get(form, "mnuCopy"));
				Assert.Equal(new[] { "選択したユーザを「本社」にコピーしますか？" }, Drop(form, "tvwGroup", Item(list, "佐藤"), at, DragDropEffects.Copy, DialogResult.Yes));
				Assert.Equal("2", Scalar("select count(*) from US_ATTACHED_M where MBR_UID=? and DEP_UID in (?,?)", SATO, COMPANY, BRANCH));
				Assert.Equal("sato", Scalar("select LOGIN_ACCOUNT from BF_USER_M where MBR_UID=? and DEP_UID=?", SATO, COMPANY));
			});
		}

		[Fact]
		public void MovesAndCopiesTheTreeCannotTakeAreRefused()
		{
			WithConsole((form, tree, list) =>
			{
				Func<TreeNode, object> info = node => Priv.Call(form, "GetTotalInfo", node.Tag);
				Func<object, TreeNode, bool, bool> allowed = (ti, target, copy) => (bool)Priv.Call(form, "IsMoveAllowed", ti, target.Tag, copy);
				TreeNode company = tree.FindNode(COMPANY, CGroupTree.NODE_TYPE.COMPANY, null);
				TreeNode branch = tree.FindNode(BRANCH, CGroupTree.NODE_TYPE.COMPANY, null);
				TreeNode department = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				TreeNode cls = tree.FindNode(CLASS, CGroupTree.NODE_TYPE.CLASS, null);

				// A department goes under a company or department, not into a class, its own subtree or where it is, nor
				// to the root or 未登録; a company does not move; nothing goes onto itself.
				Assert.True(allowed(info(department), branch, false));
				foreach (TreeNode target in new[] { cls, company, tree.nodeRoot, tree.nodeNotLogin })
					Assert.False(allowed(info(department), target, false));
				Assert.False(allowed(info(company), department, false));
				Assert.False(allowed(info(company), branch, false));
				Assert.False(allowed(info(cls), cls, false));

				// A computer moves into a class but is not copied.
				tree.SelectedNode = department;
				object pc01 = Item(list, "PC01").Tag;
				Assert.True(allowed(pc01, cls, false));
				Assert.False(allowed(pc01, branch, true));

				// A user does not move where the same account on any computer is already registered; a copy may.
				object yamada = Item(list, "山田太郎").Tag;
				Assert.True(allowed(yamada, branch, false));
				CAccessDB.NonQuery("insert into BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME) values (?,?,'yamada','*')", P(BRANCH), P(SATO));
				Assert.False(allowed(yamada, branch, false));
				Assert.True(allowed(yamada, branch, true));
			});
		}

		// The search panel as the toolbar's 検索 opens it.
		static void OpenSearch(FrmMain form)
		{
			ToolBarButton tbbSearch = (ToolBarButton)Priv.Get(form, "tbbSearch");
			tbbSearch.Pushed = true;
			Priv.Call(form, "tlbMain_ButtonClick", form, new ToolBarButtonClickEventArgs(tbbSearch));
			Assert.True(((Control)Priv.Get(form, "panSearch")).Visible);
		}

		// 検索開始, until the search thread ends; with bStop, 検索終了 as a click on it comes, between the parts of the
		// search's results being listed.
		static List<string> Search(FrmMain form, ListView list, bool bStop)
		{
			return Dialogs.Answer(DialogResult.OK, () =>
			{
				form.btnSearch_Click(form, EventArgs.Empty);
				Thread thread = (Thread)Priv.Get(form, "thread");
				MessageBoxes.PumpUntil(() => !thread.IsAlive, 60);
				Application.DoEvents();
			}, f =>
			{
				if (bStop && f == form && list.Items.Count > 0 && ((Button)Priv.Get(form, "btnSearchStop")).Enabled)
					Priv.Call(form, "btnSearchStop_Click", form, EventArgs.Empty);
			});
		}

		static bool[] MenusBack(FrmMain form)
		{
			return Array.ConvertAll(new[] { "mnuFile", "mnuTool", "mnuGroup", "mnuView", "mnuSend", "mnuHelp" },
				name => ((MenuItem)Priv.Get(form, name)).Enabled);
		}

		[Fact]
		public void SearchListsWhatItFindsAndGivesTheMenusBack()
		{
			WithConsole((form, tree, list) =>
			{
				OpenSearch(form);
				((TextBox)Priv.Get(form, "InputComputerName")).Text = "PC0";
				// The search thread leaves the window's controls to the UI thread.
				Control.CheckForIllegalCrossThreadCalls = true;
				try
				{
					Assert.Equal(new[] { "検索終了しました。" }, Search(form, list, false));
				}
				finally
				{
					Control.CheckForIllegalCrossThreadCalls = false;
				}
				Assert.Equal(new[] { "PC01", "PC02" }, Names(list.Items));
				Assert.Equal(new[] { "PC02", "コンピュータ", "標準", "低" }, Row(list, "PC02"));
				Assert.Equal(@"\支社", Item(list, "PC02").SubItems[5].Text);
				Assert.Equal(new[] { true, true, true, true, true, true }, MenusBack(form));
				Assert.True(((Button)Priv.Get(form, "btnSearch")).Enabled);

				// Its results stay in the tree's 検索結果 when the panel closes.
				((ToolBarButton)Priv.Get(form, "tbbSearch")).Pushed = false;
				Priv.Call(form, "tlbMain_ButtonClick", form, new ToolBarButtonClickEventArgs((ToolBarButton)Priv.Get(form, "tbbSearch")));
				Assert.Same(tree.nodeSearchResult, tree.SelectedNode);
				Assert.Equal(new[] { "PC01", "PC02" }, Names(list.Items));
			});
		}

		[Fact]
		public void SearchStopStopsARunningSearch()
		{
			WithConsole((form, tree, list) =>
			{
				CAccessDB.NonQuery("insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,CLASS_ID,COMPUTER_STATUS_ID,CHANGE_FLAG,POLICYSET_ID,PRIORITY_ID) " +
					"select 'T' || lpad(n::text, 9, '0'), 'TPC' || n, ?, '', 0, 0, 0, 1 from generate_series(1, 3000) n", P(DEPARTMENT));
				OpenSearch(form);
				Assert.Equal(new[] { "検索中止しました。" }, Search(form, list, true));
				Assert.InRange(list.Items.Count, 1, 2999);
				Assert.Equal(new[] { true, true, true, true, true, true }, MenusBack(form));
				Assert.False(((Button)Priv.Get(form, "btnSearchStop")).Enabled);
			});
		}

		[Fact]
		public void SearchFindsComputersAndUsersByNameAccountGroupPolicySetAndUpdateTime()
		{
			WithConsole((form, tree, list) =>
			{
				Func<string, string, string, string, string, string, bool, bool, string[]> computers = (name, user, group, policy, to, from, none, time) =>
					Names((ICollection)Priv.Call(form, "FillListSearchComputer", name, user, group, policy, to, from, none, time) ?? new object[0]);
				Func<string, string, string, string, bool, string[]> users = (name, user, group, policy, none) =>
					Names((ICollection)Priv.Call(form, "FillListSearchUser", name, user, group, policy, "", "", none) ?? new object[0]);
				const string TO = "2024/04/30 00:00", FROM = "2024/04/01 00:00";

				Assert.Equal(new[] { "PC01", "PC02" }, computers("PC0", "", "", "", TO, FROM, false, false));
				Assert.Equal(new[] { "PC01" }, computers("01", "", "", "", TO, FROM, false, false));
				Assert.Equal(new[] { "PC02" }, computers("PC0", "SAT", "", "", TO, FROM, false, false));
				Assert.Equal(new[] { "PC01" }, computers("PC0", "", COMPANY, "", TO, FROM, false, false));
				Assert.Equal(new[] { "PC02" }, computers("PC0", "", BRANCH, "", TO, FROM, false, false));
				Assert.Equal(new[] { "PC02" }, computers("PC0", "", "", "1", TO, FROM, false, false));
				Assert.Equal(new[] { "PC01", "PC02" }, computers("PC0", "", "", "1", TO, FROM, true, false));
				Assert.Equal(new[] { "PC01" }, computers("PC0", "", "", "", TO, FROM, false, true));

				Assert.Equal(new[] { "山田太郎" }, users("", "山田", "", "", false));
				Assert.Equal(new[] { "佐藤" }, users("", "sato", "", "", false));
				Assert.Equal(new[] { "山田太郎" }, users("", "", COMPANY, "", false));
				Assert.Equal(new[] { "佐藤" }, users("", "", "", "1", false));
				Assert.Equal(new[] { "佐藤", "山田太郎" }, users("", "", "", "1", true));
			});
		}

		[Fact]
		public void StatusBarCountsAllItemsAndTheSelectedComputersAndUsers()
		{
			WithConsole((form, tree, list) =>
			{
				Func<string[]> bar = () => Array.ConvertAll(new[] { "sbpAll", "sbpComputer", "sbpUser" }, name => ((StatusBarPanel)Priv.Get(form, name)).Text);
				tree.SelectedNode = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
				Assert.Equal(new[] { "すべての要素：3個", "コンピュータ：1台", "ユーザ：1人" }, bar());

				// Two items selected and the click's mouse-up.
				Select(form, list, "PC01", "山田太郎");
				Priv.Call(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				Assert.Equal(new[] { "選択中の要素：2個", "選択中のコンピュータ：1台", "選択中のユーザ：1人" }, bar());
			});
		}
	}
}
