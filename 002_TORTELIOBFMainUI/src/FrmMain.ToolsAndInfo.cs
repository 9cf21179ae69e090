/*
 * Gives the main form the pieces that its menus, toolbar and views use: a snapshot of the current
 * selection, toolbar icons, shared message boxes, drag highlight resets, status-bar counts, a CSV
 * export of client module versions, and loaders that read company, department, class and member
 * rows into TOTAL_INFO arrays. Each loader builds SQL with quoted values passed through
 * EscapeSqlString, fills a DataSet through CAccessDB.Fill, returns null when no rows come back,
 * and otherwise copies columns field by field. The CSV export and GetUserInfo both rely on their
 * query's ORDER BY to keep rows for one computer or member adjacent, then fold each run of rows
 * into a single result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;
using TORTELIO.BFMainUI.Comm;
using System.IO;
using System.Data;

namespace TORTELIO.BFMainUI {
    public partial class FrmMain : Form {
        /// <summary>
        /// Returns null unless the list view or tree view has focus and has a selection. For the
        /// list view it returns the Tag of every selected item; for the tree it builds one
        /// TOTAL_INFO from the selected node. Only one branch can fill the list, because
        /// ActiveControl is a single control.
        /// </summary>
        public ArrayList SelectedItems {
            get {
                ArrayList alSelected = null;
                if(ActiveControl == lsvGroupInfo) {
                    if(lsvGroupInfo.SelectedItems.Count > 0) {
                        alSelected = new ArrayList();
                        foreach(ListViewItem lvi in lsvGroupInfo.SelectedItems)
                            alSelected.Add(lvi.Tag);
                    }
                }
                if(ActiveControl == tvwGroup) {
                    if(tvwGroup.SelectedNode != null) {
                        alSelected = new ArrayList();
                        TOTAL_INFO ti = new TOTAL_INFO();

                        // The Tag is cast directly, so a node whose Tag is not a NODE_DATA makes
                        // the getter throw InvalidCastException.
                        CGroupTree.NODE_DATA nd = (CGroupTree.NODE_DATA)tvwGroup.SelectedNode.Tag;
                        ti.strPUID = nd.strPUID;
                        // strPUID is copied for every node type, but the node's own UID goes to
                        // strClassUID for a CLASS node and to strDepUID for any other type.
                        if(CGroupTree.NODE_TYPE.CLASS == nd.objType) {
                            ti.strClassUID = nd.strUID;
                        } else {
                            ti.strDepUID = nd.strUID;
                        }
                        // The tree's node type is turned into the numeric type code that list
                        // entries carry, so callers can treat both sources alike.
                        ti.nType = GetMapTypeID(nd.objType);
                        alSelected.Add(ti);
                    }
                }
                return alSelected;
            }
        }
        /// <summary>
        /// Icons are added in a fixed order, and each ImageIndex below is a position in that order:
        /// 0 system update, 1 security, 2 software, 3 send policy, 4 clear, 5 product, 6 console, 7
        /// find. Positions 0 to 2 are not given to any button here. Reordering the Add calls
        /// changes which icon each button shows.
        /// </summary>
        private void AddImageToToolBar() {
            try {
                IconHandler ih = new IconHandler(IconHandler.BF_ICON_FILE);
                tlbMain.ImageList = new ImageList();
                // Set before any image is added, so every icon is stored at 32x32.
                tlbMain.ImageList.ImageSize = new Size(32, 32);
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_SYSUPDATE));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_SECURITY));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_SOFTWARE));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_SENDPOLICY));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_CLEAR));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_PRODUCT));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_CONSOLE));
                tlbMain.ImageList.Images.Add(ih.IconsFromFile((IntPtr)BF_ICON.BF_FIND));

                tbbUpdate.ImageIndex = 3;
                tbbSendPolicyAll.ImageIndex = 4;
                tbbSendFile.ImageIndex = 5;
                tbbSendPolicyOnce.ImageIndex = 6;
                tbbSendPolicyTimeLimit.ImageIndex = 6;
                tbbSearch.ImageIndex = 7;
            } catch(Exception ex) {
                // Any failure, such as an unreadable icon file, is reported in a message box.
                // Icons added before the failure stay in the list.
                ShowErrorMsg(ex.Message);
            }
        }
        #region implements
        private void mnuGroupTree_Popup(object sender, EventArgs e) {
            SetMenuStatus();
        }
        private void SortListView() {
            // Assigning ListViewItemSorter makes the ListView sort at once, using the last sorted
            // column and direction.
            lsvGroupInfo.ListViewItemSorter = new CListViewItemComparer(nLastSortCol, bOrderASC);
        }
        /**********************************************************
        *	ShowWarningMsg하는 함수
        ************************************************************/
        private void ShowWarningMsg(string strMsg) {
            MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /**********************************************************
        *	ShowErrorMsg하는 함수
        ************************************************************/
        private void ShowErrorMsg(string strMsg) {
            MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /**********************************************************
        *	ShowQuestionMsg하는 함수
        ************************************************************/
        private bool ShowQuestionMsg(string strMsg) {
            DialogResult result;
            // Button2 makes No the default, so pressing Enter does not confirm. The method returns
            // true only when Yes is clicked.
            result = MessageBox.Show(this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            return (result == DialogResult.Yes ? true : false);
        }
        private void FrmMain_Closing(object sender, CancelEventArgs e) {
            // UI settings are saved on every close, including a close that another handler later
            // cancels.
            SaveUISettings();
        }
        /// <summary>
        /// Looks up the list item for ti, then selects and focuses it and refreshes the status bar.
        /// It returns null when no item matches, and the selection is left unchanged.
        /// </summary>
        private ListViewItem SelectObj(TOTAL_INFO ti) {
            ListViewItem item = null;
            item = FindListViewItem(ti);
            if(item != null) {
                item.Selected = true;
                item.Focused = true;
                lsvGroupInfo.Focus();
                SetStatusBarContent(lsvGroupInfo.SelectedItems.Count);
            }
            return item;
        }
        private void mnuShowHelp_Click(object sender, EventArgs e) {
            String temp = "BFHelp.chm";
            // The help file is looked for in the application's startup folder. Process.Start opens
            // it through the shell's file association. A missing file or a missing viewer ends up
            // in the catch block as an error message.
            String helpPath = Common.EndWith(Application.StartupPath, "\\") + temp;
            ProcessStartInfo processStartInfo = new ProcessStartInfo(helpPath);
            try {
                Process.Start(processStartInfo);
            } catch(Exception ex) {
                ShowErrorMsg(ex.Message);
            }
        }
        private void tvwGroup_DragLeave(object sender, EventArgs e) {
            // Writes to the console only, for debugging; it does not change what the user sees.
            Console.WriteLine("tvwGroup.nodeLastDragOver = " + tvwGroup.nodeLastDragOver);
            // Undoes the drag-over highlight on the last node and clears the reference, so the
            // next drag starts with no highlighted node.
            if(tvwGroup.nodeLastDragOver != null) {
                tvwGroup.nodeLastDragOver.BackColor = Color.White;
                tvwGroup.nodeLastDragOver.ForeColor = Color.Black;
                tvwGroup.nodeLastDragOver = null;
            }

        }
        private void lsvGroupInfo_DragLeave(object sender, EventArgs e) {
            // Same reset for the list view, applied to the first subitem, which is the one the
            // highlight colors.
            if(itemLastDragOver != null) {
                itemLastDragOver.SubItems[0].BackColor = Color.White;
                itemLastDragOver.SubItems[0].ForeColor = Color.Black;
                itemLastDragOver = null;
            }
        }
        /// <summary>
        /// A count of zero or less shows totals for the whole list, counted from the type column
        /// text: rows that match JP_COMPUTER or JP_USER, with other types counted only in the
        /// total. For example, 5 rows made up of 2 computers, 1 user and 2 others show 5, 2 and 1.
        /// A positive count shows that count together with the computer and user counters kept on
        /// panListView.
        /// </summary>
        private void SetStatusBarContent(int nSelectedCount) {
            if(nSelectedCount <= 0) {
                int nAll = lsvGroupInfo.Items.Count;
                int nCom = 0;
                int nUser = 0;
                for(int i = 0; i < nAll; i++) {
                    String type = lsvGroupInfo.Items[i].SubItems[(int)LIST_COL.COL_TYPE].Text;
                    if(type.Equals(JP_COMPUTER)) {
                        nCom++;
                    } else if(type.Equals(JP_USER)) {
                        nUser++;
                    }
                }
                // The selection counters are zeroed when nothing is selected, so an old
                // selection's counts cannot show up on the next selection display.
                panListView.nComputerCount = 0;
                panListView.nUserCount = 0;
                sbpAll.Text = String.Format("すべての要素：{0}個", nAll);
                sbpComputer.Text = String.Format("コンピュータ：{0}台", nCom);
                sbpUser.Text = String.Format("ユーザ：{0}人", nUser);
            } else {
                sbpAll.Text = String.Format("選択中の要素：{0}個", nSelectedCount);
                sbpComputer.Text = String.Format("選択中のコンピュータ：{0}台", panListView.nComputerCount);
                sbpUser.Text = String.Format("選択中のユーザ：{0}人", panListView.nUserCount);
            }
        }
        #endregion
        private void mnuSubStateLog_Click(object sender, EventArgs e) {
            // Both of these dialogs are modal and owned by this form, so the main window is
            // blocked until they close.
            FrmSubStateLog f = new FrmSubStateLog();
            f.ShowDialog(this);
        }
        private void mnuSetAlert_Click(object sender, EventArgs e) {
            FrmSetAlertNotice f = new FrmSetAlertNotice();
            f.ShowDialog(this);
        }
        /// <summary>
        /// Exports one CSV row per computer for the product linked to the clicked menu item. The
        /// columns are the group path, the computer name, the update time, and one column per
        /// module name, each holding that computer's module version. The menu item's Index selects
        /// the product ID, so the menu order has to match the order of m_strProductsID.
        /// </summary>
        private void mnuClientModule_Click(object sender, EventArgs e) {
            MenuItem mnu = (MenuItem)sender;
            string products_id = (String)m_strProductsID[mnu.Index];
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.InitialDirectory = Application.StartupPath;
            saveFileDialog1.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;
            try {
                if(saveFileDialog1.ShowDialog() == DialogResult.OK) {
                    String strFilePath = saveFileDialog1.FileName.Trim();

                    // Returns one row per computer and module, ordered by department, then
                    // computer, then module, which keeps each computer's rows adjacent for the
                    // grouping loop below. CONVERT styles 111 and 108 give the time as yyyy/mm/dd
                    // hh:mi:ss.
                    String SQL1 = String.Format(@"SELECT C.COMPUTER_ID, C.COMPUTER_NAME, MV.MODULE_NAME, MV.MODULE_VERSION, CONVERT(VARCHAR(10), CM.UPDATETIME, 111)  + ' ' + CONVERT(VARCHAR(8), CM.UPDATETIME, 108) AS UPDATETIME,  D.DEP_UID, CL.CLASS_ID, CL.CLASS_NAME FROM BF_COMPUTER_M C INNER JOIN BF_CLIENT_MODULE CM ON C.COMPUTER_ID = CM.COMPUTER_ID INNER JOIN BF_MODULE_VERSION MV ON  C.COMPUTER_ID = MV.COMPUTER_ID LEFT OUTER JOIN US_DEPARTMENT_M D ON D.DEP_UID = C.DEP_UID LEFT OUTER JOIN BF_CLASS_M CL ON C.CLASS_ID = CL.CLASS_ID WHERE (MV.PRODUCT_ID = {0}) ORDER BY D.DEP_UID, MV.COMPUTER_ID, MV.MODULE_NAME", products_id);
                    // Returns the ancestor chain for every department that has module rows,
                    // ordered by level, so each department's path can be rebuilt.
                    String SQL2 = @"select ps.dep_uid, d.dep_uid as uid, level_no, d.dep_name from us_dep_parent_search ps left join us_department_m d on ps.l_dep_uid = d.dep_uid where ps.dep_uid in (select distinct dep_uid	from bf_module_version mv left join bf_computer_m c on mv.computer_id = c.computer_id) order by ps.dep_uid, level_no";
                    // Gives the distinct module names in alphabetical order. Each name becomes
                    // both a header field and a DataTable column, in the same order.
                    String SQL3 = "SELECT DISTINCT MODULE_NAME FROM BF_MODULE_VERSION WHERE (PRODUCT_ID = " + products_id + ") ORDER BY MODULE_NAME ASC";
                    // The three fixed header fields come from resources. The module names are
                    // appended to this same line in the loop below.
                    String strLine = String.Format("{0},{1},{2}", Common.SetCSVField(Common.GetResourceString("MES_COMM_GROUPNAME")), Common.SetCSVField(Common.GetResourceString("MES_COMM_COMPUTERNAME")), Common.SetCSVField(Common.GetResourceString("MES_COMM_DATETIME")));
                    DataSet ds = CAccessDB.Fill(SQL3);
                    DataTable dt = new DataTable();
                    // The DataTable columns are added in header order. The output later walks
                    // ItemArray by position, so the data fields line up under the header.
                    dt.Columns.Add("PATH", Type.GetType("System.String"));
                    dt.Columns.Add("COMPUTER_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("UPDATEDATE_TIME", Type.GetType("System.String"));
                    foreach(DataRow dr in ds.Tables[0].Rows) {
                        dt.Columns.Add(dr["MODULE_NAME"].ToString(), Type.GetType("System.String"));
                        strLine += "," + Common.SetCSVField(dr["MODULE_NAME"].ToString());
                    }
                    // FileMode.Create replaces any existing file. Encoding.Default writes with the
                    // system's ANSI code page.
                    FileStream fs = new FileStream(strFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    StreamWriter streamWriter = new StreamWriter(fs, System.Text.Encoding.Default);
                    streamWriter.WriteLine(strLine);

                    ds = CAccessDB.Fill(SQL1);
                    DataSet ds2 = CAccessDB.Fill(SQL2);

                    String DEP_UID = "";
                    String PATH = "";
                    String CLASS_NAME = "";
                    // This loop has no increment of its own; the inner loop moves i forward. Each
                    // pass starts at a computer's first row and copies each module version into
                    // the column named after that module, then stops at the first row with a
                    // different COMPUTER_ID. For example, rows (C1,A), (C1,B), (C2,A) give one
                    // pass that moves i from 0 to 2, and a second pass that moves it from 2 to 3.
                    // Modules a computer does not have stay DBNull and are written as empty
                    // fields.
                    for(int i = 0; i < ds.Tables[0].Rows.Count; ) {
                        DataRow row1 = ds.Tables[0].Rows[i];
                        DataRow row = dt.NewRow();
                        // The department, class, name and time are taken from the first row of
                        // each computer's group only.
                        DEP_UID = row1["DEP_UID"].ToString();
                        CLASS_NAME = row1["CLASS_NAME"].ToString();
                        row["COMPUTER_NAME"] = row1["COMPUTER_NAME"].ToString();
                        row["UPDATEDATE_TIME"] = row1["UPDATETIME"].ToString();

                        for(int j = i; j < ds.Tables[0].Rows.Count; j++) {
                            DataRow row2 = ds.Tables[0].Rows[j];
                            if(row1["COMPUTER_ID"].ToString().Equals(row2["COMPUTER_ID"].ToString())) {
                                String modulename = row2["MODULE_NAME"].ToString();
                                row[modulename] = row2["MODULE_VERSION"].ToString();
                            } else {
                                break;
                            }
                            i++;
                        }

                        // If the department is empty or has no ancestor rows, PATH stays DBNull.
                        // That field is written empty and sorts ahead of filled paths.
                        PATH = "";
                        if(!DEP_UID.Equals("")) {
                            // The DataTable filter expression uses the same quote doubling as SQL.
                            // Sorting by LEVEL_NO puts the department itself first and its
                            // ancestors after it.
                            DataRow[] rows = ds2.Tables[0].Select("DEP_UID = '" + EscapeSqlString(DEP_UID) + "'", "LEVEL_NO ASC");
                            if(rows.Length > 0) {
                                PATH = rows[0]["dep_name"].ToString();
                                // Runs to Length - 1: the last row by LEVEL_NO is the root '0' above
                                // the companies, which is not part of the path. With three rows A, B
                                // and the root the result is "\B\A"; with one or two rows only
                                // rows[0] is used.
                                for(int j = 1; j < rows.Length - 1; j++)
                                    PATH = rows[j]["dep_name"].ToString() + "\\" + PATH;
                                PATH = "\\" + PATH;
                                // The class name, when there is one, is added as the last segment
                                // of the path.
                                if(!CLASS_NAME.Equals("")) PATH = PATH + "\\" + CLASS_NAME;
                                row["PATH"] = PATH;
                            }
                        }
                        dt.Rows.Add(row);
                    }

                    // An empty filter selects every row. The rows are then ordered by path and
                    // computer name before they are written.
                    DataRow[] rowresults = dt.Select("", "PATH ASC, COMPUTER_NAME ASC");
                    for(int i = 0; i < rowresults.Length; i++) {
                        // Every field goes through Common.SetCSVField, and the fields are written
                        // in DataTable column order.
                        strLine = Common.SetCSVField(rowresults[i][0].ToString());
                        for(int j = 1; j < rowresults[i].ItemArray.Length; j++)
                            strLine += "," + Common.SetCSVField(rowresults[i][j].ToString());
                        streamWriter.WriteLine(strLine);
                    }
                    streamWriter.Flush();
                    streamWriter.Close();
                    fs.Close();
                }
            } catch(Exception ex) {
                // Any failure while querying or writing is shown as an error message, and the
                // method then returns.
                ShowErrorMsg(ex.Message);
            }
        }
        /**********************************************************
        *	会社情報を取得
        *	@return					会社のリスト
        *	@exception	         	
        ***********************************************************/
        private TOTAL_INFO[] GetCompanyInfo(bool bSELF, string strDEP_UID) {
            // A DEP_CODE of UNKNOWN labels the row with JP_NOTLOGIN and sets its SHOW_ORDER to
            // 10000, so it sorts after companies with lower orders. All other rows are labeled
            // JP_COMPANY. FULL_PATH is the name with a single leading backslash.
            string strSQL = String.Format("SELECT D .DEP_UID, DEP_NAME, CASE WHEN DEP_CODE = 'UNKNOWN' THEN '{0}' ELSE '{1}' END AS TYPE, " +
                "'\\' + DEP_NAME AS FULL_PATH, CASE WHEN DEP_CODE = 'UNKNOWN' THEN 10000 ELSE  SHOW_ORDER END AS SHOW_ORDER, " +
                "S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, P.PRIORITY_NAME " +
                "FROM US_DEPARTMENT_M D LEFT JOIN BF_DEPARTMENT_M M ON D .DEP_UID = M.DEP_UID " +
                "LEFT JOIN BF_PLICYSET_M S ON M.POLICYSET_ID = S.POLICYSET_ID " +
                "LEFT JOIN BF_PRIORITY_M P ON M.PRIORITY_ID = P.PRIORITY_ID", JP_NOTLOGIN, JP_COMPANY);
            // If bSELF is false, the query lists every company (DEP_CLASS_CODE '99') in display
            // order. If bSELF is true, it fetches only the department strDEP_UID, with no
            // ordering.
            if(!bSELF)
                strSQL += " WHERE DEP_CLASS_CODE = '99' Order By SHOW_ORDER";
            else
                strSQL = String.Format(strSQL + " WHERE D.DEP_UID = '{0}'", EscapeSqlString(strDEP_UID));

            DataSet ds;
            try {
                ds = CAccessDB.Fill(strSQL);
            } catch(Exception ex) {
                // Query errors are passed on to the caller instead of being shown here.
                throw (ex);
            }
            int nCount = ds.Tables[0].Rows.Count;
            // An empty result gives null, not an empty array, so callers must check for null.
            if(nCount <= 0)
                return null;
            // The array elements are written in place. This works because TOTAL_INFO is a value
            // type, so every element begins with default fields.
            TOTAL_INFO[] ti = new TOTAL_INFO[nCount];
            for(int i = 0; i < nCount; i++) {
                DataRow row = ds.Tables[0].Rows[i];
                ti[i].strName = row["DEP_NAME"].ToString();
                // The type is chosen by comparing the TYPE text that SQL produced with JP_COMPANY.
                // Any other text is mapped to the not-logged-in type.
                ti[i].nType = ((row["TYPE"].ToString() == JP_COMPANY) ? ((int)TYPE_INFO.TYPE_COMPANY) : ((int)TYPE_INFO.TYPE_NOTLOGIN));
                ti[i].strDepUID = row["DEP_UID"].ToString();
                ti[i].strFullPath = row["FULL_PATH"].ToString();

                // Empty strings are passed as the parent values, because companies are top-level
                // entries.
                SetPolicySetInfo(ref ti[i], row, "", "", "", "");
            }
            return ti;
        }
        /**********************************************************
                    *	部署情報を取得
                    *	@return					部署のリスト
                    *	@exception	         	
                    ***********************************************************/
        private TOTAL_INFO[] GetDepartmentInfo(bool bSELF, string strPath, string strP_DEP_UID, string strDEP_UID, string strPPolicySetID,
                                                string strPPolicySetName, string strPPriorityID, string strPPriorityName) {
            // FULL_PATH is built in SQL as the caller's path, a backslash, and the department
            // name. For example, "\Sales" and "East" give "\Sales\East". strPath sits inside a SQL
            // string literal, which is why it is escaped.
            string strSQL = String.Format("SELECT D.DEP_UID, D.DEP_NAME, D.P_DEP_UID, '{0}\\' + D.DEP_NAME AS FULL_PATH, D.SHOW_ORDER, " +
                "S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, P.PRIORITY_NAME " +
                "FROM US_DEPARTMENT_M D LEFT OUTER JOIN BF_DEPARTMENT_M M ON D.DEP_UID = M.DEP_UID " +
                "LEFT OUTER JOIN BF_PLICYSET_M S ON M.POLICYSET_ID = S.POLICYSET_ID " +
                "LEFT OUTER JOIN BF_PRIORITY_M P ON M.PRIORITY_ID = P.PRIORITY_ID", EscapeSqlString(strPath));
            // If bSELF is false, the query returns the children of strP_DEP_UID in display order.
            // If bSELF is true, it returns only strDEP_UID.
            if(!bSELF)
                strSQL = String.Format(strSQL + " WHERE (D.P_DEP_UID = '{0}') ORDER BY D.SHOW_ORDER", EscapeSqlString(strP_DEP_UID));
            else
                strSQL = String.Format(strSQL + " WHERE D.DEP_UID = '{0}'", EscapeSqlString(strDEP_UID));

            DataSet ds;
            try {
                ds = CAccessDB.Fill(strSQL);
            } catch(Exception ex) {
                throw (ex);
            }
            int nCount = ds.Tables[0].Rows.Count;
            if(nCount <= 0)
                return null;
            TOTAL_INFO[] ti = new TOTAL_INFO[nCount];
            for(int i = 0; i < nCount; i++) {
                DataRow row = ds.Tables[0].Rows[i];
                ti[i].strName = row["DEP_NAME"].ToString();
                ti[i].strDepUID = row["DEP_UID"].ToString();
                ti[i].strFullPath = row["FULL_PATH"].ToString();
                ti[i].strPUID = row["P_DEP_UID"].ToString();
                ti[i].nType = (int)TYPE_INFO.TYPE_DEP;
                // The caller's parent policy set and priority values are passed to
                // SetPolicySetInfo together with the row.
                SetPolicySetInfo(ref ti[i], row, strPPolicySetID, strPPolicySetName, strPPriorityID, strPPriorityName);
            }
            return ti;
        }
        /**********************************************************
                    *	クライアント情報を取得
                    *	@return					パソコンのリスト
                    *	@exception	         	
                    ***********************************************************/
        private TOTAL_INFO[] GetClassInfo(bool bSELF, string strPath, string strP_DEP_UID, string strClassID, string strPPolicySetID,
                                        string strPPolicySetName, string strPPriorityID, string strPPriorityName) {
            // The path is built the same way as for departments. The class's DEP_UID becomes
            // strPUID, which ties each class to its department.
            string strSQL = String.Format("SELECT C.CLASS_ID, C.CLASS_NAME, C.DEP_UID, '{0}\\' + C.CLASS_NAME AS FULL_PATH, " +
                "S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, P.PRIORITY_NAME " +
                "FROM BF_CLASS_M C LEFT OUTER JOIN BF_PLICYSET_M S ON C.POLICYSET_ID = S.POLICYSET_ID " +
                "LEFT OUTER JOIN BF_PRIORITY_M P ON C.PRIORITY_ID = P.PRIORITY_ID", EscapeSqlString(strPath));
            // If bSELF is false, the query returns all classes of the department ordered by
            // CLASS_ID. If bSELF is true, it returns the single class strClassID.
            if(!bSELF)
                strSQL = String.Format(strSQL + " WHERE (C.DEP_UID = '{0}') ORDER BY C.CLASS_ID", EscapeSqlString(strP_DEP_UID));
            else
                strSQL = String.Format(strSQL + " WHERE (C.CLASS_ID = '{0}')", EscapeSqlString(strClassID));
            DataSet ds;
            try {
                ds = CAccessDB.Fill(strSQL);
            } catch(Exception ex) {
                throw (ex);
            }
            int nCount = ds.Tables[0].Rows.Count;
            if(nCount <= 0)
                return null;

            TOTAL_INFO[] ti = new TOTAL_INFO[nCount];

            for(int i = 0; i < nCount; i++) {
                DataRow row = ds.Tables[0].Rows[i];
                ti[i].strPUID = row["DEP_UID"].ToString();
                ti[i].nType = (int)TYPE_INFO.TYPE_CLASS;
                ti[i].strFullPath = row["FULL_PATH"].ToString();
                ti[i].strName = row["CLASS_NAME"].ToString();
                ti[i].strClassUID = row["CLASS_ID"].ToString();

                SetPolicySetInfo(ref ti[i], row, strPPolicySetID, strPPolicySetName, strPPriorityID, strPPriorityName);
            }
            return ti;
        }
        /**********************************************************
         *	クライアント情報を取得
         *	@return					クライアントのリスト
         *	@exception	         	
         ***********************************************************/
        private TOTAL_INFO[] GetUserInfo(bool bSELF, string strPath, string strDEP_UID, string strClassID, string strMBR_UID,
                                        string strPPolicySetID, string strPPolicySetName, string strPPriorityID, string strPPriorityName) {
            // A non-empty class ID selects the class-member query. A null or empty one selects the
            // department-member query.
            bool bComputer = !(null == strClassID || strClassID.Length <= 0);
            string strSQL;
            if(!bComputer) {
                // Members attached directly to the department. The list form leaves out members
                // assigned to any class of that same department, so those members appear under
                // their class instead.
                strSQL = "SELECT m.MBR_UID, m.MBR_NAME, a.DEP_UID, NULL AS Class_ID, S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, " +
                            "P.PRIORITY_NAME FROM US_ATTACHED_M a INNER JOIN US_MEMBER_M m ON a.MBR_UID = m.MBR_UID LEFT OUTER JOIN " +
                            "BF_USER_M u ON m.MBR_UID = u.MBR_UID AND u.DEP_UID = a.DEP_UID LEFT OUTER JOIN BF_PLICYSET_M S " +
                            "ON u.POLICYSET_ID = S.POLICYSET_ID LEFT OUTER JOIN BF_PRIORITY_M P ON u.PRIORITY_ID = P.PRIORITY_ID";
                if(!bSELF)
                    strSQL = String.Format(strSQL + " WHERE (a.DEP_UID = '{0}') AND (m.MBR_UID NOT IN (SELECT DISTINCT cu.MBR_UID FROM " +
                        "BF_CLASS_USER_M cu LEFT OUTER JOIN BF_CLASS_M c ON cu.CLASS_ID = c.CLASS_ID WHERE (c.DEP_UID = '{0}'))) ORDER BY a.MBR_UID", EscapeSqlString(strDEP_UID));
                else
                    strSQL = String.Format(strSQL + " WHERE (a.DEP_UID = '{0}') AND (m.MBR_UID = '{1}')", EscapeSqlString(strDEP_UID), EscapeSqlString(strMBR_UID));

            } else {
                // Class members. The member's department and policy rows are reached through the
                // class's department.
                strSQL = "SELECT m.MBR_UID, m.MBR_NAME, a.DEP_UID, cu.CLASS_ID, s.POLICYSET_ID, " +
                        "s.POLICYSET_NAME, p.PRIORITY_ID, p.PRIORITY_NAME FROM BF_CLASS_USER_M cu INNER JOIN US_MEMBER_M m ON cu.MBR_UID = m.MBR_UID " +
                        "LEFT OUTER JOIN BF_CLASS_M c ON c.CLASS_ID = cu.CLASS_ID LEFT OUTER JOIN US_ATTACHED_M a ON a.MBR_UID = cu.MBR_UID " +
                        "AND c.DEP_UID = a.DEP_UID LEFT OUTER JOIN BF_USER_M u ON cu.MBR_UID = u.MBR_UID AND u.DEP_UID = a.DEP_UID LEFT OUTER JOIN " +
                        "BF_PLICYSET_M s ON s.POLICYSET_ID = u.POLICYSET_ID LEFT OUTER JOIN BF_PRIORITY_M p ON p.PRIORITY_ID = u.PRIORITY_ID";
                if(!bSELF)
                    strSQL = String.Format(strSQL + " WHERE (cu.CLASS_ID = '{0}') ORDER BY m.MBR_UID", EscapeSqlString(strClassID));
                else
                    strSQL = String.Format(strSQL + " WHERE cu.MBR_UID = '{0}' AND cu.CLASS_ID = '{1}'", EscapeSqlString(strMBR_UID), EscapeSqlString(strClassID));
            }
            DataSet ds;
            try {
                ds = CAccessDB.Fill(strSQL);
            } catch(Exception ex) {
                throw (ex);
            }
            int nCount = ds.Tables[0].Rows.Count;
            if(nCount <= 0)
                return null;
            ArrayList ar = new ArrayList();
            // Again the outer loop has no increment. Because of the joins, one member can come
            // back on several adjacent rows, and each run becomes one TOTAL_INFO whose policy set
            // names and priorities are joined with commas. For example, rows (M1,P1), (M1,no
            // policy), (M1,P2) give "P1,P2". The bSELF queries have no ORDER BY, so their
            // adjacency is not forced by the query.
            for(int i = 0; i < ds.Tables[0].Rows.Count; ) {
                DataRow row = ds.Tables[0].Rows[i];
                TOTAL_INFO ti = new TOTAL_INFO();
                if(!bComputer)
                    ti.strPUID = row["DEP_UID"].ToString();
                else {
                    // Members shown under a class get the class ID as their parent, not the
                    // department.
                    ti.strPUID = row["Class_ID"].ToString();
                    ti.strClassUID = row["Class_ID"].ToString();
                }

                ti.nType = (int)TYPE_INFO.TYPE_USER;
                ti.strName = row["MBR_NAME"].ToString();
                // Every member receives the caller's path unchanged; the member name is not
                // appended.
                ti.strFullPath = strPath;
                ti.strDepUID = row["DEP_UID"].ToString();
                ti.strUserUID = row["MBR_UID"].ToString();

                // The first row's policy is used only when it has a POLICYSET_ID. Otherwise the
                // member starts with empty strings, so the appends below have something to build
                // on.
                if(row["POLICYSET_ID"].ToString().Length > 0) {
                    ti.strPolicySetName = row["POLICYSET_NAME"].ToString();
                    ti.strPriorityID = row["PRIORITY_ID"].ToString();
                    ti.strPriorityName = row["PRIORITY_NAME"].ToString();
                } else {
                    ti.strPolicySetName = "";
                    ti.strPriorityID = "";
                    ti.strPriorityName = "";
                }


                int j = 0;
                for(j = i + 1; j < ds.Tables[0].Rows.Count; j++) {
                    DataRow row1 = ds.Tables[0].Rows[j];
                    if(row["MBR_UID"].ToString().Equals(row1["MBR_UID"].ToString())) {
                        if(row1["POLICYSET_ID"].ToString().Length > 0) {
                            ti.strPolicySetName += ("," + row1["POLICYSET_NAME"].ToString());
                            ti.strPriorityID += ("," + row1["PRIORITY_ID"].ToString());
                            ti.strPriorityName += ("," + row1["PRIORITY_NAME"].ToString());
                        }

                    } else {
                        i = j;
                        break;
                    }
                }
                // After the scan, i points at the next member's first row, or at the row count
                // when the table is finished, which ends the outer loop.
                i = j;

                // Removes the comma left at the front when the first row had no policy and a later
                // one did. For example, "" plus ",P2" gives ",P2", which becomes "P2".
                ti.strPolicySetName = ti.strPolicySetName.Trim(',');
                ti.strPriorityID = ti.strPriorityID.Trim(',');
                ti.strPriorityName = ti.strPriorityName.Trim(',');

                // A member with no policy of its own takes the parent's policy set when the parent
                // has one. UP_POLICYSET_FLAG is put in front of the name to mark that it came from
                // the parent, and the priority is copied as-is.
                if(ti.strPolicySetName.Length <= 0)
                    if(strPPolicySetID.Length > 0) {
                        ti.strPolicySetName = UP_POLICYSET_FLAG + strPPolicySetName;
                        ti.strPriorityID = strPPriorityID;
                        ti.strPriorityName = strPPriorityName;
                    } else {
                        ti.strPolicySetName = "";
                        ti.strPriorityID = "";
                        ti.strPriorityName = "";
                    }
                ar.Add(ti);
            }
            // The collected members are copied into a typed array for the return value.
            nCount = ar.Count;
            TOTAL_INFO[] info = new TOTAL_INFO[nCount];
            for(int i = 0; i < nCount; i++)
                info[i] = (TOTAL_INFO)ar[i];
            return info;
        }
        /// <summary>
        /// Doubles each single quote so the value can be placed inside a '...' literal; for
        /// example, O'Neil becomes O''Neil. A null input returns null.
        /// </summary>
        private static string EscapeSqlString(string strValue) {
            return strValue == null ? null : strValue.Replace("'", "''");
        }
    }
}
