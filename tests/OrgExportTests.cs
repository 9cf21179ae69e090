/*
 * Drives the organisation export window through reflection against a database that OrgDb resets,
 * then reads back the CSV files it writes. Export builds the form, points its folder list at a
 * folder from NewFolder, clicks OK while MessageBoxes answers every box, and returns the box
 * texts. The tests compare the files line by line through Lines, which picks a file by its index
 * in FILES. OrgImportTests reuses NewFolder, Export and FILES to produce input for the import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.Compatibility.VB6;
using Xunit;

namespace BarrierFrame.Tests
{
	public class OrgExportTests
	{
		/// <summary>
		/// Names of the eight files in the order the tests index them; index 5 is the one the
		/// overwrite test writes before exporting.
		/// </summary>
		public static readonly string[] FILES = { "部署Master.csv", "個人Master.csv", "所属Master.csv", "コンピュータ.csv",
			"ポリシーセット.csv", "ユーザー登録.csv", "クラステーブル.csv", "クラスユーザ管理.csv" };

		public static string NewFolder()
		{
			// A GUID in "N" format makes each folder new, so no test sees another's files, and the
			// overwrite question comes only when a test has written a file first.
			string dir = Path.Combine(Path.GetTempPath(), "bf-org-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// FrmExport with its folder list at dir, OK clicked; returns the texts of the message boxes it showed.
		public static List<string> Export(string dir, Func<string, DialogResult> answer)
		{
			var form = (Form)Activator.CreateInstance(Priv.Type("OrgExport", "TORTELIO.OrgExport.FrmExport"));
			((DirListBox)Priv.Get(form, "dirCSV")).Path = dir;
			using (var boxes = new MessageBoxes(answer))
			{
				// Boxes are recorded while the handler runs, and Texts is read before the
				// interceptor is disposed.
				Priv.Call(form, "btnOK_Click", null, EventArgs.Empty);
				form.Dispose();
				return boxes.Texts;
			}
		}

		[Fact]
		public void OkWritesTheEightFilesWithTheOrganisation()
		{
			OrgDb.Reset();
			string dir = NewFolder();
			Assert.Equal(new[] { "組織情報のエクスポートが完了しました。" }, Export(dir, t => DialogResult.OK));

			// 10-character codes lose their first character.
			Assert.Equal(new[] { "部署Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,所属部署Code,部署名,部署別名,部署区分Code,表示順,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,,0,0,9999999999,全社,全社,98,0,,",
				"0,,100000001,100000001,0,本社,本社,99,1,標準,中",
				"0,,100000001,200000005,100000001,営業部,営業部,5,1,標準,中",
				"0,,100000003,100000003,0,支社,支社,99,2,標準,中" }, Lines(dir, 0));
			Assert.Equal(new[] { "個人Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,個人Code,氏名",
				"0,,100000001,300000006,山田太郎" }, Lines(dir, 1));
			Assert.Equal(new[] { "所属Master,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,所属部署Code,個人Code",
				"0,,100000001,200000005,300000006" }, Lines(dir, 2));
			// DOM\PC1 as two columns
			Assert.Equal(new[] { "コンピュータ,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,Domain名,コンピュータ名,IPアドレス,クラス名称,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,,100000001,200000005,DOM,PC1,192.168.10.21,開発クラス,標準,高" }, Lines(dir, 3));
			Assert.Equal(new[] { "ﾎﾟﾘｼｰｾｯﾄ,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,ﾎﾟﾘｼｰｾｯﾄ名称,製品ID,ファイル名称",
				"0,,標準,1,standard.pol" }, Lines(dir, 4));
			Assert.Equal(new[] { "ユーザー登録,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,所属部署Code,個人Code,アカウント,コンピュータ,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,,100000001,200000005,300000006,yamada,*,標準,低" }, Lines(dir, 5));
			Assert.Equal(new[] { "クラステーブル,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,クラス名称,ﾎﾟﾘｼｰｾｯﾄ名称,優先度",
				"0,,100000001,200000005,開発クラス,標準,中" }, Lines(dir, 6));
			Assert.Equal(new[] { "クラスUID,ｲﾝﾎﾟｰﾄﾌﾗｸﾞ,会社Code,部署Code,クラス名称,個人CODE",
				"0,,100000001,200000005,開発クラス,300000006" }, Lines(dir, 7));
		}

		[Fact]
		public void AnExistingFileIsOverwrittenOnlyAfterAsking()
		{
			OrgDb.Reset();
			string dir = NewFolder();
			File.WriteAllText(Path.Combine(dir, FILES[5]), "x");

			// With one of the eight files present the export asks once; answering Cancel leaves
			// that file as it was and writes none of the others, so the check comes before any
			// file is written.
			Assert.Equal(new[] { "指定したフォルダにCSVファイルが既に存在します。上書きしますか？" }, Export(dir, t => DialogResult.Cancel));
			Assert.Equal("x", File.ReadAllText(Path.Combine(dir, FILES[5])));
			Assert.False(File.Exists(Path.Combine(dir, FILES[0])));

			Export(dir, t => DialogResult.OK);
			// After OK the file holds the header plus the one user row instead of x.
			Assert.Equal(2, Lines(dir, 5).Length);
		}

		[Fact]
		public void ANameWithACommaIsWrittenAsOneQuotedField()
		{
			OrgDb.Reset();
			OrgDb.Exec("UPDATE US_DEPARTMENT_M SET DEP_NAME = ? WHERE DEP_UID = ?", "営業部,東京", "0200000005");
			string dir = NewFolder();
			Export(dir, t => DialogResult.OK);

			// Index 3 is the 営業部 row after the header, the root and 本社; the comma forces quotes
			// around both the name and the alias while the other fields stay bare.
			Assert.Equal("0,,100000001,200000005,100000001,\"営業部,東京\",\"営業部,東京\",5,1,標準,中", Lines(dir, 0)[3]);
		}

		static string[] Lines(string dir, int file)
		{
			return File.ReadAllLines(Path.Combine(dir, FILES[file]));
		}
	}
}
