/*
 * Runs the organisation import window against a database prepared by OrgDb, mostly on files
 * written by OrgExportTests.Export, and checks the boxes it shows, the tables it leaves and its
 * log. Import sets the mode and an optional data source, clicks OK, then pumps messages until the
 * background import has shown the expected number of boxes and its progress window is gone.
 * Besides both modes, the tests cover two refusals: an unknown data source and a file with a wrong
 * column count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic.Compatibility.VB6;
using Xunit;

namespace BarrierFrame.Tests
{
	public class OrgImportTests
	{
		// OrgImport started afresh with its folder list at dir and the mode chosen (and its data source typed in when
		// given), OK clicked, run until it has shown the given number of message boxes (all answered OK) and its
		// progress window is gone; returns their texts.
		static List<string> Import(string dir, bool update, int messages, string dsn = null)
		{
			// logPath is static, so it is redirected before the form is created, and the log lands
			// in dir, where the round-trip test reads it.
			Type type = Priv.Type("OrgImport", "OrgImport.OrgImport");
			// The log goes beside the entry program, which here is the test runner.
			Priv.Type("OrgImport", "OrgImport.SysLog").GetField("logPath", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, Path.Combine(dir, "OrgImport.log"));

			var form = (Form)Activator.CreateInstance(type);
			form.Show();
			((DirListBox)Priv.Get(form, "dirCSV")).Path = dir;
			((RadioButton)Priv.Get(form, update ? "radUpdate" : "radNew")).Checked = true;
			if (dsn != null)
				((TextBox)Priv.Get(form, "txtBoxODBCResource")).Text = dsn;
			using (var boxes = new MessageBoxes(t => DialogResult.OK))
			{
				// Both conditions are needed: the box count shows the final report has appeared,
				// and PG being null or hidden shows the progress window has closed.
				Priv.Call(form, "btnOK_Click", null, EventArgs.Empty);
				// The import runs on its own thread behind the progress window, which reports and closes.
				MessageBoxes.PumpUntil(() => boxes.Texts.Count >= messages
					&& (Priv.Get(form, "PG") == null || !((Form)Priv.Get(form, "PG")).Visible), 120);
				form.Dispose();
				return boxes.Texts;
			}
		}

		const string ASK_NEW = "新規モードでは既存の組織情報をすべて削除してから取り込みます。\nインポートを実行しますか？";
		const string DONE = "組織情報のインポートが完了しました。";

		[Fact]
		public void NewImportOfTheExportedFilesGivesTheOrganisationBack()
		{
			OrgDb.Reset();
			List<string> organisation = OrgDb.Organisation();
			string exported = OrgExportTests.NewFolder(), again = OrgExportTests.NewFolder();
			OrgExportTests.Export(exported, t => DialogResult.OK);
			OrgDb.Clear();

			// New mode asks first, then reports completion; importing the export into the cleared
			// database restores the same organisation, and a second export matches the first file
			// for file.
			Assert.Equal(new[] { ASK_NEW, DONE }, Import(exported, false, 2));
			Assert.Equal(organisation, OrgDb.Organisation());
			OrgExportTests.Export(again, t => DialogResult.OK);
			foreach (string file in OrgExportTests.FILES)
				Assert.Equal(File.ReadAllText(Path.Combine(exported, file)), File.ReadAllText(Path.Combine(again, file)));
			Assert.Contains("「ユーザー登録」新規成功件数：1", File.ReadAllText(Path.Combine(exported, "OrgImport.log")));
		}

		[Fact]
		public void ImportConnectsToTheDataSourceTypedIn()
		{
			OrgDb.Reset();
			string dir = OrgExportTests.NewFolder();
			OrgExportTests.Export(dir, t => DialogResult.OK);
			OrgDb.Clear();
			List<string> cleared = OrgDb.Organisation();

			// The typed data source name replaces the form's own; failing to connect after the
			// confirmation leaves the cleared tables as they were.
			Assert.Equal(new[] { ASK_NEW, "データベースに接続できませんでした。" }, Import(dir, false, 2, "NoSuchDSN"));
			Assert.Equal(cleared, OrgDb.Organisation());
		}

		[Fact]
		public void UpdateFileDeletesOneLoginAccountAndAddsAnother()
		{
			OrgDb.Reset();
			string dir = OrgExportTests.NewFolder();
			File.WriteAllLines(Path.Combine(dir, "ユーザー登録.csv"), new[] {
				"ユーザー登録,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,所属部署Code,個人Code,アカウント,コンピュータ,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,2,100000001,200000005,300000006,yamada,*,標準,低",
				"0,1,100000001,200000005,300000006,t-yamada,DOM\\PC1,標準,高" });

			// Flag 2 deletes the exported yamada login and flag 1 adds t-yamada on DOM\PC1 with 高,
			// stored as priority 3, so one row remains.
			Assert.Equal(new[] { "更新モードでインポートを実行しますか？", DONE }, Import(dir, true, 2));
			Assert.Equal(new[] { "0200000005,0300000006,t-yamada,DOM\\PC1,標準,3" }, OrgDb.Rows(
				"SELECT u.DEP_UID, u.MBR_UID, u.LOGIN_ACCOUNT, u.COMPUTER_NAME, s.POLICYSET_NAME, u.PRIORITY_ID FROM BF_USER_M u "
				+ "JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = u.POLICYSET_ID"));
		}

		[Fact]
		public void UpdateFileAddsAClassOfANameThatAnotherDepartmentHas()
		{
			OrgDb.Reset();
			string dir = OrgExportTests.NewFolder();
			File.WriteAllLines(Path.Combine(dir, "クラステーブル.csv"), new[] {
				"クラステーブル,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,クラス名称,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,1,100000003,100000003,開発クラス,標準,高" });

			// Code 100000003 resolves to the department stored as 0200000004, which gets its own
			// 開発クラス with 高 (3) beside the 中 (2) one of 0200000005.
			Assert.Equal(new[] { "更新モードでインポートを実行しますか？", DONE }, Import(dir, true, 2));
			Assert.Equal(new[] { "0200000004,開発クラス,3", "0200000005,開発クラス,2" },
				OrgDb.Rows("SELECT DEP_UID, CLASS_NAME, PRIORITY_ID FROM BF_CLASS_M ORDER BY DEP_UID"));
		}

		[Fact]
		public void AFileWithAWrongColumnCountIsRefusedBeforeTheImport()
		{
			OrgDb.Reset();
			List<string> organisation = OrgDb.Organisation();
			string dir = OrgExportTests.NewFolder();
			OrgExportTests.Export(dir, t => DialogResult.OK);
			File.AppendAllText(Path.Combine(dir, "個人Master.csv"), "0,1,100000001,300000007\r\n");

			// A four-field row appended to the five-column 個人Master file is caught after the
			// new-mode question but before anything is deleted, since the organisation is
			// unchanged afterwards.
			Assert.Equal(new[] { ASK_NEW, "個人MasterCSVファイルの項目数が正しくありません。" }, Import(dir, false, 2));
			Assert.Equal(organisation, OrgDb.Organisation());
		}
	}
}
