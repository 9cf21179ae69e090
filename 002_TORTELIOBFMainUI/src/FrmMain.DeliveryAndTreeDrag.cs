/*
 * Refreshes list rows, queues delivery sessions and handles drag-and-drop in the group tree for
 * FrmMain. DoUpdate and mnuSendPolicyAll_Click follow the same sequence: take the next session id
 * from BF_SEND_SESSION, build a temporary folder holding Settings\bfset.xml, compress it to a .cab
 * under PATH_DEFINETEMP, insert session and status rows in one transaction, then post
 * WM_BFCMD_HAISIN to the main service window. For drag-and-drop, ItemDrag picks the effect from
 * the mouse button and node type, and DragOver uses IsMoveAllowed to highlight the target and set
 * the effect. DragDrop gathers the sources into m_tiSrces and either calls MoveObjs or keeps the
 * target in m_tiDest for the cmCopy menu. tvwGroup.nodeLastDragOver is the shared record of which
 * node is currently highlighted.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;
using System.IO;
using System.Text;
using System.Data.SqlClient;

namespace TORTELIO.BFMainUI
{
	public partial class FrmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Copies every TOTAL_INFO field into its fixed sub-item column and always returns 0. The
		/// item must already have enough sub-items for all columns, including three per product.
		/// </summary>
		private int UpdateItem(ListViewItem item,FrmMain.TOTAL_INFO ti)
		{
			item.SubItems[(int)FrmMain.LIST_COL.COL_NAME].Text = ti.strName;
			item.SubItems[(int)FrmMain.LIST_COL.COL_TYPE].Text = ti.GetTypeName();	
			item.SubItems[(int)FrmMain.LIST_COL.COL_LOGIN_USER].Text = ti.strLoginUser;
			item.SubItems[(int)FrmMain.LIST_COL.COL_UPDATE_DATE].Text = ti.strUpdate;
			item.SubItems[(int)FrmMain.LIST_COL.COL_GROUP].Text = ti.strFullPath;
			item.SubItems[(int)FrmMain.LIST_COL.COL_LOGIN_ACCOUNT].Text = ti.strLoginAccount;
			item.SubItems[(int)FrmMain.LIST_COL.COL_IP].Text = ti.strIPAddr;
			item.SubItems[(int)FrmMain.LIST_COL.COL_MAC].Text = ti.strMacAddr;						
			item.SubItems[(int)FrmMain.LIST_COL.COL_POWER_STATE].Text = ti.strPower;
			item.SubItems[(int)FrmMain.LIST_COL.COL_POLICYSET].Text = ti.GetPolicySetName();					
			// The priority is shown only when a policy set name exists; otherwise the cell is
			// blanked so an old value does not remain.
			if(ti.GetPolicySetName().Length > 0)			
				item.SubItems[(int)FrmMain.LIST_COL.COL_PRIORITY].Text = ti.strPriorityName;
			else
				item.SubItems[(int)FrmMain.LIST_COL.COL_PRIORITY].Text = "";
			item.SubItems[(int)FrmMain.LIST_COL.COL_POLICY_CHANGE].Text = ti.GetPolicyChangeName();			
			if(ti.productInfo != null)
			{
				// Product columns come in groups of three, starting right after COL_POLICY_CHANGE.
				// For example, the product at i = 2 writes its name to nBase + 6 + COL_PRODUCT.
				int	nBase = (int)FrmMain.LIST_COL.COL_POLICY_CHANGE + 1;
				int	i = 0;
				foreach(PRODUCT_INFO tips in ti.productInfo)
				{					
					item.SubItems[nBase + 3 * i  + (int)LIST_COL_PRODUCT.COL_PRODUCT].Text=tips.strProductName;					
					item.SubItems[nBase + 3 * i  + (int)LIST_COL_PRODUCT.COL_ENGINE].Text=tips.strEngineStatus;
					item.SubItems[nBase + 3 * i  + (int)LIST_COL_PRODUCT.COL_POLICY].Text=tips.strPolicyInUse;
					i++;
				}
			}
			// The OS column moves three slots for each product returned by GetAllProducts, so it
			// lands after every product triplet. This depends on ti.productInfo having no more
			// entries than that list.
			item.SubItems[(int)FrmMain.LIST_COL.COL_OS+3*CProfile.theProfile.GetAllProducts().Count].Text = ti.strOS;

			// The drag code reads the Tag back as TOTAL_INFO, so every row updated here can be
			// used as a drag source.
			item.Tag = ti;
			return 0;
		}

		
		
		private void mnuUpdate_Click(object sender, System.EventArgs e)
		{
			string [] lsMachineIDs = null;

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;	

			//端末情報更新
			lsMachineIDs = GetSelMachineID();
			// DoUpdate runs only when at least one machine is selected and nRunMode is 0. The list
			// is refilled in every case.
			if (	(lsMachineIDs != null)
				&&	(lsMachineIDs.Length > 0)
				&&	(CProfile.theProfile.GetBFProduct_Info().nRunMode == 0) )
				DoUpdate(lsMachineIDs);

			//リスト更新
			FillListView();

			System.Windows.Forms.Cursor.Current = Cursors.Default;	
		}

		//
		//	端末情報更新
		//
		private bool DoUpdate(string [] strMachines)
		{
			// Queues an update session (SEND_TYPE 6) whose bfset.xml holds only an empty root
			// element, addressed to the given machines. Returns false on any failure, including
			// when the main service window cannot be found.
			string strError = "";
			string strSessionID = "";
			string strPath = "";
			string strOutFileName = "";
			StreamWriter outfile = null;

			System.IO.FileStream fs;

			try
			{
				// The next id is the current maximum plus 1, or 1 when the table is empty. For
				// example, a maximum of 41 gives the folder PATH_TEMP\42 and the file 42.cab.
				strSessionID = CAccessDB.GetADataString("SELECT ISNULL(MAX(SEND_SESSION_ID),0) + 1 AS SessionID FROM BF_SEND_SESSION");

				strPath = CAccessFile.PATH_TEMP + "\\" + strSessionID;
				try
				{
					// A leftover folder with the same id is removed first, so the cab contains
					// only what is written now.
					if(CProfile.IsFolderExist(strPath))
						CAccessFile.DeleteDirectory(strPath);
					if(null == CAccessFile.CreateDirectory(strPath))
					{
						ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"), strPath));	//FOLDER_CREATE_FAILED
						// Clearing strPath stops the finally block from deleting a folder that was
						// never created.
						strPath = "";
						return false;
					}
					//defaultまでのフォルダが存在するか確認
					if(null == CAccessFile.CreateDirectory(CAccessFile.PATH_DEFINETEMP))
					{
						ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"), CAccessFile.PATH_DEFINETEMP));	//FOLDER_CREATE_FAILED
						return false;
					}
					//settingsのフォルダが存在するか確認
					if(null == CAccessFile.CreateDirectory(strPath + "\\Settings"))
					{
						ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"), strPath + "\\Settings"));	//FOLDER_CREATE_FAILED
						return false;
					}

					//ファイル作成
					fs = File.Create(strPath + "\\Settings\\bfset.xml");
					if(null == fs)
					{
						ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFILEFAILED"), strPath + "\\Settings\\bfset.xml"));	//FILE_CREATE_FAILED
						return false;
					}
					outfile = new StreamWriter(fs, System.Text.Encoding.UTF8);
					outfile.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
					outfile.WriteLine("<xml>");
					outfile.WriteLine("</xml>");
					outfile.Close();

					strOutFileName = CAccessFile.PATH_DEFINETEMP + "\\" + strSessionID + ".cab";
					// The folder path is passed with a trailing backslash. The cab is written
					// outside the temporary folder, so it survives the cleanup in finally.
					if(!WinAPI.CompressDirectoryToCAB(strPath + "\\", strOutFileName))
					{
						ShowWarningMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFILEFAILED"), strOutFileName));//FILE_CREATE_FAILED
						return false;
					}
				}
				catch(Exception ex)
				{
					ShowErrorMsg(ex.Message);
					return false;
				}

				// All inserts share one transaction: a session row, one status row per selected
				// machine, and rows for the sub-manager computers.
				CAccessDB.BeginTransaction();
				strError = "INSERT INTO BF_SEND_SESSION (SEND_SESSION_ID, SEND_FILE_NAME, SEND_START_DATE, ALL_SEND_END_DATE, ALL_SEND_END_FLAG, SEND_CANCEL, SEND_TYPE) VALUES (" + strSessionID + ", '" + CAccessDB.SQL_STR(strSessionID + ".cab") + "', GETDATE(), NULL, 0, 0, 6)";
				CAccessDB.NonQuery(strError);
				foreach(string strMachID in strMachines)
				{
					// Prefixing "" turns a null machine id into an empty string before it is
					// escaped.
					strError = "INSERT INTO BF_SEND_STATUS (SEND_SESSION_ID, SENDTO_COMPUTER_ID, DOWNLOAD_END_DATE, SEND_AVTIVE_FLAG, SEND_NONRCV_FLAG, MAN_ATTRIBUTE_FLAG, DOWNLOAD_END_FLAG)VALUES (" + strSessionID + ", '" + CAccessDB.SQL_STR("" + strMachID) + "', NULL, 0, 0, 0, 0)";
					CAccessDB.NonQuery(strError);
				}

				// DBメンテコンピュータをForceSendの対象とする
				strError = "INSERT INTO BF_SEND_STATUS (SEND_SESSION_ID, SENDTO_COMPUTER_ID, DOWNLOAD_END_DATE,SEND_AVTIVE_FLAG, SEND_NONRCV_FLAG, MAN_ATTRIBUTE_FLAG, DOWNLOAD_END_FLAG) "
					+ "SELECT "+ strSessionID + " AS SEND_SESSION_ID, computer_id, NULL AS DOWNLOAD_END_DATE, 0 AS SEND_AVTIVE_FLAG, 0 AS SEND_NONRCV_FLAG, 1 AS MAN_ATTRIBUTE_FLAG, 0 AS DOWNLOAD_END_FLAG "
					+ "FROM (SELECT DISTINCT computer_id AS computer_id FROM bf_submanager_m WHERE main_flag <> 1) Sub";
				// Every distinct computer in bf_submanager_m with main_flag other than 1 is added
				// with MAN_ATTRIBUTE_FLAG 1.
				CAccessDB.NonQuery(strError);
				CAccessDB.Commit();
			
			}
			catch(Exception ex)
			{
				// Rolls back the inserts and removes the cab, so no session row points to a
				// missing file.
				CAccessDB.Rollback();
				CAccessFile.DeleteFile(strOutFileName);
				CAccessDB.ShowErrMsg(this,ex.Message);
				return false;
			}
			finally
			{
				// Runs after both success and failure; it closes the writer and removes the
				// temporary folder, ignoring delete errors.
				if(outfile != null)
					outfile.Close();
				if(strPath != "")
				{
					try
					{
						CAccessFile.DeleteDirectory(strPath);
					}
					catch{}
				}
			}

			//メインサービスに更新を通知する
			try
			{
				const string sClass				= WINDOWNAME_FOR_MAINSRV;
				const string wndName = null;
				const uint msgCode = WM_BFCMD_HAISIN;
				int wParam = 0;
				int lParam = 0;

				// The main service is located by window class name; a handle of 0 means no such
				// window exists.
				int hWndMainSrv = WinAPI.FindWindow(sClass,wndName);
				if (hWndMainSrv == 0)
				{
					ShowWarningMsg(Common.GetResourceString("MES_COMM_MAINSRVNOTFIND"));
					// The session rows are already committed at this point, so false here means
					// only that the service was not notified.
					return false;
				}
				// The message carries zero wParam and lParam, so the service has to find the new
				// session in the database itself.
				WinAPI.SendMessage(hWndMainSrv, msgCode , wParam , lParam );
			}
			catch
			{
				//しなくてもえﾗｰにしない
				return false;
			}

			return true;

		}

		//
		//	一斉ポリシー送信
		//
		private void mnuSendPolicyAll_Click(object sender,System.EventArgs e)
		{
			// Builds a policy session (SEND_TYPE 1) listing every policy file from BF_PLICY_M.
			// Each file is copied together with a .Hash file, and the whole folder is packed into
			// a cab for the sub-manager computers.
			DataSet rs = null;
			string serr = "";
			string strSessionID = "";
			string strFileName = "";
			string strPath = "";
			string strOutFileName = "";
			// Set to 1 when the InfoWTDB native library cannot be loaded; all later InfoWTDB calls
			// are then skipped.
			int iDtmFlag = 0;
			StreamWriter outfile = null;

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;	

			try
			{
				strSessionID = CAccessDB.GetADataString("SELECT ISNULL(MAX(SEND_SESSION_ID),0) + 1 AS SessionID FROM BF_SEND_SESSION");

				strPath = CAccessFile.PATH_TEMP + "\\" + strSessionID;
				try
				{
					if(CProfile.IsFolderExist(strPath))
						CAccessFile.DeleteDirectory(strPath);
				}
				catch{}
				if(null == CAccessFile.CreateDirectory(strPath))
				{
					ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"),strPath));	//FOLDER_CREATE_FAILED
					strPath = "";
					return;
				}
				//defaultまでのフォルダが存在するか確認
				if(null == CAccessFile.CreateDirectory(CAccessFile.PATH_DEFINETEMP))
				{
					ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"),CAccessFile.PATH_DEFINETEMP));	//FOLDER_CREATE_FAILED
					return;
				}
				//settingsのフォルダが存在するか確認
				if(null == CAccessFile.CreateDirectory(strPath + "\\Settings"))
				{
					ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFOLDERFAILED"),strPath + "\\Settings"));	//FOLDER_CREATE_FAILED
						return;
				}

				FileStream fs = File.Create(strPath + "\\Settings\\bfset.xml");
				if(null == fs)
				{
					ShowErrorMsg(string.Format(Common.GetResourceString("MES_COMM_CREATEFILEFAILED"),strPath + "\\Settings\\bfset.xml"));	//FILE_CREATE_FAILED
					return;
				}
				outfile = new StreamWriter(fs, System.Text.Encoding.UTF8);
				outfile.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				outfile.WriteLine("<xml>");
				// Opens the policies element; one policy line is appended per file in the loop
				// below, and the element is closed after the loop.
				outfile.WriteLine("  <policies type=\"permanent\">");

				serr = "SELECT DISTINCT FILE_NAME, PRODUCT_ID FROM BF_PLICY_M ORDER BY PRODUCT_ID";
				rs = CAccessDB.Fill(serr);

				// MDMのAPI呼び出しはCALLの時にするとパスが違うので、一度だけ作成
				int ret_dropflg = 0;
				// The database connection settings are read from the registry and passed to the
				// native InfoWTDB calls, with empty strings as defaults.
				string sDSNName = CAccessReg.GetRegistryValueEx(@"SOFTWARE\TORTELIO\BarrierFrame\", "DSNName", "");
				string sUserID = CAccessReg.GetRegistryValueEx(@"SOFTWARE\TORTELIO\BarrierFrame\", "DBUserID", "");
				string sPWD = CAccessReg.GetRegistryValueEx(@"SOFTWARE\TORTELIO\BarrierFrame\", "DBPWD","");
 				try
				{
					// Drops and recreates the WT table once before the loop. A return of -1 from
					// either call means the database connection failed.
					ret_dropflg = WinAPI.InfoWTDB_DropTable(sDSNName, sUserID, sPWD);
				}
				catch (DllNotFoundException)
				{
					iDtmFlag = 1;
				}

				if(iDtmFlag == 0)
				{
					ret_dropflg = WinAPI.InfoWTDB_CreateTable(sDSNName, sUserID, sPWD);
				}

				// API呼び出しでDBコネクトエラーのときはエラー
				if(ret_dropflg == -1)
				{
					System.Windows.Forms.MessageBox.Show("DBに接続出来ませんでした。","DB接続エラー",	MessageBoxButtons.OK,MessageBoxIcon.Exclamation);									
					return;
				}

				foreach(DataRow dr in rs.Tables[0].Rows)
				{
					// For an Int32 column, GetHashCode returns the value itself, so this reads the
					// product id.
					int nProductID = dr["PRODUCT_ID"].GetHashCode();
					strFileName = dr["FILE_NAME"].ToString();
					// FILE_NAME may list several files separated by semicolons; for example,
					// "a.xml;b.xml" produces two policy entries.
					string [] strPolicyFiles = strFileName.Split(';');
					CProfile.PRODUCT_INFO ppi = CProfile.theProfile.FindProductInfo(nProductID);

					// Rows whose product is not in the profile are skipped, so they produce no
					// files and no policy lines.
					if(ppi == null)
						continue;
					
					foreach(string strPolicyFile in strPolicyFiles)
					{
						string [] list = new string[1];
						string strSrcFile = ppi.strProductDefinePath + strPolicyFile;

						// Only product 2 definitions are loaded into the WT database. For other
						// rows ret_dropflg keeps its last value, so the checks below re-test the
						// previous call's result.
						if((nProductID == 2) && (iDtmFlag == 0))
						{
							// WT定義ファイルはハッシュ取得の前にDBに格納する
 							ret_dropflg = WinAPI.InfoWTDB_GetPolicyData(strSrcFile, sDSNName, sUserID, sPWD);
						}
						// API呼び出しでDBコネクトエラーのときはエラー
						if(ret_dropflg == -1)
						{
							System.Windows.Forms.MessageBox.Show("DBに接続出来ませんでした。","DB接続エラー",	MessageBoxButtons.OK,MessageBoxIcon.Exclamation);									
							return;
						}
						// ファイル読み込みエラー
						if(ret_dropflg == -2)
						{
							System.Windows.Forms.MessageBox.Show("定義ファイルが読み込めません。" + strPolicyFile,"ファイル読み込みエラー",	MessageBoxButtons.OK,MessageBoxIcon.Exclamation);									
							return;
						}
					
						list[0] = strSrcFile;
						try
						{
							string strHash;
							// A null or empty hash is treated as a missing file and thrown. The
							// catch below shows the message and abandons the whole session.
							if((strHash = CAccessFile.GetHash(list[0])) == null || strHash == "")
								throw new Exception(string.Format(Common.GetResourceString("MES_COMM_FILEFOLDERNOTFOUND"),list[0] ));
							CAccessFile.Copy(list, strPath);
							//Hashファイルを作成
							StreamWriter sw;
							// The hash is written next to the copied file in the temporary folder,
							// then copied back beside the source file, overwriting any existing
							// one.
							sw = File.CreateText(strPath + "\\" + strPolicyFile + ".Hash");
							sw.WriteLine(strHash);
							sw.Close();
							File.Copy(strPath + "\\" + strPolicyFile + ".Hash",strSrcFile + ".Hash",true);

						}
						catch(Exception ex)
						{
							ShowErrorMsg(ex.Message);
							return;
						}

						string strPolicyName = strPolicyFile;
						// The policy name is the file name without its last extension: "base.xml"
						// gives "base", "a.b.xml" gives "a.b", and a name with no dot is used
						// whole.
						if(-1 != strPolicyFile.LastIndexOf("."))
							strPolicyName = strPolicyFile.Substring(0,strPolicyFile.LastIndexOf("."));
						outfile.WriteLine(string.Format("    <policy name=\"{0}\" product=\"{1}\" file=\"{2}\"/>", strPolicyName,nProductID,strPolicyFile));
					}
				}
				outfile.WriteLine("  </policies>");
				outfile.WriteLine("</xml>");
				// The XML is closed and the writer set to null before compressing, so the file is
				// complete and finally does not close it twice.
				outfile.Close();
				outfile = null;

				strOutFileName = CAccessFile.PATH_DEFINETEMP + "\\" + strSessionID + ".cab";
				if(!WinAPI.CompressDirectoryToCAB(strPath + "\\", strOutFileName))
				{
					ShowWarningMsg(Common.GetResourceString("MES_BFUI_FRMSENDFILE_CABFAIL"));//ファイル共有に失敗しました。ディスク書き込み権限があるか確認してください。
					return;
				}
				
				CAccessDB.BeginTransaction();
				// Inserts the session row, the sub-manager status rows and the completion update
				// below in one transaction.
				serr = "INSERT INTO BF_SEND_SESSION (SEND_SESSION_ID, SEND_FILE_NAME, SEND_START_DATE, ALL_SEND_END_DATE, ALL_SEND_END_FLAG, SEND_CANCEL, SEND_TYPE) VALUES (" + strSessionID + ", '" + CAccessDB.SQL_STR(strSessionID + ".cab") + "', GETDATE(), NULL, 0, 0, 1)";
				CAccessDB.NonQuery(serr);

				//全端末にポリシーを送信する
				serr = "INSERT INTO BF_SEND_STATUS (SEND_SESSION_ID, SENDTO_COMPUTER_ID, DOWNLOAD_END_DATE,SEND_AVTIVE_FLAG, SEND_NONRCV_FLAG, MAN_ATTRIBUTE_FLAG, DOWNLOAD_END_FLAG) "
					+ "SELECT "+ strSessionID + " AS SEND_SESSION_ID, computer_id, NULL AS DOWNLOAD_END_DATE, 0 AS SEND_AVTIVE_FLAG, 0 AS SEND_NONRCV_FLAG, 1 AS MAN_ATTRIBUTE_FLAG, 0 AS DOWNLOAD_END_FLAG "
					+ "FROM (SELECT DISTINCT computer_id AS computer_id FROM bf_submanager_m WHERE main_flag <> 1) Sub"; 
				// Targets only distinct bf_submanager_m computers with main_flag other than 1,
				// marked with MAN_ATTRIBUTE_FLAG 1.
				CAccessDB.NonQuery(serr);
				// Marks as finished every open session that has no status row with
				// DOWNLOAD_END_FLAG other than 1. This includes the new session if the insert
				// above added no rows.
				serr = "UPDATE BF_SEND_SESSION SET ALL_SEND_END_FLAG = " + 1 + ", ALL_SEND_END_DATE = GETDATE() " 
					+ "WHERE (ALL_SEND_END_FLAG = " + 0 + ") "
					+ "AND (SEND_SESSION_ID NOT IN "
					+ "(SELECT DISTINCT SEND_SESSION_ID FROM BF_SEND_STATUS WHERE (DOWNLOAD_END_FLAG <> " + 1 + ")))";
				CAccessDB.NonQuery(serr);
				CAccessDB.Commit();
			}
			catch(Exception ex)
			{
				CAccessDB.Rollback();
				// The cab is deleted only if its name was already set, which happens only after
				// the XML is complete.
				if(strOutFileName != "")
					CAccessFile.DeleteFile(strOutFileName);
				CAccessDB.ShowErrMsg(this,ex.Message);

				return;
			}	
			finally
			{
				if(outfile != null)
					outfile.Close();
				if(strPath != "")
				{
					try
					{
						CAccessFile.DeleteDirectory(strPath);
					}
					catch{}
				}
				// Because the cursor is reset in finally, the early returns inside try also
				// restore it.
				System.Windows.Forms.Cursor.Current = Cursors.Default;	
			}

			//メインサービスに更新を通知する
			try
			{
				const string sClass				= WINDOWNAME_FOR_MAINSRV;
				const string wndName = null;
				const uint msgCode = WM_BFCMD_HAISIN;
				int wParam = 0;
				int lParam = 0;

				int hWndMainSrv = WinAPI.FindWindow(sClass,wndName);
				if (hWndMainSrv == 0)
				{
					ShowWarningMsg(Common.GetResourceString("MES_COMM_MAINSRVNOTFIND"));
					return;
				}
				// Unlike DoUpdate, a failure here is only reported; nothing is returned to a
				// caller.
				WinAPI.SendMessage(hWndMainSrv, msgCode , wParam , lParam );
			}
			catch
			{
				//しなくてもえﾗｰにしない
			}
		}

	
		/// <summary>
		/// Handles a drop on the group tree. Sources come either from a dragged tree node or from
		/// the list view's selection.
		/// </summary>
		private void tvwGroup_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Retrieve the client coordinates of the drop location.
			Point targetPoint = tvwGroup.PointToClient(new Point(e.X,e.Y));

			// Retrieve the node at the drop location.
			TreeNode targetNode = tvwGroup.GetNodeAt(targetPoint);
			// A drop on empty space does nothing.
			if(targetNode == null)
				return;
			TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA nodeData = (TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)targetNode.Tag;

			// Retrieve the node that was dragged.
			TreeNode draggedNode = (TreeNode) e.Data.GetData(typeof(System.Windows.Forms.TreeNode));
			// Removes the highlight left by DragOver before acting on the drop.
			if(tvwGroup.nodeLastDragOver != null)
			{
				tvwGroup.nodeLastDragOver.BackColor = Color.White;
				tvwGroup.nodeLastDragOver.ForeColor = Color.Black;
				tvwGroup.nodeLastDragOver = null;
			}

			// A dragged tree node gives exactly one source. A dragged list item is only a signal:
			// every selected row in lsvGroupInfo becomes a source.
			if(draggedNode != null)
			{
				m_tiSrces = new TOTAL_INFO[1];
				m_tiSrces[0] = GetTotalInfo((TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)draggedNode.Tag);
			}else{
				ListViewItem draggedItem = (ListViewItem)e.Data.GetData(typeof(System.Windows.Forms.ListViewItem));
				if(draggedItem == null)
					return;

				m_tiSrces = new TOTAL_INFO[lsvGroupInfo.SelectedItems.Count];
				for(int i = 0;i<lsvGroupInfo.SelectedItems.Count;++i)
				{
					m_tiSrces[i] = (TOTAL_INFO)lsvGroupInfo.SelectedItems[i].Tag; 
				}
			}
			// Move is carried out immediately. Copy keeps the target in m_tiDest and opens cmCopy
			// at the drop point, so m_tiSrces and m_tiDest must stay valid while the menu is open.
			if(e.Effect == DragDropEffects.Move)
			{
				MoveObjs(m_tiSrces,GetTotalInfo(nodeData),false);
			}else if(e.Effect == DragDropEffects.Copy)
			{
				m_tiDest = GetTotalInfo(nodeData);
				cmCopy.Show(this.tvwGroup,targetPoint);
			}
		}

		/// <summary>
		/// Runs repeatedly while dragging: it updates the highlight and decides whether the node
		/// under the pointer accepts the drop.
		/// </summary>
		private void tvwGroup_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Retrieve the client coordinates of the drop location.
			Point targetPoint = tvwGroup.PointToClient(new Point(e.X,e.Y));

			// Retrieve the node at the drop location.
			TreeNode targetNode = tvwGroup.GetNodeAt(targetPoint);

			// Once the pointer leaves the highlighted node, that node goes back to black on white.
			if(targetNode != tvwGroup.nodeLastDragOver && tvwGroup.nodeLastDragOver != null)
			{
				tvwGroup.nodeLastDragOver.BackColor = Color.White;
				tvwGroup.nodeLastDragOver.ForeColor = Color.Black;
				tvwGroup.nodeLastDragOver = null;
			}
			if(targetNode == null)
				return;
			// A collapsed node under the pointer is expanded so its children become possible drop
			// targets.
			if(!targetNode.IsExpanded)	//ドロップ先が閉じていたら開く
				targetNode.Expand();					

			TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA nodeData = (TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)targetNode.Tag;

			// Retrieve the node that was dragged.
			TreeNode draggedNode = (TreeNode) e.Data.GetData(typeof(System.Windows.Forms.TreeNode));
			ListViewItem draggedItem = (ListViewItem)e.Data.GetData(typeof(System.Windows.Forms.ListViewItem));
			// The check is always made as a move, even when the drag started as a copy;
			// IsMoveAllowed then applies its rules for both move and copy.
			if(draggedNode != null)
			{		
				if(IsMoveAllowed(GetTotalInfo((TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)draggedNode.Tag), nodeData,false))
				{
					targetNode.BackColor = SystemColors.Highlight;
					targetNode.ForeColor = SystemColors.HighlightText;
					tvwGroup.nodeLastDragOver = targetNode;
					e.Effect = e.AllowedEffect;
				}else
					e.Effect = DragDropEffects.None;
			}else if(draggedItem != null)
			{
				// A list-view drag is accepted as soon as one selected row may move to the target.
				for(int i = 0;i<lsvGroupInfo.SelectedItems.Count;++i)
				{
					if(IsMoveAllowed((TOTAL_INFO)lsvGroupInfo.SelectedItems[i].Tag, nodeData,false))
					{
						targetNode.BackColor = SystemColors.Highlight;
						targetNode.ForeColor = SystemColors.HighlightText;
						tvwGroup.nodeLastDragOver = targetNode;
						e.Effect = e.AllowedEffect;
						return;
					}
				}
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Builds a minimal TOTAL_INFO from tree node data. ROOT, COMPANY, NOTLOGIN and DEPARTMENT
		/// nodes store their UID as strDepUID, CLASS stores it as strClassUID, and any other type
		/// sets neither.
		/// </summary>
		private FrmMain.TOTAL_INFO GetTotalInfo(TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA nodeData)
		{
			TOTAL_INFO ti;
			ti = new TOTAL_INFO();
			ti.nType = GetMapTypeID(nodeData.objType);
			ti.strPUID = nodeData.strPUID;
			ti.strName = nodeData.strName;
			switch(nodeData.objType)
			{
				case CGroupTree.NODE_TYPE.ROOT:
				case CGroupTree.NODE_TYPE.COMPANY:
				case CGroupTree.NODE_TYPE.NOTLOGIN:
				case CGroupTree.NODE_TYPE.DEPARTMENT: ti.strDepUID = nodeData.strUID;break;
				case CGroupTree.NODE_TYPE.CLASS: ti.strClassUID = nodeData.strUID;break;
			}
			return ti;
		}

		/// <summary>
		/// Applies the rules in order, and the first rule that rejects returns false. Last comes a
		/// table keyed by target type and source nType.
		/// </summary>
		private bool IsMoveAllowed(TOTAL_INFO tiSrc, TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA dataTarget,bool bCopy)
		{
			if(!bCopy && tiSrc.nType == 5)	//移動対象がユーザー
			{
				string sList;
				sList = "";
				// Counts users in the target group that have COMPUTER_NAME '*' and the same login
				// account as the source. A count other than zero rejects the move, so one account
				// never ends up twice in a group.
				string strQuery = "select Count(*) as AccountCount from BF_USER_M u left join BF_CLASS_USER_M c on c.MBR_UID = u.MBR_UID where exists( select MBR_UID,LOGIN_ACCOUNT from BF_USER_M where MBR_UID = '"+CAccessDB.SQL_STR("" + tiSrc.strUserUID)+"' and COMPUTER_NAME = '*' and LOGIN_ACCOUNT = u.LOGIN_ACCOUNT) ";
				strQuery += "and COMPUTER_NAME = '*' ";
				switch(dataTarget.objType)
				{
					// For a CLASS target, strPUID is used as the department UID.
					case CGroupTree.NODE_TYPE.CLASS:	strQuery +="and u.DEP_UID = '" + CAccessDB.SQL_STR("" + dataTarget.strPUID) + "' ";strQuery +="and c.CLASS_ID = '" + CAccessDB.SQL_STR("" + dataTarget.strUID) + "' ";break;
					case CGroupTree.NODE_TYPE.COMPANY:
					case CGroupTree.NODE_TYPE.DEPARTMENT:
						strQuery +="and u.DEP_UID = '" + CAccessDB.SQL_STR("" + dataTarget.strUID) + "' ";
						strQuery +="and c.CLASS_ID is null ";break;
					// A user can only be moved into a CLASS, COMPANY or DEPARTMENT node.
					default:return false;
				}
				try
				{
					// If the query throws, the error is swallowed and the duplicate check counts
					// as passed.
					DataSet rs = CAccessDB.Fill(strQuery);
					DataRow dr = rs.Tables[0].Rows[0];
					sList = dr["AccountCount"].ToString();
					if(int.Parse(sList) != 0)
						return false;
				}
				catch{
				}
			}
			// A computer (nType 6) is rejected only when bCopy is true.
			if(tiSrc.nType == 6 && bCopy != false)	//パソコンはコピー不可
				return false;
			if(ObjEquals(tiSrc,dataTarget))
				return false;

			// Rejects a target that lies inside the source node's own subtree.
			TreeNode tnSrc = FindNode(tiSrc);
			if(tnSrc != null && ContainsNode(tnSrc,tvwGroup.FindNode(dataTarget.strUID,dataTarget.objType,null)))
				return false;
			// Rejects a target that is already the source's parent, since the move would change
			// nothing.
			if(ObjEquals((TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)GetParentNode(tiSrc).Tag,dataTarget))
				return false;
			switch(dataTarget.objType)
			{
				case CGroupTree.NODE_TYPE.ROOT:
				case CGroupTree.NODE_TYPE.NOTLOGIN:
					return false;
				// A CLASS target accepts only users (5) and computers (6).
				case CGroupTree.NODE_TYPE.CLASS:
					switch(tiSrc.nType)
					{
						case 5:
						case 6:
							return true;
						default:
							return false;
					}
				case CGroupTree.NODE_TYPE.COMPANY:
				case CGroupTree.NODE_TYPE.DEPARTMENT:
					// COMPANY and DEPARTMENT targets refuse types 0, 1 and 2 and accept every
					// other type.
					switch(tiSrc.nType)
					{
						case 0:
						case 1:
						case 2:
							return false;
						default:
							return true;
					}
			}
			return false;
	}

	/// <summary>
	/// Selects the dragged node, then starts the drag. ROOT, NOTLOGIN and COMPANY nodes start with
	/// effect None, so they can never be dropped. The left button moves, the right button copies,
	/// and other buttons start no drag.
	/// </summary>
	private void tvwGroup_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			TreeNode item = (TreeNode)e.Item;
			tvwGroup.SelectedNode = item;
			TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA nd = (TORTELIO.BFMainUI.Comm.CGroupTree.NODE_DATA)item.Tag;
			if(	nd.objType == CGroupTree.NODE_TYPE.ROOT || 
				nd.objType == CGroupTree.NODE_TYPE.NOTLOGIN ||
				nd.objType == CGroupTree.NODE_TYPE.COMPANY)
				DoDragDrop(e.Item,DragDropEffects.None);
			else if(e.Button == System.Windows.Forms.MouseButtons.Left)
				DoDragDrop(e.Item,DragDropEffects.Move);
			else if(e.Button == System.Windows.Forms.MouseButtons.Right)
				DoDragDrop(e.Item,DragDropEffects.Copy);
		}
	}
}
