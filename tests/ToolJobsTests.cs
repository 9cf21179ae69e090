/*
 * Drives the console's tool and help forms by calling their private handlers through Priv, and
 * checks their private fields for what they show. Every dialog a handler opens is answered through
 * Dialogs.Answer, whose callback sees each form that opens and which returns the message texts
 * shown. Database facts start from TestDatabase.Created and insert rows with the column layouts
 * the engine and the console use. Facts that touch settings files run inside KeepingSettings,
 * which writes the .ini files back afterwards. Registry values and files that a fact changes or
 * creates are restored or deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using TORTELIO.BFMainUI;
using TORTELIO.BFMainUI.Comm;
using TORTELIO.BFMainUI.Comm.GridStyle;
using Xunit;
using static BarrierFrame.Tests.TestDatabase;

namespace BarrierFrame.Tests
{
	// The console's ツール and ヘルプ jobs, each driven through its own form's handlers on the stand-in's database (log
	// search and its results, log deletion conditions, sub-managers and their state log, client module list, alert
	// mail settings, version information).
	public class ToolJobsTests
	{
		/// <summary>
		/// The results window reads its sort and page size from this key; its Column subkey holds
		/// the saved sort.
		/// </summary>
		const string KEY_LOG = @"SOFTWARE\TORTELIO\BarrierFrame\UI\Log";
		const string KEY_INSTALL = @"SOFTWARE\TORTELIO\BarrierFrame\MainManager";

		/// <summary>
		/// Casts whatever Priv.Get finds in the named non-public field.
		/// </summary>
		static T Field<T>(object form, string name)
		{
			return (T)Priv.Get(form, name);
		}

		// The products as the console's start registers them (BarrierFrame and the shipped SampleAgent).
		static void AddProducts()
		{
			// Product 2 is SampleAgent; the log rows and the module rows below use that ID so that
			// they match the product chosen in the forms.
			CAccessDB.NonQuery("insert into BF_PRODUCT_M (PRODUCT_ID,PRODUCT_NAME) values (1,'BarrierFrame'),(2,'SampleAgent')");
		}

		// A log row as the engine writes it.
		static void AddLog(DateTime time, string strDep, int nProduct, string strFunction, int nCategory, string strMessage)
		{
			// User, account, computer and message ID are fixed here. That is why the CSV check can
			// compare those columns against constants.
			CAccessDB.NonQuery("insert into BF_LOG (UPDATE_TIME,DEP_NAME,USER_NAME,LOGIN_ACCOUNT,COMPUTER_NAME,PRODUCT_ID,FUNCTION_NAME," +
				"CATEGORY_ID,MASSEGE_ID,MASSEGE) values (?,?,?,?,?,?,?,?,?,?)", P(time), P(strDep), P("山田太郎"), P("yamada"), P("PC01"),
				P(nProduct), P(strFunction), P(nCategory), P("1001"), P(strMessage));
		}

		// Answers the save dialog (Mono's FileDialog form) with a file name and its Save button.
		static void SaveAs(Form dialog, string strFile)
		{
			// The form that Dialogs.Answer receives keeps its FileDialog in the field "owner". The
			// file name box and the Save button are then read from FileDialog's own private
			// fields.
			object owner = Priv.Get(dialog, "owner");
			const BindingFlags FIELD = BindingFlags.NonPublic | BindingFlags.Instance;
			((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", FIELD).GetValue(owner)).Text = strFile;
			((Button)typeof(FileDialog).GetField("openSaveButton", FIELD).GetValue(owner)).PerformClick();
		}

		static string TempFile(string strExt)
		{
			// A new GUID in each name keeps files from different facts apart.
			return Path.Combine(Path.GetTempPath(), "bf-" + Guid.NewGuid().ToString("N") + strExt);
		}

		static List<string> Messages(Form display)
		{
			List<string> list = new List<string>();
			// The rows are sorted so that a page is compared by which rows it holds, not by the
			// order it shows them in.
			foreach (DataRow row in Field<DataTable>(display, "dtToGrid").Rows)
				list.Add(row["メッセージ"].ToString());
			list.Sort();
			return list;
		}

		static List<string> Range(string strPrefix, int nFrom, int nTo)
		{
			List<string> list = new List<string>();
			// Sorting as strings matches Messages: Range("m", 0, 19) becomes m0, m1, m10 … m19, m2
			// … m9.
			for (int i = nFrom; i <= nTo; i++)
				list.Add(strPrefix + i);
			list.Sort();
			return list;
		}

		// The results window opens on a saved sort and page size: none, and the given size.
		static void LogDisplaySettings(int nRowsPerPage)
		{
			CAccessReg.SetRegistryValueEx(KEY_LOG + @"\Column", "Order", 0);
			CAccessReg.SetRegistryValueEx(KEY_LOG, "MaxRowCount", nRowsPerPage);
		}

		// OK of the search form; the number of results the display shows (it is closed at once), or -1 when it did not
		// open. texts: the messages shown.
		static int Search(FrmLogSearch form, out List<string> texts)
		{
			// The value stays -1 if FrmLogDisplay never opens, as happens when the form refuses
			// the input or finds nothing.
			int nResults = -1;
			texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnOK_Click", form, EventArgs.Empty), f =>
			{
				// The nResults check makes sure only the first results window is read.
				if (f is FrmLogDisplay && nResults < 0)
				{
					nResults = (int)Priv.Get(f, "nSchRsltNum");
					// A click into the results: the grid shows as many rows as the page holds.
					Grid grid = Field<Grid>(f, "grdLog");
					grid.Focus();
					// After Focus, the number of visible rows must equal the rows of the current
					// page.
					Assert.Equal(Field<DataTable>(f, "dtToGrid").Rows.Count, grid.VisibleRowCount);
					// Closing the window lets btnOK_Click return, so that Dialogs.Answer can
					// finish.
					f.Close();
				}
			});
			return nResults;
		}

		[Fact]
		public void LogSearchPagesTheResultSortsAColumnAndWritesTheWholeResultToCsv()
		{
			TestDatabase.Created();
			AddProducts();
			// 45 rows that match, m0 the newest; and one that each condition leaves out.
			DateTime now = DateTime.Now;
			// m0 to m44 are spaced one minute apart and all fall well inside the two-day
			// condition.
			for (int i = 0; i < 45; i++)
				AddLog(now.AddMinutes(-i), "営業部", 2, "ポリシー配信", 1, "m" + i);
			// Each of the next five rows breaks exactly one condition: product 1, another
			// function, category 3 (only errors are checked), 開発部 (which does not contain 営業), and
			// an age of five days.
			AddLog(now, "営業部", 1, "ポリシー配信", 1, "other product");
			AddLog(now, "営業部", 2, "サブマネージャ", 1, "other function");
			AddLog(now, "営業部", 2, "ポリシー配信", 3, "other category");
			AddLog(now, "開発部", 2, "ポリシー配信", 1, "other department");
			AddLog(now.AddDays(-5), "営業部", 2, "ポリシー配信", 1, "too old");
			// At 20 rows a page, 45 results make three pages holding 20, 20 and 5 rows.
			LogDisplaySettings(20);

			string strCsv = TempFile(".csv");
			List<List<string>> pages = new List<List<string>>();
			List<string> pageInfo = new List<string>(), sorts = new List<string>();
			// Starts true so the later assertion fails if the results window never opened.
			bool bNextAtEnd = true;
			try
			{
				using (FrmLogSearch form = new FrmLogSearch())
				{
					ComboBox cmbProduct = Field<ComboBox>(form, "cmbProduct");
					// Selects by text; IndexOf returns -1 if the product is not listed.
					cmbProduct.SelectedIndex = cmbProduct.Items.IndexOf("SampleAgent");
					ComboBox cmbFunction = Field<ComboBox>(form, "cmbFunction");
					cmbFunction.SelectedIndex = cmbFunction.Items.IndexOf("ポリシー配信");
					Field<CheckBox>(form, "chkError").Checked = true;
					Field<TextBox>(form, "txtGroup").Text = "営業";
					Field<RadioButton>(form, "rdoDay").Checked = true;
					Field<NumericUpDown>(form, "nudDay").Value = 2;

					// 0 until the results window is handled, 1 while its export is waiting for the
					// save dialog, and 2 once that dialog has been answered; each form is handled
					// once.
					int nStep = 0;
					List<string> texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnOK_Click", form, EventArgs.Empty), f =>
					{
						if (f is FrmLogDisplay && nStep == 0)
						{
							nStep = 1;
							Label lblPageInfo = Field<Label>(f, "lblPageInfo");
							for (int i = 0; i < 3; i++)
							{
								// The first page is read as the window opens; btnPageNext is then
								// clicked twice.
								if (i > 0)
									Priv.Call(f, "btnPageNext_Click", f, EventArgs.Empty);
								pages.Add(Messages(f));
								pageInfo.Add(lblPageInfo.Text);
							}
							// On the last page the Next button must be disabled.
							bNextAtEnd = Field<Button>(f, "btnPageNext").Enabled;

							// Two clicks on the header of ユーザ.
							Grid grid = Field<Grid>(f, "grdLog");
							// Row 0 and column 2 give the ユーザ cell; 4 pixels above its top edge is
							// in the column header.
							Rectangle cell = grid.GetCellBounds(0, 2);
							for (int i = 0; i < 2; i++)
							{
								// The first click sorts ascending and the second descending, as
								// checked further down.
								Priv.Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y - 4, 0));
								sorts.Add(Field<DataTable>(f, "dtToGrid").DefaultView.Sort);
							}

							// Queued rather than called, so that this callback returns first. The
							// save dialog that the export opens then reaches the callback again at
							// step 1, and Close ends the results window.
							f.BeginInvoke((MethodInvoker)delegate
							{
								Priv.Call(f, "btnExportCSV_Click", f, EventArgs.Empty);
								f.Close();
							});
						}
						else if (f.GetType().Name == "DialogForm" && nStep == 1)
						{
							nStep = 2;
							SaveAs(f, strCsv);
						}
					});
					// No message box may appear anywhere in the run.
					Assert.Empty(texts);
				}

				// The newest 20 rows make page 1 and the last 5 make page 3.
				Assert.Equal(new[] { Range("m", 0, 19), Range("m", 20, 39), Range("m", 40, 44) }, pages);
				Assert.Equal(new[] { "ページ:1/3", "ページ:2/3", "ページ:3/3" }, pageInfo);
				Assert.False(bNextAtEnd);
				Assert.Equal(new[] { "[ユーザ]", "[ユーザ] DESC" }, sorts);

				// The whole result, one line each: date, department, user, account, computer, product, function, category,
				// message ID, message.
				string[] lines = File.ReadAllLines(strCsv, Encoding.UTF8);
				// The file holds all 45 results, not just the page shown, and has no header line.
				Assert.Equal(45, lines.Length);
				List<string> messages = new List<string>();
				foreach (string line in lines)
				{
					// Splitting on commas works here only because none of these values contains a
					// comma.
					string[] fields = line.Split(',');
					Assert.Equal(10, fields.Length);
					// Category 1 is written as エラー, and every field is quoted.
					Assert.Equal(new[] { "\"営業部\"", "\"山田太郎\"", "\"yamada\"", "\"PC01\"", "\"SampleAgent\"", "\"ポリシー配信\"", "\"エラー\"", "\"1001\"" },
						new List<string>(fields).GetRange(1, 8));
					messages.Add(fields[9].Trim('"'));
				}
				messages.Sort();
				Assert.Equal(Range("m", 0, 44), messages);
			}
			finally
			{
				File.Delete(strCsv);
				// Puts back 200 rows a page, the size the date fact also uses.
				LogDisplaySettings(200);
			}
		}

		[Fact]
		public void DateConditionsCountMonthAndDayBoundariesAndARangeOfWholeDays()
		{
			TestDatabase.Created();
			AddProducts();
			DateTime now = DateTime.Now, today = now.Date;
			// The first day of the previous month at midnight; with a current date on the 15th, it
			// is the 1st of the month before.
			DateTime lastMonth = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
			AddLog(now, "営業部", 2, "ポリシー配信", 1, "今日");
			AddLog(today.AddDays(-1), "営業部", 2, "ポリシー配信", 1, "昨日");
			// 23:00 two days back, so a day count that started at a time of day rather than at
			// midnight would take it in.
			AddLog(today.AddDays(-2).AddHours(23), "営業部", 2, "ポリシー配信", 1, "一昨日");
			AddLog(lastMonth, "営業部", 2, "ポリシー配信", 1, "先月の初め");
			AddLog(lastMonth.AddSeconds(-1), "営業部", 2, "ポリシー配信", 1, "先々月の終わり");
			LogDisplaySettings(200);
			List<string> texts;

			using (FrmLogSearch form = new FrmLogSearch())
			{
				// 過去1ヶ月間: this month and the last one, counted by calendar month.
				Field<RadioButton>(form, "rdoMonth").Checked = true;
				Field<NumericUpDown>(form, "nudMonth").Value = 1;
				// Counting from the first day of last month gives 今日, 昨日, 一昨日 and 先月の初め, which
				// makes 4. The row one second earlier is left out.
				Assert.Equal(4, Search(form, out texts));

				// 過去1日間: today and yesterday, counted by calendar day.
				Field<RadioButton>(form, "rdoDay").Checked = true;
				Field<NumericUpDown>(form, "nudDay").Value = 1;
				// Counting from yesterday at midnight takes in 昨日 at exactly 0:00 and leaves out
				// 一昨日 at 23:00.
				Assert.Equal(2, Search(form, out texts));

				// 期間: whole days from the first to the last, the same day allowed.
				Field<RadioButton>(form, "rdoFromTo").Checked = true;
				DateTimePicker dtpFrom = Field<DateTimePicker>(form, "dtpFrom"), dtpTo = Field<DateTimePicker>(form, "dtpTo");
				dtpFrom.Value = today.AddDays(-2).AddHours(12);
				dtpTo.Value = today.AddDays(-1).AddHours(6);
				// The times of day are ignored: noon two days back to 06:00 yesterday covers both
				// whole days, which gives 一昨日 and 昨日.
				Assert.Equal(2, Search(form, out texts));
				// The same day as both start and end covers the whole of yesterday, so only 昨日 is
				// found.
				dtpFrom.Value = dtpTo.Value = today.AddDays(-1).AddHours(12);
				Assert.Equal(1, Search(form, out texts));

				// A first day after the last: refused before searching.
				dtpFrom.Value = today;
				dtpTo.Value = today.AddDays(-1);
				Assert.Equal(-1, Search(form, out texts));
				Assert.Equal(new[] { "期間の開始日が終了日より後になっています。" }, texts);

				// Nothing in the period: the message instead of the results.
				dtpFrom.Value = dtpTo.Value = today.AddDays(-10);
				// None of the five rows falls on the day ten days back.
				Assert.Equal(-1, Search(form, out texts));
				Assert.Equal(new[] { "条件に該当するログがありません。" }, texts);
			}
		}

		// BFSettings.ini and the products' settings beside the programs, as the tests found them, after run.
		static void KeepingSettings(Action run)
		{
			// PATH_SETTING uses backslashes; they are turned into '/' so that Directory.GetFiles
			// can find the folder where '/' is the separator.
			string[] files = Directory.GetFiles(CAccessFile.PATH_SETTING.Replace('\\', '/'), "*.ini", SearchOption.AllDirectories);
			Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
			foreach (string file in files)
				saved[file] = File.ReadAllBytes(file);
			try
			{
				// Loads first so that CProfile's settings in memory match the files the run starts
				// from.
				Assert.True(CProfile.theProfile.LoadAll());
				run();
			}
			finally
			{
				// Only files that existed beforehand are written back, byte for byte; files
				// created during the run stay.
				foreach (KeyValuePair<string, byte[]> file in saved)
					File.WriteAllBytes(file.Key, file.Value);
				// Reloads so that later facts see the restored values rather than the changed
				// ones.
				CProfile.theProfile.LoadAll();
			}
		}

		static int LogSetting(string strKey)
		{
			return CProfile.GetValueInt("LOG_SETTINGS", strKey, CAccessFile.PATH_SETTING + @"\" + CProfile.strcBFProfileName);
		}

		static List<string> EngineLog()
		{
			string strLog = Path.Combine(Environment.GetEnvironmentVariable("BF_WORK"), "engine.log");
			// A log that does not exist counts as empty, so a count taken before it is created is
			// 0.
			return new List<string>(File.Exists(strLog) ? File.ReadAllLines(strLog) : new string[0]);
		}

		static List<string> SetLogDelCondition(int nDays, bool bBackup)
		{
			using (FrmSetLogDelCondition form = new FrmSetLogDelCondition())
			{
				Field<RadioButton>(form, "rdoDay").Checked = true;
				Field<NumericUpDown>(form, "nudDay").Value = nDays;
				Field<CheckBox>(form, "chkBackup").Checked = bBackup;
				// Returns the texts of any message boxes the OK handler showed.
				return Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnOK_Click", form, EventArgs.Empty));
			}
		}

		[Fact]
		public void LogDeletionConditionsAreSavedReadBackAndAnnouncedToTheEngine()
		{
			KeepingSettings(() =>
			{
				int nEngineLines = EngineLog().Count;

				Assert.Empty(SetLogDelCondition(45, false));

				// In order: deletion on, unit 0 (days, as rdoDay selects), 45 days, no backup.
				Assert.Equal(new[] { 1, 0, 45, 0 }, new[] { LogSetting("LOG_DELFLAG"), LogSetting("LOG_DELCONDITIONUNIT"),
					LogSetting("LOG_DELCONDITION"), LogSetting("LOG_BACKUP") });
				List<string> engine = EngineLog();
				// Exactly one new engine log line, and it must carry msg=3026.
				Assert.Equal(nEngineLines + 1, engine.Count);
				Assert.Contains("msg=3026", engine[engine.Count - 1]);

				// Read back as the console reads its settings at the next start.
				Assert.True(CProfile.theProfile.LoadAll());
				using (FrmSetLogDelCondition form = new FrmSetLogDelCondition())
				{
					// The box is checked because LOG_DELFLAG was saved as 1.
					Assert.True(Field<CheckBox>(form, "chkAutoDel").Checked);
					Assert.True(Field<RadioButton>(form, "rdoDay").Checked);
					Assert.Equal(45, Field<NumericUpDown>(form, "nudDay").Value);
					Assert.False(Field<CheckBox>(form, "chkBackup").Checked);
				}
			});
		}

		[Fact]
		public void LogDeletionConditionsStayAsTheyWereWhenTheEngineIsNotRunning()
		{
			KeepingSettings(() =>
			{
				int[] before = { LogSetting("LOG_DELCONDITIONUNIT"), LogSetting("LOG_DELCONDITION"), LogSetting("LOG_BACKUP") };
				string strPort = Environment.GetEnvironmentVariable("BF_ENGINE_PORT");
				// A port nobody listens on: no engine window.
				Environment.SetEnvironmentVariable("BF_ENGINE_PORT", "1");
				try
				{
					// Passes the opposite of the current backup flag, so that a save would show up
					// as a change.
					Assert.Equal(new[] { "メインサービスが見つかりません。メインサービスが起動しているか確認してください。" }, SetLogDelCondition(45, !(before[2] == 1)));
				}
				finally
				{
					// Restores the port even if the assertion fails.
					Environment.SetEnvironmentVariable("BF_ENGINE_PORT", strPort);
				}
				// A refused save must leave all three values untouched.
				Assert.Equal(before, new[] { LogSetting("LOG_DELCONDITIONUNIT"), LogSetting("LOG_DELCONDITION"), LogSetting("LOG_BACKUP") });
			});
		}

		[Fact]
		public void SubManagerIsAddedWithItsFirstNetwork()
		{
			TestDatabase.Created();
			// Index of the mask column in the network grid.
			const int COL_NET_MASK = 1;
			DataGridCell current = new DataGridCell();
			using (FrmSetSubManager form = new FrmSetSubManager())
			{
				// Shown, as the menu shows it: the list selects the sub-manager just added.
				form.Show();
				Field<TextBox>(form, "txtComputer").Text = "SUB01";
				Field<TextBox>(form, "txtIPAddr").Text = "192.168.1.20";
				ListView lsvSubManager = Field<ListView>(form, "lsvSubManager");
				string strNetwork = null;
				bool bEntered = false;
				List<string> texts = Dialogs.Answer(DialogResult.OK, () =>
				{
					// 追加 opens the network dialog for the new sub-manager.
					Priv.Call(form, "btnAdd_Click", form, EventArgs.Empty);
					strNetwork = lsvSubManager.Items[0].SubItems[2].Text;
					Priv.Call(form, "btnOK_Click", form, EventArgs.Empty);
				}, f =>
				{
					// bEntered makes sure only the first network dialog is filled in.
					if (f is FrmSetNetWorkMgr && !bEntered)
					{
						bEntered = true;
						// Its first row: the address typed in its cell, then a click on the mask cell and the mask.
						DataGrid grid = Field<DataGrid>(f, "grdNetWork");
						Priv.Call(f, "btnAdd_Click", f, EventArgs.Empty);
						grid[0, 0] = "192.168.1.77";
						grid.CurrentCell = new DataGridCell(0, COL_NET_MASK);
						// Captured to check that setting CurrentCell really moved the grid to the
						// mask column.
						current = grid.CurrentCell;
						grid[0, COL_NET_MASK] = "24";
						Priv.Call(f, "btnOK_Click", f, EventArgs.Empty);
					}
				});
				Assert.Empty(texts);
				Assert.Equal(COL_NET_MASK, current.ColumnNumber);
				Assert.Equal("192.168.1.0/24", strNetwork);
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}

			// A sub-manager gets no group (DEP_UID '') and a COMPUTER_ID from the 52 prefix.
			string strID = CAccessDB.GetADataString("select COMPUTER_ID from BF_COMPUTER_M where COMPUTER_NAME='SUB01' and DEP_UID='' and IPADRESS='192.168.1.20'");
			Assert.StartsWith("52", strID);
			DataTable dt = CAccessDB.Fill("select MAIN_FLAG,NETWORK_ID,NET_IP,NET_MASK,NET_MGRIP from BF_SUBMANAGER_M where COMPUTER_ID=?", P(strID)).Tables[0];
			Assert.Equal(1, dt.Rows.Count);
			// MAIN_FLAG 0 (not the main manager), NETWORK_ID 1 for its first network, and
			// NET_MGRIP set to the network address.
			Assert.Equal(new object[] { "0", "1", "192.168.1.77", "24", "192.168.1.0" },
				Array.ConvertAll(dt.Rows[0].ItemArray, o => (object)o.ToString()));
		}

		[Fact]
		public void SubManagerStateLogShowsItsEntriesNewestFirst()
		{
			TestDatabase.Created();
			DateTime now = DateTime.Now;
			// Only entries with FUNCTION_SUBMANAGER are listed; the newer ポリシー配信 row must not
			// show.
			AddLog(now.AddHours(-1), "", 1, FrmSubStateLog.FUNCTION_SUBMANAGER, 2, "接続が切れました");
			AddLog(now, "", 1, "ポリシー配信", 3, "配信しました");

			using (FrmSubStateLog form = new FrmSubStateLog())
			{
				// Opened on one entry, clicked into, and 更新 after a second one.
				form.Show();
				DataGrid grid = Field<DataGrid>(form, "grdLog");
				grid.Focus();
				Assert.Equal(1, grid.VisibleRowCount);
				AddLog(now, "", 1, FrmSubStateLog.FUNCTION_SUBMANAGER, 3, "接続しました");
				Priv.Call(form, "btnUpdate_Click", form, EventArgs.Empty);
				grid.Focus();
				Assert.Equal(2, grid.VisibleRowCount);

				DataTable dt = Field<DataTable>(form, "dataTable");
				Assert.Equal(2, dt.Rows.Count);
				// The newest entry comes first, at second precision, with category 3 shown as 情報.
				Assert.Equal(new object[] { now.ToString("yyyy/MM/dd HH:mm:ss"), "PC01", "情報", "1001", "接続しました" }, dt.Rows[0].ItemArray);
				Assert.Equal("接続が切れました", dt.Rows[1]["Message"]);
			}
		}

		[Fact]
		public void ClientModuleListHasOneLinePerComputerWithItsModuleVersions()
		{
			// The UIDs are fixed rather than taken from CreateUID, so that the expected CSV can
			// name them.
			const string COMPANY = "0200000001", DEPARTMENT = "0200000002", CLASS = "5100000901";
			TestDatabase.Created();
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,'0','200000001',?,99,'0100000001','100000001',?,1), (?,?,'200000002',?,5,'0100000001','100000001',?,1)",
				P(COMPANY), P("本社"), P("本社"), P(DEPARTMENT), P(COMPANY), P("営業部"), P("本社"));
			// The values follow the table's column order (DEP_UID, LEVEL_NO, L_DEP_UID): the
			// company has itself and "0"; the department has itself, the company and "0".
			CAccessDB.NonQuery("insert into US_DEP_PARENT_SEARCH values (?,0,?),(?,1,'0'),(?,0,?),(?,1,?),(?,2,'0')",
				P(COMPANY), P(COMPANY), P(COMPANY), P(DEPARTMENT), P(DEPARTMENT), P(DEPARTMENT), P(COMPANY), P(DEPARTMENT));
			CAccessDB.NonQuery("insert into BF_CLASS_M (CLASS_ID,DEP_UID,CLASS_NAME) values (?,?,?)", P(CLASS), P(DEPARTMENT), P("一課"));
			// PC01 is in a class under the department, PC02 is in the department without a class,
			// and PC03 sits directly under the company.
			CAccessDB.NonQuery("insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,CLASS_ID,COMPUTER_STATUS_ID,CHANGE_FLAG) values " +
				"('5200000901','PC01',?,?,0,0), ('5200000902','PC02',?,'',0,0), ('5200000903','PC03',?,'',0,0)", P(DEPARTMENT), P(CLASS), P(DEPARTMENT), P(COMPANY));
			CAccessDB.NonQuery("insert into BF_CLIENT_MODULE values ('5200000901',?),('5200000902',?),('5200000903',?)",
				P(new DateTime(2024, 4, 1, 10, 15, 0)), P(new DateTime(2024, 4, 2, 9, 0, 5)), P(new DateTime(2024, 4, 3, 18, 30, 0)));
			// The bf.exe row is product 1, so it must stay out of the SampleAgent list.
			CAccessDB.NonQuery("insert into BF_MODULE_VERSION values ('5200000901',2,'agent.exe','1.0.0.1'),('5200000901',2,'hook.dll','1.0.0.3')," +
				"('5200000902',2,'hook.dll','1.0.0.2'),('5200000903',2,'agent.exe','1.0.0.0'),('5200000903',1,'bf.exe','4.0.0')");

			string strCsv = TempFile(".csv");
			try
			{
				List<string> texts = null;
				FrmMain form = null;
				Dialogs.Answer(DialogResult.OK, () =>
				{
					// Created and shown inside Dialogs.Answer, so that any message box raised at
					// start is answered.
					form = new FrmMain();
					form.Show();
					// Lets pending messages from the start be processed before the menu is read.
					Application.DoEvents();
				});
				try
				{
					// クライアントモジュール一覧出力 > SampleAgent..., as the start made the menu from BF_PRODUCT_M.
					MenuItem item = null;
					foreach (MenuItem mnu in Field<MenuItem>(form, "mnuClientModule").MenuItems)
						if (mnu.Text == "SampleAgent...")
							item = mnu;
					Assert.NotNull(item);
					// The menu item is passed as the sender, as a click would pass it.
					texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "mnuClientModule_Click", item, EventArgs.Empty), f =>
					{
						if (f.GetType().Name == "DialogForm")
							SaveAs(f, strCsv);
					});
				}
				finally
				{
					// Disposed in finally so that the main form does not stay open after a failed
					// assertion.
					form.Dispose();
				}
				Assert.Empty(texts);

				// The header names every SampleAgent module found on any computer. A computer
				// without one of them gets "", and each group path starts with "\".
				Assert.Equal(new[] {
					"\"グループ名\",\"コンピュータ名\",\"更新日時\",\"agent.exe\",\"hook.dll\"",
					"\"\\本社\",\"PC03\",\"2024/04/03 18:30:00\",\"1.0.0.0\",\"\"",
					"\"\\本社\\営業部\",\"PC02\",\"2024/04/02 09:00:05\",\"\",\"1.0.0.2\"",
					"\"\\本社\\営業部\\一課\",\"PC01\",\"2024/04/01 10:15:00\",\"1.0.0.1\",\"1.0.0.3\"" }, File.ReadAllLines(strCsv, Encoding.UTF8));
			}
			finally
			{
				File.Delete(strCsv);
				// The start registered this machine as the main manager; the next tests get the objects as created.
				TestDatabase.Created();
			}
		}

		[Fact]
		public void AlertSettingsAreWrittenAndRallazaMailsWithThem()
		{
			// An installation of its own, with the settings file the console ships.
			string strDir = Path.Combine(Path.GetTempPath(), "bf-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(strDir, "Setting"));
			string strIni = Path.Combine(Path.Combine(strDir, "Setting"), "BFMailAddress.ini");
			// Copies the settings file shipped beside the program, so that the subject and the
			// other values the form leaves alone come from it.
			File.Copy(Path.Combine(Path.Combine(Application.StartupPath, "Setting"), "BFMailAddress.ini"), strIni);
			RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY_INSTALL);
			object install = key.GetValue("InstallPath");
			key.SetValue("InstallPath", strDir);
			key.Close();
			try
			{
				FrmSetAlertNotice form = null;
				// Creating the form must raise no message box.
				Assert.Empty(Dialogs.Answer(DialogResult.OK, () => form = new FrmSetAlertNotice()));
				using (form)
				{
					// Sending switched on without a server: refused, nothing written.
					string strShipped = File.ReadAllText(strIni);
					Field<RadioButton>(form, "rdoSend").Checked = true;
					Assert.Equal(new[] { "送信メールサーバーを入力してください。" },
						Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnOK_Click", form, EventArgs.Empty)));
					// A refused OK must leave the file exactly as it was.
					Assert.Equal(strShipped, File.ReadAllText(strIni));

					Field<TextBox>(form, "txtSMTP").Text = "127.0.0.1";
					Field<TextBox>(form, "txtPort").Text = Environment.GetEnvironmentVariable("BF_SMTP_PORT");
					Field<TextBox>(form, "txtMailAddrFrom").Text = "bf-manager@example.com";
					List<string> texts = Dialogs.Answer(DialogResult.OK, () =>
					{
						// Each recipient is typed and added with 追加 before OK.
						foreach (string strTo in new[] { "admin1@example.com", "admin2@example.com" })
						{
							Field<TextBox>(form, "txtMailAddrTo").Text = strTo;
							Priv.Call(form, "btnAdd_Click", form, EventArgs.Empty);
						}
						Priv.Call(form, "btnOK_Click", form, EventArgs.Empty);
					});
					Assert.Empty(texts);
				}

				// RALLAZA reads them back (the subject comes from the shipped file) and mails with them.
				Type type = Priv.Type("RALLAZA", "RALLAZA.CSendMail");
				// GetMailInfo fills the static profileinfo from the file and must return true.
				Assert.True((bool)Priv.Invoke(type, null, "GetMailInfo", strIni));
				object info = type.GetField("profileinfo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				Func<string, object> get = name => info.GetType().GetField(name).GetValue(info);
				// The recipients come back joined by ';'. nMailFlag is 1 because rdoSend was
				// chosen.
				Assert.Equal(new object[] { 1, "127.0.0.1", Environment.GetEnvironmentVariable("BF_SMTP_PORT"), "bf-manager@example.com",
					"BarrierFrame 認証通知", "admin1@example.com;admin2@example.com" },
					new[] { get("nMailFlag"), get("strSMTP"), get("strPort"), get("strMailFrom"), get("strSubject"), get("strMailTo") });

				string strLog = Path.Combine(Environment.GetEnvironmentVariable("BF_WORK"), "smtp.log");
				// Only the mail text written after this point is checked.
				int nBefore = File.Exists(strLog) ? File.ReadAllText(strLog).Length : 0;
				string[] args = { "T0001", "2024/04/01 10:15:00", "本社3F", "山田太郎", "佐藤花子", "要", "承認" };
				// Main must return 0 once the mail has been sent.
				Assert.Equal(0, (int)Priv.Invoke(type, null, "Main", new object[] { args }));
				string strMail = File.ReadAllText(strLog).Substring(nBefore);
				Assert.Contains("From: <bf-manager@example.com>", strMail);
				Assert.Contains("<admin2@example.com>", strMail);
			}
			finally
			{
				key = Registry.LocalMachine.CreateSubKey(KEY_INSTALL);
				key.SetValue("InstallPath", install);
				key.Close();
				Directory.Delete(strDir, true);
			}
		}

		[Fact]
		public void VersionInformationShowsBarrierFrameAndItsProducts()
		{
			// Loads the profile first, because the form reads its version values from it.
			Assert.True(CProfile.theProfile.LoadAll());
			using (FrmVersion form = new FrmVersion())
			{
				Assert.Equal("バージョン 4.0.0", Field<Label>(form, "lblVersion").Text);
				ListViewItem item = Field<ListView>(form, "lsvProducts").Items[0];
				// The first product row holds SampleAgent and its version.
				Assert.Equal(new[] { "SampleAgent", "1.0.0" }, new[] { item.Text, item.SubItems[1].Text });
			}
		}
	}
}
