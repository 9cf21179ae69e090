using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using TORTELIO.BFDBConnect;
using TORTELIO.BFMainUI.Comm;
using Xunit;

namespace BarrierFrame.Tests
{
	// BFDBConnect (001): the database settings dialog and its connection test, driven through their own handlers.
	public class BFDBConnectTests
	{
		[Fact]
		public void OpensWithTheSavedSettingsAndOkSavesTheValuesTrimmed()
		{
			TestDatabase.SaveSettings();
			FrmDBConnect frm = new FrmDBConnect();
			try
			{
				Assert.Equal(new[] { "BarrierFrame", "bf", "bf" }, new[] { Box(frm, "txtDSNName").Text, Box(frm, "txtDBUserID").Text, Box(frm, "txtDBPWD").Text });
				Box(frm, "txtDSNName").Text = " Other DSN ";
				Box(frm, "txtDBUserID").Text = " user1 ";
				Box(frm, "txtDBPWD").Text = " pass 1 ";
				Assert.Empty(Dialogs.Answer(DialogResult.OK, () => Priv.Call(frm, "btnOK_Click", frm, EventArgs.Empty)));
				Assert.Equal(new[] { "Other DSN", "user1", "pass 1" }, Saved());
			}
			finally
			{
				frm.Dispose();
				TestDatabase.SaveSettings();
			}
		}

		[Fact]
		public void OkRefusesAnEmptyUserIdOrMoreThan255BytesAndSavesNothing()
		{
			TestDatabase.SaveSettings();
			FrmDBConnect frm = new FrmDBConnect();
			try
			{
				Box(frm, "txtDSNName").Text = "Other DSN";
				Box(frm, "txtDBUserID").Text = "  ";
				List<string> texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(frm, "btnOK_Click", frm, EventArgs.Empty));
				// 128 katakana are 256 bytes in Shift-JIS and 384 in UTF-8 (Encoding.Default under Mono).
				Box(frm, "txtDBUserID").Text = new string('ユ', 128);
				texts.AddRange(Dialogs.Answer(DialogResult.OK, () => Priv.Call(frm, "btnOK_Click", frm, EventArgs.Empty)));

				Assert.Equal(new[] { "ユーザIDを入力してください。", "255バイト以内で入力してください。" }, texts);
				Assert.Equal("", Box(frm, "txtDSNName").Text);
				Assert.Equal(new[] { "BarrierFrame", "bf", "bf" }, Saved());
			}
			finally
			{
				frm.Dispose();
			}
		}

		[Fact]
		public void ConnectionTestAsksAndCreatesTheObjectsOnAFreshDatabase()
		{
			TestDatabase.Fresh();
			CAccessDB.Close();
			string strMessage;
			Assert.Equal(new[] { "データベースにテーブルが存在しません。作成しますか？" }, ConnectionTest("BarrierFrame", out strMessage));
			Assert.Equal("データベースへの接続に成功しました。", strMessage);
			Assert.True(CAccessDB.isTableOK());

			// On the database that holds them: success without asking.
			Assert.Empty(ConnectionTest("BarrierFrame", out strMessage));
			Assert.Equal("データベースへの接続に成功しました。", strMessage);

			// A data source that does not exist: the ODBC error, and the dialog closes itself.
			List<string> texts = ConnectionTest("NoSuchDSN", out strMessage);
			Assert.Null(strMessage);
			Assert.Single(texts);
			Assert.StartsWith("エラーが発生しました。\n", texts[0]);
			Assert.Contains("IM002", texts[0]);
		}

		// 接続テスト on the dialog filled from the saved settings (bf/bf) with the given data source. The progress dialog
		// runs until its worker has finished; when its button has become OK, strMessage takes its message and the
		// button closes it. Returns the texts of the message boxes, each answered with OK.
		static List<string> ConnectionTest(string strDSN, out string strMessage)
		{
			TestDatabase.SaveSettings();
			FrmDBConnect frm = new FrmDBConnect();
			Box(frm, "txtDSNName").Text = strDSN;
			string strLast = null;
			List<Form> closed = new List<Form>();
			List<string> texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(frm, "btnConnect_Click", frm, EventArgs.Empty), f =>
			{
				FrmDBSetPro dlg = f as FrmDBSetPro;
				if (dlg == null || closed.Contains(dlg) || dlg.thdDBConProcess == null || dlg.thdDBConProcess.IsAlive
						|| ((Button)Priv.Get(dlg, "btnCancel")).Text != "OK")
					return;
				closed.Add(dlg);
				strLast = ((Label)Priv.Get(dlg, "lblMess")).Text;
				Priv.Call(dlg, "btnCancel_Click", dlg, EventArgs.Empty);
			});
			frm.Dispose();
			strMessage = strLast;
			return texts;
		}

		static TextBox Box(Form frm, string strName)
		{
			return (TextBox)Priv.Get(frm, strName);
		}

		// DSNName, DBUserID and DBPWD as saved; the key is closed at once (see RallazaTests.WithValue).
		static string[] Saved()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(TestDatabase.KEY_BF);
			string[] values = { (string)key.GetValue("DSNName"), (string)key.GetValue("DBUserID"), (string)key.GetValue("DBPWD") };
			key.Close();
			return values;
		}
	}
}
