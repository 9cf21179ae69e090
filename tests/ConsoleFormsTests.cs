using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Windows.Forms;
using TORTELIO.BFMainUI;
using TORTELIO.BFMainUI.Comm;
using Xunit;
using static BarrierFrame.Tests.TestDatabase;

namespace BarrierFrame.Tests
{
	// The console's dialogs FrmSetUser, FrmSetPolicySet and FrmWaitProc, driven through their own handlers on the
	// stand-in's database with the product's objects (TestDatabase.Created).
	public class ConsoleFormsTests
	{
		// A company row of the tree, as FrmSetGroup writes one.
		static string NewDepartment()
		{
			string strDepUID = "02" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,'0',?,?,99,?,?,?,1)", P(strDepUID), P(strDepUID.Substring(1)), P("営業部"), P("01" + strDepUID.Substring(2)),
				P(strDepUID.Substring(1)), P("営業部"));
			return strDepUID;
		}

		static void SetText(Form form, string field, string text)
		{
			((TextBox)Priv.Get(form, field)).Text = text;
		}

		// Creates a user through the dialog's OK button, as 新規作成 > ユーザ opens it under a department (parent type 3)
		// or a class (4); returns its DialogResult and the texts of the messages it showed.
		static DialogResult CreateUser(string strDepUID, string strClassID, string strName, string strAccount, out List<string> texts)
		{
			using (FrmSetUser form = new FrmSetUser(strDepUID, strClassID, null, strClassID == null ? 3 : 4, true))
			{
				SetText(form, "txtName", strName);
				SetText(form, "txtAccount", strAccount);
				texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnOK_Click", form, EventArgs.Empty));
				return form.DialogResult;
			}
		}

		[Fact]
		public void UserCreatedUnderADepartmentIsWrittenToTheFourTables()
		{
			TestDatabase.Created();
			string strDepUID = NewDepartment();
			List<string> texts;

			Assert.Equal(DialogResult.OK, CreateUser(strDepUID, null, "山田 太郎", @"EIGYO\yamada", out texts));
			Assert.Empty(texts);

			string strMemberUID = FrmMain.strCreatedUID;
			Assert.StartsWith("03", strMemberUID);
			Assert.Equal("山田 太郎", CAccessDB.GetADataString("select MBR_NAME from US_MEMBER_M where MBR_UID=?", P(strMemberUID)));
			Assert.Equal("営業部", CAccessDB.GetADataString("select DEP_NAME from US_ATTACHED_M where MBR_UID=? and DEP_UID=?", P(strMemberUID), P(strDepUID)));
			DataTable dt = CAccessDB.Fill("select LOGIN_ACCOUNT,COMPUTER_NAME,PRIORITY_ID from BF_USER_M where MBR_UID=? and DEP_UID=?", P(strMemberUID), P(strDepUID)).Tables[0];
			Assert.Equal(1, dt.Rows.Count);
			Assert.Equal(@"EIGYO\yamada", dt.Rows[0]["LOGIN_ACCOUNT"].ToString());
			Assert.Equal("*", dt.Rows[0]["COMPUTER_NAME"].ToString());
			Assert.Equal("1", dt.Rows[0]["PRIORITY_ID"].ToString());
			Assert.Equal("0", CAccessDB.GetADataString("select count(*) from BF_CLASS_USER_M where MBR_UID=?", P(strMemberUID)));
		}

		[Fact]
		public void AnAccountOnAnyComputerIsRegisteredOnceInADepartmentAndOnceInEachClass()
		{
			TestDatabase.Created();
			string strDepUID = NewDepartment();
			string strClassID = "51" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			CAccessDB.NonQuery("insert into BF_CLASS_M (CLASS_ID,DEP_UID,CLASS_NAME) values (?,?,?)", P(strClassID), P(strDepUID), P("開発"));
			List<string> texts;

			Assert.Equal(DialogResult.OK, CreateUser(strDepUID, null, "佐藤", "sato", out texts));

			// The same account on any computer again in the department: refused, nothing written.
			Assert.NotEqual(DialogResult.OK, CreateUser(strDepUID, null, "佐藤 二郎", "sato", out texts));
			Assert.Equal(new[] { "同じログインアカウントが既に登録されています。" }, texts);
			Assert.Equal("1", CAccessDB.GetADataString("select count(*) from BF_USER_M where DEP_UID=? and LOGIN_ACCOUNT='sato'", P(strDepUID)));

			// In a class of the department it is another group: allowed, and the member joins the class.
			Assert.Equal(DialogResult.OK, CreateUser(strDepUID, strClassID, "佐藤 二郎", "sato", out texts));
			Assert.Equal(strClassID, CAccessDB.GetADataString("select CLASS_ID from BF_CLASS_USER_M where MBR_UID=?", P(FrmMain.strCreatedUID)));
		}

		[Fact]
		public void PolicySetAddedWithOneProductFile()
		{
			TestDatabase.Created();
			Assert.True(CProfile.theProfile.LoadAll());
			CProfile.PRODUCT_INFO product = (CProfile.PRODUCT_INFO)CProfile.theProfile.GetAllProducts()[0];
			string strFileName = "T" + Guid.NewGuid().ToString("N").Substring(0, 8) + "." + product.strProductExtraName;
			string strFile = Path.Combine(product.strProductDefinePath.Replace('\\', '/'), strFileName);
			File.WriteAllText(strFile, "policy");
			try
			{
				string strName = "標準 " + strFileName;
				using (FrmSetPolicySet form = new FrmSetPolicySet())
				{
					SetText(form, "txtName", strName);
					List<string> texts = Dialogs.Answer(DialogResult.OK, () =>
					{
						Priv.Call(form, "btnAdd_Click", form, EventArgs.Empty);
						CheckedListBox clbFiles = (CheckedListBox)Priv.Get(form, "clbFiles");
						clbFiles.SetItemChecked(clbFiles.Items.IndexOf(strFileName), true);
						Priv.Call(form, "btnOK_Click", form, EventArgs.Empty);
					});
					Assert.Empty(texts);
					Assert.Equal(DialogResult.OK, form.DialogResult);
				}

				string strID = CAccessDB.GetADataString("select POLICYSET_ID from BF_PLICYSET_M where POLICYSET_NAME=?", P(strName));
				Assert.NotEqual("", strID);
				DataTable dt = CAccessDB.Fill("select PRODUCT_ID,FILE_NAME from BF_PLICY_M where POLICYSET_ID=?", P(int.Parse(strID))).Tables[0];
				Assert.Equal(1, dt.Rows.Count);
				// FrmMain.DeliveryAndTreeDrag.cs reads PRODUCT_ID with GetHashCode and splits FILE_NAME at ';'.
				Assert.Equal(product.nProductID, dt.Rows[0]["PRODUCT_ID"].GetHashCode());
				Assert.Equal(strFileName, dt.Rows[0]["FILE_NAME"].ToString());
			}
			finally
			{
				File.Delete(strFile);
			}
		}

		[Fact]
		public void PolicySetDeletedOnOK()
		{
			TestDatabase.Created();
			string strName = "削除";
			CAccessDB.NonQuery("insert into BF_PLICYSET_M (POLICYSET_NAME) values (?)", P(strName));
			int nID = int.Parse(CAccessDB.GetADataString("select POLICYSET_ID from BF_PLICYSET_M where POLICYSET_NAME=?", P(strName)));
			CAccessDB.NonQuery("insert into BF_PLICY_M (POLICYSET_ID,PRODUCT_ID,FILE_NAME) values (?,1,'a.pol')", P(nID));

			using (FrmSetPolicySet form = new FrmSetPolicySet())
			{
				ListBox lstPolicySet = (ListBox)Priv.Get(form, "lstPolicySet");
				lstPolicySet.SelectedIndex = lstPolicySet.FindStringExact(strName);
				// 削除: asked, answered yes; OK writes it with the set's policy files.
				List<string> texts = Dialogs.Answer(DialogResult.Yes, () =>
				{
					Priv.Call(form, "btnDelete_Click", form, EventArgs.Empty);
					Priv.Call(form, "btnOK_Click", form, EventArgs.Empty);
				});
				Assert.Equal(new[] { "選択したポリシーセットを削除しますか？" }, texts);
			}
			Assert.Equal("0", CAccessDB.GetADataString("select count(*) from BF_PLICYSET_M where POLICYSET_ID=?", P(nID)));
			Assert.Equal("0", CAccessDB.GetADataString("select count(*) from BF_PLICY_M where POLICYSET_ID=?", P(nID)));
		}

		[Fact]
		public void WaitProcReturnsWhenItsProgramEnds()
		{
			// As 組織インポート starts OrgImport.exe: the program beside the console, a "\" path. RALLAZA without
			// arguments ends at once, with 1.
			string strFolder = Common.EndWith(Application.StartupPath, "\\");
			using (FrmWaitProc form = new FrmWaitProc(strFolder + "RALLAZA.exe"))
			{
				System.Diagnostics.Process process = (System.Diagnostics.Process)Priv.Get(form, "m_process");
				DateTime start = DateTime.Now;
				DialogResult result = DialogResult.None;
				// The dialog cannot be closed while its program runs: a program still running after 50 s is ended
				// (and the test fails).
				Dialogs.Answer(DialogResult.OK, () => result = form.ShowDialog(), f =>
				{
					if ((DateTime.Now - start).TotalSeconds > 50 && !process.HasExited)
						process.Kill();
				});

				Assert.Equal(DialogResult.OK, result);
				Assert.True(process.HasExited);
				Assert.Equal(1, process.ExitCode);
				Assert.True((DateTime.Now - start).TotalSeconds < 60);
			}

			// A program that is not there: the constructor throws, and mnuImportGroup_Click shows the message.
			Assert.ThrowsAny<Exception>(() => new FrmWaitProc(strFolder + "NoSuchProgram.exe"));
		}
	}
}
