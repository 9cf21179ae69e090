/*
 * Drives the console's deliveries by calling the forms' private handlers by name through Priv,
 * then checks what each one recorded: the session row and its SEND_TYPE, one status row per
 * target, the files in the session's cab as gcab lists them, and one new line in engine.log.
 * AddOrganisation rebuilds the database with a company, a department holding two computers and a
 * sub-manager, and most tests start from it, directly or through WithMainWindow. Counts of log
 * lines and message boxes are taken before an action, so only what that action added is compared.
 * Policy files written into the product's define folder, and the shared CProfile.theProfile when
 * it is reloaded elsewhere, are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using TORTELIO.BFMainUI;
using TORTELIO.BFMainUI.Comm;
using Xunit;
using static BarrierFrame.Tests.TestDatabase;

namespace BarrierFrame.Tests
{
	// The console's deliveries (配信) on the stand-in's database, through their own handlers: each records a session in
	// BF_SEND_SESSION/BF_SEND_STATUS/BF_SEND_CONTENT, packs what it sends into Define_Temp\<session>.cab (BFComm.dll)
	// and notifies the engine window (message 3025), whose stand-in writes a line into $BF_WORK/engine.log.
	// 時限ポリシー適用 writes the workflow product's database instead (stubs/wkflow).
	public class DeliveryTests
	{
		/// <summary>
		/// Company and department UIDs begin with 01 and 02, computer IDs with 52, as the console's
		/// own rows do.
		/// </summary>
		const string COMPANY = "0100000001";
		const string DEPARTMENT = "0200000001";
		/// <summary>
		/// The last two digits name the computer: AddOrganisation turns 5200000101 into PC01.
		/// </summary>
		const string PC01 = "5200000101";
		const string PC02 = "5200000102";
		/// <summary>
		/// Only a BF_SUBMANAGER_M row is made for this ID, with no BF_COMPUTER_M row, so it never
		/// appears in the department's list.
		/// </summary>
		const string SUBMANAGER = "5200000900";

		// 本社 > 営業部 with the computers PC01 and PC02, and one sub-manager (MAIN_FLAG 0).
		static void AddOrganisation()
		{
			// The refusal test expects BF_SEND_SESSION to be empty right after this, and
			// LastSession expects the newest session to be the one a test has just made.
			TestDatabase.Created();
			// P_DEP_UID '0' puts the company at the top of the tree, and its CO_UID is its own
			// UID.
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,'0','100000001',?,99,?,'100000001',?,1)", P(COMPANY), P("本社"), P(COMPANY), P("本社"));
			// The department hangs under the company (P_DEP_UID = COMPANY) and repeats the
			// company's code and name.
			CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) " +
				"values (?,?,'200000001',?,5,?,'100000001',?,1)", P(DEPARTMENT), P(COMPANY), P("営業部"), P(COMPANY), P("本社"));
			// Example: for 5200000102, Substring(8) is "02", so COMPUTER_NAME is PC02; CLASS_ID ''
			// places both computers directly in the department.
			foreach (string strID in new[] { PC01, PC02 })
				CAccessDB.NonQuery("insert into BF_COMPUTER_M (COMPUTER_ID,COMPUTER_NAME,DEP_UID,CLASS_ID) values (?,?,?,'')",
					P(strID), P("PC" + strID.Substring(8)), P(DEPARTMENT));
			// Deliveries add this computer to every session with MAN_ATTRIBUTE_FLAG 1, alongside
			// the chosen computers.
			CAccessDB.NonQuery("insert into BF_SUBMANAGER_M (COMPUTER_ID,MAIN_FLAG) values (?,0)", P(SUBMANAGER));
		}

		// The main window on that organisation (FrmMainTests.WithMainWindow) with 営業部 selected in the tree; its
		// message boxes are answered and kept.
		static void WithMainWindow(Action<FrmMain, MessageBoxes> test)
		{
			// AddOrganisation is passed as the setup, so the database is rebuilt before the window
			// loads its tree.
			FrmMainTests.WithMainWindow(AddOrganisation, (form, tree) =>
			{
				// Every box is answered OK and its text is appended to boxes.Texts, which the
				// tests compare by count before and after an action.
				using (MessageBoxes boxes = new MessageBoxes(text => DialogResult.OK))
				{
					// With the department node selected, the menu deliveries target the
					// department's two computers.
					tree.SelectedNode = tree.FindNode(DEPARTMENT, CGroupTree.NODE_TYPE.DEPARTMENT, null);
					test(form, boxes);
				}
			});
		}

		static string EngineLog
		{
			// BF_WORK must be set, because Path.Combine throws on a null folder.
			get { return Path.Combine(Environment.GetEnvironmentVariable("BF_WORK"), "engine.log"); }
		}

		static int EngineLines()
		{
			// Zero while the log does not exist, so the first delivery of a run expects its line
			// at index 0.
			return File.Exists(EngineLog) ? File.ReadAllLines(EngineLog).Length : 0;
		}

		// The engine window got one message since nLines, and it was 3025 (配信).
		static void AssertEngineNotified(int nLines)
		{
			// Exactly one new line is required: two notifications, or none, fail the count.
			string[] lines = File.ReadAllLines(EngineLog);
			Assert.Equal(nLines + 1, lines.Length);
			// The tabs on both sides keep msg=3025 from matching a longer number such as 30250.
			Assert.Contains("\tmsg=3025\t", lines[nLines]);
		}

		// The files in a cabinet file as gcab lists them.
		static List<string> CabFiles(string strCab)
		{
			// The console builds cab paths with "\", and gcab needs them with "/".
			ProcessStartInfo psi = new ProcessStartInfo("gcab", "-t \"" + strCab.Replace('\\', '/') + "\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process process = Process.Start(psi))
			{
				// RemoveEmptyEntries drops the empty entry that the trailing newline would leave.
				List<string> files = new List<string>(process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				// Ordinal order makes the expected lists fixed; for example Settings\bfset.xml,
				// readme.txt and setup.bat sort that way because 'S' (0x53) comes before 'r' and
				// 's'.
				files.Sort(StringComparer.Ordinal);
				return files;
			}
		}

		static string LastSession()
		{
			// This is the highest ID, taken to be the session just written; callers int.Parse it
			// for the queries that follow.
			return CAccessDB.GetADataString("select max(SEND_SESSION_ID) from BF_SEND_SESSION");
		}

		// The session's status rows as "computer:MAN_ATTRIBUTE_FLAG", sorted.
		static List<string> Targets(string strSession)
		{
			List<string> rows = new List<string>();
			// Each row becomes, for example, "5200000101:0"; after sorting, the two computers come
			// before the sub-manager 5200000900.
			foreach (DataRow row in CAccessDB.Fill("select SENDTO_COMPUTER_ID,MAN_ATTRIBUTE_FLAG from BF_SEND_STATUS where SEND_SESSION_ID=?",
				P(int.Parse(strSession))).Tables[0].Rows)
				rows.Add(row[0] + ":" + row[1]);
			rows.Sort(StringComparer.Ordinal);
			return rows;
		}

		static CProfile.PRODUCT_INFO SampleAgent()
		{
			// This reloads the shared profile from the installed settings, so a profile left by an
			// earlier test does not matter; product 2 is the shipped SampleAgent.
			Assert.True(CProfile.theProfile.LoadAll());
			return CProfile.theProfile.FindProductInfo(2);
		}

		static string DefineFile(CProfile.PRODUCT_INFO product, string strName)
		{
			// The profile keeps the define path with "\" separators, which the file system here
			// needs as "/".
			return Path.Combine(product.strProductDefinePath.Replace('\\', '/'), strName);
		}

		[Fact]
		public void UpdateSendsTheStatusCommandToTheSelectedComputersAndTheSubManagers()
		{
			WithMainWindow((form, boxes) =>
			{
				int nLines = EngineLines(), nBoxes = boxes.Texts.Count;
				// A status update shows no message box; the box count must stay the same.
				Priv.Call(form, "mnuUpdate_Click", form, EventArgs.Empty);
				Assert.Equal(nBoxes, boxes.Texts.Count);

				string strSession = LastSession();
				// SEND_TYPE 6 is the status command; it goes to both computers (flag 0) and the
				// sub-manager (flag 1), and its cab carries only the settings file.
				Assert.Equal("6", CAccessDB.GetADataString("select SEND_TYPE from BF_SEND_SESSION where SEND_SESSION_ID=?", P(int.Parse(strSession))));
				Assert.Equal(new[] { PC01 + ":0", PC02 + ":0", SUBMANAGER + ":1" }, Targets(strSession));
				Assert.Equal(new[] { @"Settings\bfset.xml" }, CabFiles(CAccessFile.PATH_DEFINETEMP + "\\" + strSession + ".cab"));
				// The working folder Temp\<session> used to build the cab is gone after the cab is
				// made.
				Assert.False(Directory.Exists((CAccessFile.PATH_TEMP + "\\" + strSession).Replace('\\', '/')));
				AssertEngineNotified(nLines);
				// The list is filled again: 営業部 holds the two computers.
				Assert.Equal(2, ((ListView)Priv.Get(form, "lsvGroupInfo")).Items.Count);
			});
		}

		[Fact]
		public void SendPolicyAllPacksThePolicyFilesWithTheirHashesForTheSubManagers()
		{
			CProfile.PRODUCT_INFO product = SampleAgent();
			// A random prefix keeps these files apart from any other policy in the shared define
			// folder.
			string strName = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string[] astrFiles = { strName + "a.pol", strName + "b.pol" };
			foreach (string strFile in astrFiles)
				File.WriteAllText(DefineFile(product, strFile), "policy " + strFile);
			try
			{
				WithMainWindow((form, boxes) =>
				{
					// Policy set 1 holds one BF_PLICY_M row for product 2, whose FILE_NAME lists
					// both files joined by ';'.
					CAccessDB.NonQuery("insert into BF_PLICYSET_M (POLICYSET_ID, POLICYSET_NAME) values (1, ?)", P("標準"));
					CAccessDB.NonQuery("insert into BF_PLICY_M (POLICYSET_ID, PRODUCT_ID, FILE_NAME) values (1, 2, ?)", P(string.Join(";", astrFiles)));
					int nLines = EngineLines(), nBoxes = boxes.Texts.Count;
					Priv.Call(form, "mnuSendPolicyAll_Click", form, EventArgs.Empty);
					Assert.Equal(nBoxes, boxes.Texts.Count);

					string strSession = LastSession();
					Assert.Equal("1", CAccessDB.GetADataString("select SEND_TYPE from BF_SEND_SESSION where SEND_SESSION_ID=?", P(int.Parse(strSession))));
					// SEND_TYPE 1 targets only the sub-manager, although the department with its
					// two computers is selected.
					Assert.Equal(new[] { SUBMANAGER + ":1" }, Targets(strSession));
					// Each policy file is packed next to its .Hash file, in the ordinal order
					// CabFiles returns.
					Assert.Equal(new[] { @"Settings\bfset.xml", astrFiles[0], astrFiles[0] + ".Hash", astrFiles[1], astrFiles[1] + ".Hash" },
						CabFiles(CAccessFile.PATH_DEFINETEMP + "\\" + strSession + ".cab"));
					AssertEngineNotified(nLines);
				});
				// Each policy file gets its hash file beside it too: its MD5 in hexadecimal.
				foreach (string strFile in astrFiles)
					using (MD5 md5 = MD5.Create())
						Assert.Equal(BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(DefineFile(product, strFile)))).Replace("-", "").ToLower(),
							File.ReadAllText(DefineFile(product, strFile + ".Hash")).Trim());
			}
			finally
			{
				// The .Hash files written by the delivery are removed along with the policies.
				foreach (string strFile in astrFiles)
				{
					File.Delete(DefineFile(product, strFile));
					File.Delete(DefineFile(product, strFile + ".Hash"));
				}
			}
		}

		// Adds a file to FrmSendFile through ファイル追加 and its file dialog (Mono's, answered with the path).
		static void AddFile(FrmSendFile form, string strPath)
		{
			// The callback is invoked for every open form while the handler runs, and acts only on
			// Mono's file dialog once it is visible.
			List<string> texts = Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnAddFile_Click", form, EventArgs.Empty), f =>
			{
				if (f.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm" || !f.Visible)
					return;
				// The file name box is the dialog's only editable (DropDown) combo box; the path
				// typed there is opened by the Open button, which is found by its English text.
				foreach (Control control in f.Controls)
					if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
						control.Text = strPath;
				foreach (Control control in f.Controls)
					if (control is Button && control.Text == "Open")
						((Button)control).PerformClick();
			});
			Assert.Empty(texts);
		}

		// A click of the left button in a cell, as the grid gets it from the window system.
		static void Click(DataGrid grid, int nRow, int nColumn)
		{
			// The cell's bounds, in grid client coordinates, give the point clicked: its centre.
			System.Drawing.Rectangle rect = grid.GetCellBounds(nRow, nColumn);
			// The y coordinate goes in the high 16 bits and x in the low ones; for example, a
			// centre at (50, 20) gives (20 << 16) + 50 = 1310770.
			int lParam = ((rect.Y + rect.Height / 2) << 16) + rect.X + rect.Width / 2;
			// 0x201 and 0x202 are the Win32 left button down and up messages; wParam 1 marks the
			// left button as held during the press.
			WinAPI.SendMessage(grid.Handle.ToInt32(), 0x201, 1, lParam);
			WinAPI.SendMessage(grid.Handle.ToInt32(), 0x202, 0, lParam);
		}

		// Types a destination folder into the current row's folder cell, as the grid's edit mode takes it: a
		// character typed there starts editing (F2 sent to the grid), the rest goes into the cell's text box, and
		// leaving the cell keeps it.
		static void TypeFolder(FrmSendFile form, DataGrid grid, int nRow, string strFolder)
		{
			// Column 1 is the destination folder column.
			grid.CurrentCell = new DataGridCell(nRow, 1);
			// The first character goes through the form's KeyPress handler, which starts editing
			// the cell.
			Priv.Call(form, "grdSendFile_KeyPress", grid, new KeyPressEventArgs(strFolder[0]));
			// The column style's TextBox holds the cell's text while it is being edited, so the
			// whole folder is written there.
			TextBox textBox = ((DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles[1]).TextBox;
			textBox.Text = strFolder;
			// Moving to column 0 ends the edit and commits the typed folder to row 0 of the grid.
			grid.CurrentCell = new DataGridCell(nRow, 0);
		}

		[Fact]
		public void SendFileRecordsTheFilesWithTheirFoldersAndPacksThem()
		{
			// No main window here: the dialog is given the computer IDs directly, as the tree
			// would pass them.
			AddOrganisation();
			string strFolder = Path.Combine(Path.GetTempPath(), "bfsend-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			File.WriteAllText(Path.Combine(strFolder, "setup.bat"), "echo setup");
			File.WriteAllText(Path.Combine(strFolder, "readme.txt"), "readme");
			try
			{
				int nLines = EngineLines();
				using (FrmSendFile form = new FrmSendFile(new[] { PC01, PC02 }))
				{
					// The dialog is shown and its pending messages handled before the grid and its
					// cells are used.
					form.Show();
					Application.DoEvents();
					DataGrid grid = (DataGrid)Priv.Get(form, "grdSendFile");
					AddFile(form, Path.Combine(strFolder, "setup.bat"));
					// Row 0, setup.bat, goes to C:\Tools; row 1 then receives %TEMP% from the
					// button.
					TypeFolder(form, grid, 0, @"C:\Tools");
					AddFile(form, Path.Combine(strFolder, "readme.txt"));
					// The new row is the chosen one: the %TEMP% button fills its folder.
					Priv.Call(form, "btnEnv4_Click", form, EventArgs.Empty);
					// 実行: two clicks on the first row's check box, the first makes the cell current, the second turns
					// it on.
					Click(grid, 0, 2);
					Click(grid, 0, 2);

					// A valid send shows no message and hides the dialog.
					Assert.Empty(Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
					Assert.False(form.Visible);
				}

				string strSession = LastSession();
				DataRow session = CAccessDB.Fill("select SEND_TYPE,SEND_CAN_CANCEL,SEND_FILE_NAME from BF_SEND_SESSION where SEND_SESSION_ID=?",
					P(int.Parse(strSession))).Tables[0].Rows[0];
				// Type 2 is a file delivery, it can be cancelled (1), and the cab is named after
				// the session.
				Assert.Equal(new object[] { 2, 1, strSession + ".cab" }, session.ItemArray);
				Assert.Equal(new[] { PC01 + ":0", PC02 + ":0", SUBMANAGER + ":1" }, Targets(strSession));
				DataTable contents = CAccessDB.Fill("select FILE_ORDER,SEND_FILE_NAME,FILE_RECV_PATH,EXCEC_FLAG,FILE_SIZE from BF_SEND_CONTENT " +
					"where SEND_SESSION_ID=? order by FILE_ORDER", P(int.Parse(strSession))).Tables[0];
				Assert.Equal(2, contents.Rows.Count);
				// The source path is recorded in "\" form; EXCEC_FLAG 1 is the check box turned
				// on; the size 10 is the length of "echo setup", and readme.txt's 6 is the length
				// of "readme".
				Assert.Equal(new object[] { 1, Path.Combine(strFolder, "setup.bat").Replace('/', '\\'), @"C:\Tools", 1, 10L }, contents.Rows[0].ItemArray);
				Assert.Equal(new object[] { 2, Path.Combine(strFolder, "readme.txt").Replace('/', '\\'), "%TEMP%", 0, 6L }, contents.Rows[1].ItemArray);
				// The cab holds the files by name only, with no folders, next to the settings
				// file.
				Assert.Equal(new[] { @"Settings\bfset.xml", "readme.txt", "setup.bat" }, CabFiles(CAccessFile.PATH_DEFINETEMP + "\\" + strSession + ".cab"));
				AssertEngineNotified(nLines);
			}
			finally
			{
				Directory.Delete(strFolder, true);
			}
		}

		[Fact]
		public void SendFileRefusesAnEmptyFolderAndTwoFilesOfOneName()
		{
			AddOrganisation();
			string strFolder = Path.Combine(Path.GetTempPath(), "bfsend-" + Guid.NewGuid().ToString("N"));
			// Two files named readme.txt in different folders.
			Directory.CreateDirectory(Path.Combine(strFolder, "b"));
			File.WriteAllText(Path.Combine(strFolder, "readme.txt"), "a");
			File.WriteAllText(Path.Combine(strFolder, "b", "readme.txt"), "b");
			try
			{
				using (FrmSendFile form = new FrmSendFile(new[] { PC01 }))
				{
					form.Show();
					Application.DoEvents();
					DataGrid grid = (DataGrid)Priv.Get(form, "grdSendFile");
					AddFile(form, Path.Combine(strFolder, "readme.txt"));
					// The first refusal comes because row 0 has no folder yet.
					Assert.Equal(new[] { "配信先フォルダを入力してください。" },
						Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));

					TypeFolder(form, grid, 0, @"C:\Docs");
					AddFile(form, Path.Combine(strFolder, "b", "readme.txt"));
					TypeFolder(form, grid, 1, @"D:\Docs");
					// With both folders filled in, the second refusal is for the repeated file
					// name; the dialog stays open and nothing is recorded.
					Assert.Equal(new[] { "同じ名前のファイルが既に登録されています。" },
						Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
					Assert.True(form.Visible);
				}
				Assert.Equal("0", CAccessDB.GetADataString("select count(*) from BF_SEND_SESSION"));
				Assert.Equal("0", CAccessDB.GetADataString("select count(*) from BF_SEND_CONTENT"));
			}
			finally
			{
				Directory.Delete(strFolder, true);
			}
		}

		// Chooses the row of strFile in a policy dialog's grid as a click does; the send button follows.
		static void ChoosePolicy(Form form, string strFile)
		{
			// dt is the table behind the grid, with the policy file name in column 0.
			DataTable dt = (DataTable)Priv.Get(form, "dt");
			DataGrid grid = (DataGrid)Priv.Get(form, "grdPolicy");
			int nRow = 0;
			// If the file is not in the table, the loop runs past the last row and throws, which
			// ends the test.
			while (dt.Rows[nRow][0].ToString() != strFile)
				nRow++;
			grid.CurrentRowIndex = nRow;
			// The click handler reads CurrentRowIndex, and choosing a row is what enables the send
			// button.
			Priv.Call(form, "grdPolicy_Click", grid, EventArgs.Empty);
			Assert.True(((Button)Priv.Get(form, "btnSend")).Enabled);
		}

		[Fact]
		public void PresentPolicySendsTheChosenPolicyFileToTheComputers()
		{
			AddOrganisation();
			CProfile.PRODUCT_INFO product = SampleAgent();
			string strFile = "T" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pol";
			File.WriteAllText(DefineFile(product, strFile), "policy");
			try
			{
				int nLines = EngineLines();
				// Only PC02 is chosen; the sub-manager is still added with flag 1.
				using (FrmSendPolicyForPresent form = new FrmSendPolicyForPresent(new[] { PC02 }))
				{
					form.Show();
					Application.DoEvents();
					ChoosePolicy(form, strFile);
					Assert.Empty(Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
				}

				string strSession = LastSession();
				// SEND_TYPE 3 is the temporary policy, whose one content row names the chosen
				// file.
				Assert.Equal("3", CAccessDB.GetADataString("select SEND_TYPE from BF_SEND_SESSION where SEND_SESSION_ID=?", P(int.Parse(strSession))));
				Assert.Equal(new[] { PC02 + ":0", SUBMANAGER + ":1" }, Targets(strSession));
				Assert.Equal(strFile, CAccessDB.GetADataString("select SEND_FILE_NAME from BF_SEND_CONTENT where SEND_SESSION_ID=?", P(int.Parse(strSession))));
				Assert.Equal(new[] { @"Settings\bfset.xml", strFile }, CabFiles(CAccessFile.PATH_DEFINETEMP + "\\" + strSession + ".cab"));
				AssertEngineNotified(nLines);
			}
			finally
			{
				File.Delete(DefineFile(product, strFile));
			}
		}

		[Fact]
		public void PresentPolicyOpensWithAColumnShrunkToNothingAndKeepsItsDeliveryWhenTheEngineIsNotRunning()
		{
			// Column widths are saved under this key; value "1" is the product column, and writing
			// 0 simulates a column dragged shut. It is set back to 100 at the end.
			const string KEY_COLUMNS = "SOFTWARE\\TORTELIO\\BarrierFrame\\UI\\TempPolicy\\Column";
			AddOrganisation();
			CProfile.PRODUCT_INFO product = SampleAgent();
			string strFile = "T" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pol";
			File.WriteAllText(DefineFile(product, strFile), "policy");
			// The product's column (the only one besides ポリシー) was dragged to nothing when the dialog last closed.
			CAccessReg.SetRegistryValueEx(KEY_COLUMNS, "1", 0);
			// The old port is kept for the finally block; setting it back to null removes the
			// variable again.
			string strPort = Environment.GetEnvironmentVariable("BF_ENGINE_PORT");
			// A port nobody listens on: no engine window.
			Environment.SetEnvironmentVariable("BF_ENGINE_PORT", "1");
			try
			{
				using (FrmSendPolicyForPresent form = new FrmSendPolicyForPresent(new[] { PC02 }))
				{
					form.Show();
					Application.DoEvents();
					ChoosePolicy(form, strFile);
					// The engine window cannot be reached, and this message is the only result on
					// screen.
					Assert.Equal(new[] { "メインサービスが見つかりません。メインサービスが起動しているか確認してください。" },
						Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
				}

				// The delivery is recorded, so its package stays for the engine to send when it runs.
				string strSession = LastSession();
				Assert.Equal(strFile, CAccessDB.GetADataString("select SEND_FILE_NAME from BF_SEND_CONTENT where SEND_SESSION_ID=?", P(int.Parse(strSession))));
				Assert.Equal(new[] { @"Settings\bfset.xml", strFile }, CabFiles(CAccessFile.PATH_DEFINETEMP + "\\" + strSession + ".cab"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("BF_ENGINE_PORT", strPort);
				// Width 100 gives the column a visible width again for later tests.
				CAccessReg.SetRegistryValueEx(KEY_COLUMNS, "1", 100);
				File.Delete(DefineFile(product, strFile));
			}
		}

		static DataTable WorkflowQuery(string strSql)
		{
			// Each query opens its own connection to the WKFlow data source and closes it, apart
			// from CAccessDB's connection.
			using (OdbcConnection connection = new OdbcConnection("DSN=WKFlow;uid=bf;pwd=bf"))
			{
				connection.Open();
				DataTable dt = new DataTable();
				new OdbcDataAdapter(new OdbcCommand(strSql, connection)).Fill(dt);
				return dt;
			}
		}

		[Fact]
		public void TimeLimitPolicyWritesOneCaseForEachComputerIntoTheWorkflowDatabase()
		{
			AddOrganisation();
			// The four workflow tables are emptied so that the cases counted and numbered
			// afterwards are only this test's.
			foreach (string strTable in new[] { "RN_DAT_ANKEN_EXC_T", "RN_DAT_ANKEN_T", "RN_EXEC_CAREER_T", "RN_WK_SHOW_POPUP" })
				WorkflowQuery("delete from " + strTable);
			// Its policies are those of product 2 alone (the shipped SampleAgent): here a settings folder with
			// BFSettings.ini and another product 2 of files *.pod, installed beside the programs.
			string strSettings = Path.Combine(Path.GetTempPath(), "bfsettings-" + Guid.NewGuid().ToString("N"));
			string strProduct = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string strDefine = Path.Combine(Application.StartupPath, "Products", strProduct, "Define");
			Directory.CreateDirectory(Path.Combine(strSettings, strProduct));
			Directory.CreateDirectory(strDefine);
			File.Copy(Path.Combine(CAccessFile.PATH_SETTING.Replace('\\', '/'), "BFSettings.ini"), Path.Combine(strSettings, "BFSettings.ini"));
			// PRODUCT_INSTALLPATH is relative, .\Products\<name>, which matches strDefine under
			// Application.StartupPath, and POLICY_EDIT borrows SampleAgent's editor.
			File.WriteAllLines(Path.Combine(strSettings, strProduct, strProduct + ".ini"), new[] { "[PRODUCT_INFO]", "PRODUCT_NAME=" + strProduct,
				"PRODUCT_ID=2", "PRODUCT_EXTRANAME=pod", @"PRODUCT_INSTALLPATH=.\Products\" + strProduct, "[PRODUCT_SETTINGS]",
				"PRODUCT_DEFINEPATH=Define", "[PRODUCT_COMMANDS]", @"POLICY_EDIT=..\SampleAgent\PolicyEdit.sh" });
			File.WriteAllText(Path.Combine(strDefine, "usb.pod"), "policy");
			try
			{
				// This replaces the shared profile; the finally block reloads the installed one.
				CProfile.theProfile.LoadAll(strSettings);
				using (FrmSendPolicyForTimeLimit form = new FrmSendPolicyForTimeLimit(new[] { PC01, PC02 }))
				{
					form.Show();
					Application.DoEvents();
					ChoosePolicy(form, "usb.pod");
					DateTimePicker dtpBegin = (DateTimePicker)Priv.Get(form, "dtpBegin");
					DateTimePicker dtpEnd = (DateTimePicker)Priv.Get(form, "dtpEnd");
					DateTime begin = DateTime.Today.AddDays(2).AddHours(9).AddMinutes(30);
					dtpBegin.Value = begin;
					// Example: begin is two days from today at 09:30 and end at 08:30, one hour
					// earlier, so the send is refused.
					dtpEnd.Value = begin.AddHours(-1);
					Assert.Equal(new[] { "開始日時は終了日時より小さくしてください。" },
						Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
					// The refusal writes no case.
					Assert.Equal(0, WorkflowQuery("select * from RN_DAT_ANKEN_T").Rows.Count);

					// End at 09:30 the next day; stored times are cut to the hour, so the cases
					// hold 09:00 to 09:00 the next day, as start and start.AddDays(1) below show.
					dtpEnd.Value = begin.AddDays(1);
					Assert.Empty(Dialogs.Answer(DialogResult.OK, () => Priv.Call(form, "btnSend_Click", form, EventArgs.Empty)));
				}

				// One case per computer, numbered from BF00000001, the times cut to the hour, with the submitter of
				// WKInfoSettings.ini (written by the stand-in).
				DataTable cases = WorkflowQuery("select ANKEN_NO,COMPUTER_NAME,START_TIME,END_TIME,ITEM1,ITEM2,ST_KIND,SUBMIT_USER_ID " +
					"from RN_DAT_ANKEN_T order by ANKEN_NO");
				Assert.Equal(2, cases.Rows.Count);
				DateTime start = DateTime.Today.AddDays(2).AddHours(9);
				Assert.Equal(new object[] { "BF00000001", "PC01", start, start.AddDays(1), "時限付ポリシー適用", "usb.pod", 10, "bfadmin" },
					cases.Rows[0].ItemArray);
				Assert.Equal("BF00000002", cases.Rows[1]["ANKEN_NO"]);
				Assert.Equal("PC02", cases.Rows[1]["COMPUTER_NAME"]);
				// Each of the other three tables holds rows for both case numbers.
				foreach (string strTable in new[] { "RN_DAT_ANKEN_EXC_T", "RN_EXEC_CAREER_T", "RN_WK_SHOW_POPUP" })
					Assert.Equal(2, WorkflowQuery("select distinct ANKEN_NO from " + strTable).Rows.Count);
			}
			finally
			{
				CProfile.theProfile.LoadAll();
				Directory.Delete(strSettings, true);
				// The parent of Define is Products\<name>, so the whole product folder is removed.
				Directory.Delete(Path.GetDirectoryName(strDefine), true);
			}
		}

		[Fact]
		public void SendResultShowsTheSessionsAndStopsAndDeletesOne()
		{
			AddOrganisation();
			// Session 1 is a file delivery (type 2) that can be cancelled and is not finished;
			// session 2 is a finished temporary policy (type 3).
			CAccessDB.NonQuery("insert into BF_SEND_SESSION (SEND_SESSION_ID,SEND_FILE_NAME,SEND_START_DATE,ALL_SEND_END_FLAG,SEND_CANCEL,SEND_TYPE,SEND_CAN_CANCEL) " +
				"values (1,'1.cab',?,0,0,2,1), (2,'2.cab',?,1,0,3,0)", P(new DateTime(2024, 4, 1, 10, 15, 0)), P(new DateTime(2024, 4, 2, 9, 0, 0)));
			// DOWNLOAD_END_FLAG 0, 1 and 2 are shown below as 待機中, 完了 and 実行失敗; 5299999999 has no
			// computer row, so it is shown as 削除済; the sub-manager's row has flag 1.
			CAccessDB.NonQuery("insert into BF_SEND_STATUS (SEND_SESSION_ID,SENDTO_COMPUTER_ID,MAN_ATTRIBUTE_FLAG,DOWNLOAD_END_FLAG) " +
				"values (1,?,0,0), (1,?,0,1), (1,'5299999999',0,2), (1,?,1,0), (2,?,0,1)", P(PC01), P(PC02), P(SUBMANAGER), P(PC01));
			CAccessDB.NonQuery("insert into BF_SEND_CONTENT (SEND_SESSION_ID,SEND_FILE_NAME,EXCEC_FLAG,FILE_RECV_PATH,FILE_ORDER) " +
				@"values (1,'C:\work\setup.bat',1,'C:\Tools',1), (2,'標準.pol',null,null,null)");

			using (FrmSendResult form = new FrmSendResult())
			{
				form.Show();
				Application.DoEvents();
				ListView history = (ListView)Priv.Get(form, "lsvSendHistory");
				// Newest first, with the type's name.
				Assert.Equal(new[] { "2024/04/02 09:00:00 ポリシー一時適用", "2024/04/01 10:15:00 ファイル配信" },
					new[] { history.Items[0].Text, history.Items[1].Text });

				// Index 1 is session 1, because the list is newest first.
				history.Items[1].Selected = true;
				Application.DoEvents();
				// Each computer's state (the sub-manager's row is not shown; a computer no longer there is 削除済).
				DataTable status = (DataTable)Priv.Get(form, "dataTable");
				List<string> rows = new List<string>();
				foreach (DataRow row in status.Rows)
					rows.Add(row[0] + "/" + row[1] + "/" + row[2]);
				rows.Sort(StringComparer.Ordinal);
				// Ordinal sorting puts the kana-named row after the ASCII PC rows.
				Assert.Equal(new[] { "PC01/営業部/待機中", "PC02/営業部/完了", "削除済//実行失敗" }, rows);
				// The grid shows them: a click selects the current row.
				DataGrid grid = (DataGrid)Priv.Get(form, "grdSendStatus");
				grid.CurrentRowIndex = 1;
				Priv.Call(form, "grdSendStatus_Click", grid, EventArgs.Empty);
				Assert.True(grid.IsSelected(1));
				// The session information shows the content row's source file.
				Assert.Contains(@"C:\work\setup.bat", ((RichTextBox)Priv.Get(form, "rtfSessionInfo")).Text);

				// 配信中止, asked and answered yes: the session is stopped and can then be deleted.
				Assert.Equal(new[] { "選択した配信を中止しますか？" },
					Dialogs.Answer(DialogResult.Yes, () => Priv.Call(form, "btnStopSend_Click", form, EventArgs.Empty)));
				// Stopping sets both SEND_CANCEL and ALL_SEND_END_FLAG to 1, and a finished
				// session can then be deleted.
				Assert.Equal(new object[] { 1, 1 }, CAccessDB.Fill("select SEND_CANCEL,ALL_SEND_END_FLAG from BF_SEND_SESSION where SEND_SESSION_ID=1")
					.Tables[0].Rows[0].ItemArray);
				Assert.True(((Button)Priv.Get(form, "btnDelete")).Enabled);

				Assert.Equal(new[] { "選択した配信結果を削除しますか？" },
					Dialogs.Answer(DialogResult.Yes, () => Priv.Call(form, "btnDelete_Click", form, EventArgs.Empty)));
				// Only session 2 is left in the list; below, session 1's rows are gone from all
				// three tables and session 2's row remains.
				Assert.Single(history.Items);
			}
			foreach (string strTable in new[] { "BF_SEND_SESSION", "BF_SEND_STATUS", "BF_SEND_CONTENT" })
				Assert.Equal("0", CAccessDB.GetADataString("select count(*) from " + strTable + " where SEND_SESSION_ID=1"));
			Assert.Equal("1", CAccessDB.GetADataString("select count(*) from BF_SEND_SESSION where SEND_SESSION_ID=2"));
		}

		[Fact]
		public void PolicyEditorAndAddinToolAreTheProductsProgramsAndAMissingOneIsReported()
		{
			CProfile.PRODUCT_INFO product = SampleAgent();
			string strLog = Path.Combine(Environment.GetEnvironmentVariable("BF_WORK"), "product.log");
			string strDefine = product.strProductDefinePath.Replace('\\', '/');
			// The files already in the define folder are listed so that the finally block deletes
			// only the policy the editor writes.
			List<string> before = new List<string>(Directory.GetFiles(strDefine));
			int nLines = File.Exists(strLog) ? File.ReadAllLines(strLog).Length : 0;
			string strTool = Path.Combine(product.strProductInstallPath.Replace('\\', '/'), "AddinTool.sh");
			try
			{
				WithMainWindow((form, boxes) =>
				{
					MenuItem editors = (MenuItem)Priv.Get(form, "mnuEditPolicy");
					MenuItem addins = (MenuItem)Priv.Get(form, "mnuAddin");
					// The item's text is the product name followed by "...", and the handlers are
					// given the item as sender to pick the product.
					Assert.Equal("SampleAgent...", editors.MenuItems[0].Text);
					Priv.Call(form, "mnuEditPolicy_Click", editors.MenuItems[0], EventArgs.Empty);
					Priv.Call(form, "mnuAddin_Click", addins.MenuItems[0], EventArgs.Empty);
					// The policy editor was started with the product's define folder and wrote a policy there.
					DateTime end = DateTime.Now.AddSeconds(20);
					// Both programs run on their own, so the loop waits up to 20 s for two new log
					// lines.
					while ((!File.Exists(strLog) || File.ReadAllLines(strLog).Length < nLines + 2) && DateTime.Now < end)
						Thread.Sleep(100);
					// If the lines never came, GetRange throws and the test fails.
					List<string> lines = new List<string>(File.ReadAllLines(strLog)).GetRange(nLines, 2);
					// The programs may finish in either order; sorting puts the AddinTool line
					// before the PolicyEdit line.
					lines.Sort(StringComparer.Ordinal);
					Assert.Matches(@"AddinTool", lines[0]);
					Assert.Matches(@"PolicyEdit .*Define.* -> policy\d+\.pol", lines[1]);

					// With the script moved aside the tool cannot start; the finally block moves
					// it back even if the assertion fails.
					File.Move(strTool, strTool + ".bak");
					try
					{
						int nBoxes = boxes.Texts.Count;
						Priv.Call(form, "mnuAddin_Click", addins.MenuItems[0], EventArgs.Empty);
						// Only the first line of each new box is compared, since the rest carries
						// the error text.
						Assert.Equal(new[] { "アドインツールの起動に失敗しました。" },
							boxes.Texts.GetRange(nBoxes, boxes.Texts.Count - nBoxes).ConvertAll(text => text.Split('\n')[0]));
					}
					finally
					{
						File.Move(strTool + ".bak", strTool);
					}
				});
			}
			finally
			{
				// Only files that were not there before the test are deleted.
				foreach (string strFile in Directory.GetFiles(strDefine))
					if (!before.Contains(strFile))
						File.Delete(strFile);
			}
		}

		[Fact]
		public void HashIsTheFilesMd5AndTheCabOfAFolderHoldsItsFiles()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "bfcab-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			File.WriteAllText(Path.Combine(strFolder, "a.pol"), "policy a");
			File.WriteAllBytes(Path.Combine(strFolder, "b.bin"), new byte[] { 0, 1, 2, 255 });
			string strCab = strFolder + ".cab";
			try
			{
				// As the console asks: "\" paths; the hash is the MD5 in 32 hexadecimal characters, "" for no file.
				string strWinFolder = strFolder.Replace('/', '\\');
				// Each path is given in "\" form; a file that is not there gives "" rather than an
				// exception.
				Assert.Equal("f9b58f5e9b8099e2c5b2f5c4ab9f3bf9", CAccessFile.GetHash(strWinFolder + "\\a.pol"));
				Assert.Equal("", CAccessFile.GetHash(strWinFolder + "\\none.pol"));

				// The folder ends in "\" as the console passes it, and the result is true when the
				// cab was written.
				Assert.True(WinAPI.CompressDirectoryToCAB(strWinFolder + "\\", strCab.Replace('/', '\\')));
				// The cab holds the folder's files by name, with no folder part.
				Assert.Equal(new[] { "a.pol", "b.bin" }, CabFiles(strCab));
			}
			finally
			{
				Directory.Delete(strFolder, true);
				File.Delete(strCab);
			}
		}
	}
}
