/*
 * Loads parsed computer rows into a shared static list, fills in department, class, policy-set and
 * priority values, and writes the rows to BF_COMPUTER_M as SQL text built by string formatting.
 * Computer_SetData must run first to fill tbl_COMPUTER. Then either Computer_New_Import (empties
 * the table, then inserts rows) or Computer_Update_Import (looks each row up by computer name,
 * then inserts, updates or deletes it by its import flag) walks the list from index 1 and calls
 * Computer_UpdateData before writing. Static counters record each outcome; Computer_ResultLog
 * reports them and Computer_Clean resets counters and list for the next run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using OrgImport.Comm;

namespace OrgImport
{
    public class ImportComputerSql
    {
        /// <summary>
        /// Shared row buffer filled by Computer_SetData and read by index in every other method;
        /// the import loops start at index 1, so the entry at index 0 is never written to the
        /// database.
        /// </summary>
        public static List<TBL_BF_COMPUTER_M> tbl_COMPUTER = new List<TBL_BF_COMPUTER_M>();

        /// <summary>
        /// These six counters keep growing across import calls until Computer_Clean sets them back
        /// to zero, and Computer_ResultLog reads them.
        /// </summary>
        public static int COMPUTER_INSERT_SuccessCount = 0;
        public static int COMPUTER_INSERT_FailedCount = 0;
        public static int COMPUTER_UPDATE_SuccessCount = 0;
        public static int COMPUTER_UPDATE_FailedCount = 0;
        public static int COMPUTER_DELETE_SuccessCount = 0;
        public static int COMPUTER_DELETE_FailedCount = 0;

        //*****************************************************************
        /// <summary>
        /// SQL文字列リテラル用にシングルクォートをエスケープする
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. PC'01
            // becomes PC''01; null passes through as null.
            return (value == null) ? null : value.Replace("'", "''");
        }
        //*****************************************************************
        /// <summary>
        /// 取り込んだコンピュータデータをリストに格納する
        /// </summary>
        public static bool Computer_SetData(List<List<string>> ComputerList)
        {
            // Appends to tbl_COMPUTER without clearing it, so a second call without Computer_Clean
            // in between adds the new rows after the old ones.
            SysLog.Info("Computer_SetData IN.");

            // Every input row, including row 0, is copied; each row must have at least as many
            // columns as the largest ComputerColStatus index read below, or indexing throws.
            for (int line = 0; line < ComputerList.Count; line++)
            {
                TBL_BF_COMPUTER_M tblCOMPUTER = new TBL_BF_COMPUTER_M();

                // An empty or null import flag becomes "A", which later decides whether
                // Computer_UpdateData searches the department list and how Computer_Update_Import
                // treats the row.
                tblCOMPUTER.IMPORT_FLAG    = (ComputerList[line][(int)ComputerColStatus.IMPORT_FLG] != null && ComputerList[line][(int)ComputerColStatus.IMPORT_FLG] != "") ? ComputerList[line][(int)ComputerColStatus.IMPORT_FLG] : "A";
                tblCOMPUTER.CO_CODE        = ComputerList[line][(int)ComputerColStatus.CO_CODE];
                tblCOMPUTER.DEP_CODE       = ComputerList[line][(int)ComputerColStatus.DEP_CODE];
                tblCOMPUTER.DOMAIN_NAME    = ComputerList[line][(int)ComputerColStatus.DOMAIN_NAME];
                tblCOMPUTER.COMPUTER_NAME  = ComputerList[line][(int)ComputerColStatus.COMPUTER_NAME];
                tblCOMPUTER.IPADRESS       = ComputerList[line][(int)ComputerColStatus.IP_ADDRESS];
                tblCOMPUTER.CLASS_NAME     = ComputerList[line][(int)ComputerColStatus.CLASS_NAME];
                tblCOMPUTER.POLICYSET_NAME = ComputerList[line][(int)ComputerColStatus.POLICYSET_NAME];
                tblCOMPUTER.PRIORITY_ID    = ComputerList[line][(int)ComputerColStatus.PRIORITY];
                // The object is added before the domain and name are changed, which still works
                // because the list holds the same reference that the next lines modify.
                tbl_COMPUTER.Add(tblCOMPUTER);

                // "\"で終わるときは、\を全てトリム
                if ((tblCOMPUTER.DOMAIN_NAME != null) && (tblCOMPUTER.DOMAIN_NAME != ""))
                {
                    // The empty-string check stops the loop before indexing a zero-length string,
                    // so a domain made only of backslashes trims down to "" and gets no prefix.
                    while ((tblCOMPUTER.DOMAIN_NAME != "") && (tblCOMPUTER.DOMAIN_NAME[tblCOMPUTER.DOMAIN_NAME.Length - 1] == '\\'))
                    {
                        tblCOMPUTER.DOMAIN_NAME = tblCOMPUTER.DOMAIN_NAME.Substring(0, tblCOMPUTER.DOMAIN_NAME.Length - 1);
                    }
                }
                // Builds the qualified name, e.g. domain CORP\\ and computer PC01 give CORP\PC01;
                // this combined name is what later lookups, updates and deletes match on.
                if ((tblCOMPUTER.DOMAIN_NAME != null) && (tblCOMPUTER.DOMAIN_NAME != ""))
                {
                    tblCOMPUTER.COMPUTER_NAME = tblCOMPUTER.DOMAIN_NAME + "\\" + tblCOMPUTER.COMPUTER_NAME;
                }
            }

            SysLog.Info("Computer_SetData OUT.");
            return true;
        }
        //*****************************************************************
        /// <summary>
        /// 取り込んだコンピュータデータに不足情報を追加する
        /// </summary>
        public static bool Computer_UpdateData(int nNum)
        {
            SysLog.Info("Computer_UpdateData IN.");

            // 組織UIDの未取得状態の場合、検索する
            if ((tbl_COMPUTER[nNum].IMPORT_FLAG != "2") && ImportComSql.IsNum(tbl_COMPUTER[nNum].IMPORT_FLAG))
            {
                // Index nCount is used on both DeptList and ImportDeptSql.tbl_Dept, so the two
                // lists must be in the same order; index 0 is skipped here as well.
                for (int nCount = 1; nCount < OrgImport.DeptList.Count; nCount++ )
                {
                    if (OrgImport.DeptList[nCount][3] == tbl_COMPUTER[nNum].DEP_CODE)
                    {
                        tbl_COMPUTER[nNum].DEP_UID = ImportDeptSql.tbl_Dept[nCount].DEP_UID;
                        break;
                    }
                }
            }
            // Also covers rows that were never searched above; when the database lookup returns
            // nothing, DEP_CODE itself is stored as the UID so the INSERT still gets a value.
            if ((tbl_COMPUTER[nNum].DEP_UID == null) || (tbl_COMPUTER[nNum].DEP_UID == ""))
            {
                String DEP_UID = "";
                ImportDeptSql.Dept_UID_By_DEP_CODE(tbl_COMPUTER[nNum].DEP_CODE, ref DEP_UID);
                if (DEP_UID != "")
                {
                    tbl_COMPUTER[nNum].DEP_UID = DEP_UID;
                }
                else
                {
                    tbl_COMPUTER[nNum].DEP_UID = tbl_COMPUTER[nNum].DEP_CODE;
                }
            }

            // クラスIDの未取得状態の場合、検索する
            for (int nCount = 1; nCount < OrgImport.ClassList.Count; nCount++)
            {
                // Column 4 of ClassList is compared with the class name, and the match's position
                // is reused on ImportClassSql.tbl_CLASS, so both lists must line up.
                if (OrgImport.ClassList[nCount][4] == tbl_COMPUTER[nNum].CLASS_NAME)
                {
                    tbl_COMPUTER[nNum].CLASS_ID = ImportClassSql.tbl_CLASS[nCount].CLASS_ID;
                    break;
                }
            }
            if ((tbl_COMPUTER[nNum].CLASS_ID == null) || (tbl_COMPUTER[nNum].CLASS_ID == ""))
            {
                // データベースからも検索する
                string CLASS_ID = "";
                // The database result is taken only when the lookup reports more than zero hits;
                // otherwise CLASS_ID stays empty and is written as NULL.
                if (ImportClassSql.CLASS_Get_UID(tbl_COMPUTER[nNum].DEP_CODE, tbl_COMPUTER[nNum].CO_CODE, tbl_COMPUTER[nNum].CLASS_NAME, ref CLASS_ID) > 0)
                {
                    tbl_COMPUTER[nNum].CLASS_ID = CLASS_ID;
                }
            }

            // ポリシーセットIDの未取得状態の場合、検索する
            for (int nCount = 1; nCount < OrgImport.PolicyList.Count; nCount++)
            {
                // Column 2 of PolicyList holds the policy-set name, and the same index is read
                // from ImportPOLSql.tbl_POL.
                if (OrgImport.PolicyList[nCount][2] == tbl_COMPUTER[nNum].POLICYSET_NAME)
                {
                    tbl_COMPUTER[nNum].POLICYSET_ID = ImportPOLSql.tbl_POL[nCount].POLICYSET_ID;
                    break;
                }
            }
            // Unlike the class fallback, the database result is assigned whatever it is, so an
            // empty return leaves the ID empty and it is written as NULL.
            if ((tbl_COMPUTER[nNum].POLICYSET_ID == null) || (tbl_COMPUTER[nNum].POLICYSET_ID == ""))
            {
                // データベースからも検索する
                tbl_COMPUTER[nNum].POLICYSET_ID = ImportComSql.BF_PLICYSET_M_Get_ID(tbl_COMPUTER[nNum].POLICYSET_NAME);
            }

            // 優先度の未取得状態の場合、正常は優先度を決める
            //	3:高
            //	2:中
            //	1:低
            if(tbl_COMPUTER[nNum].PRIORITY_ID == "高") tbl_COMPUTER[nNum].PRIORITY_ID = "3";
            else if (tbl_COMPUTER[nNum].PRIORITY_ID == "中") tbl_COMPUTER[nNum].PRIORITY_ID = "2";
            else if (tbl_COMPUTER[nNum].PRIORITY_ID == "低") tbl_COMPUTER[nNum].PRIORITY_ID = "1";
            else tbl_COMPUTER[nNum].PRIORITY_ID = "1";

            // Any other priority text, including a digit that is already converted, ends up as
            // "1", so this method must run once per row: a second call would turn "3" into "1".
            SysLog.Info("Computer_UpdateData OUT.");
            return true;
        }
        //*****************************************************************
        /// <summary>
        /// SQLの作成
        /// </summary>
        public static string Computer_MakeInsertSql(int nNum)
        {
            // Returns the INSERT text for row nNum, or an empty string when building it throws,
            // e.g. when DEP_UID or COMPUTER_ID is null; the empty string makes
            // Computer_ExecInsertSql skip execution.
            SysLog.Info("Computer_MakeInsertSql IN.");
            StringBuilder strSql = new StringBuilder();
            try
            {
                // IP address and class ID are quoted and escaped, while policy-set ID and priority
                // are placed in the statement as they are, so they must already be valid SQL
                // values such as numbers.
                string strIPADRESS	= string.IsNullOrEmpty(tbl_COMPUTER[nNum].IPADRESS)	    ? "NULL" : "'" + EscapeSql(tbl_COMPUTER[nNum].IPADRESS)	    + "'";
                string strCLASS_ID	= string.IsNullOrEmpty(tbl_COMPUTER[nNum].CLASS_ID)	    ? "NULL" : "'" + EscapeSql(tbl_COMPUTER[nNum].CLASS_ID)	    + "'" ;
                string strPS_ID		= string.IsNullOrEmpty(tbl_COMPUTER[nNum].POLICYSET_ID)	? "NULL" : tbl_COMPUTER[nNum].POLICYSET_ID;
                string strPRIORITY  = string.IsNullOrEmpty(tbl_COMPUTER[nNum].PRIORITY_ID)	? "NULL" : tbl_COMPUTER[nNum].PRIORITY_ID;
                // The SQL text gives the update date with GetDate(), sets status and change flag
                // to 0, and writes NULL for login account, MAC address, OS and network ID.
                strSql.AppendFormat("INSERT INTO BF_COMPUTER_M ( " +
                                        "COMPUTER_ID," +
                                        "COMPUTER_NAME," +
                                        "DEP_UID," +
                                        "LOGIN_ACCOUNT," +
                                        "IPADRESS," +
                                        "MACADRESS," +
                                        "OS," +
                                        "CLASS_ID," +
                                        "UPDATEDATE," +
                                        "COMPUTER_STATUS_ID," +
                                        "CHANGE_FLAG," +
                                        "POLICYSET_ID," +
                                        "PRIORITY_ID," +
                                        "NETWORK_ID) VALUES ('{0}','{1}','{2}',NULL,{3},NULL,NULL,{4},GetDate(),0,0,{5},{6},NULL)",
                    EscapeSql(tbl_COMPUTER[nNum].COMPUTER_ID.PadLeft(10,'0')),
                    EscapeSql(tbl_COMPUTER[nNum].COMPUTER_NAME),
                    EscapeSql(tbl_COMPUTER[nNum].DEP_UID.PadLeft(10,'0')),
                    strIPADRESS,
                    strCLASS_ID,
                    strPS_ID,
                    strPRIORITY);
            }
            catch (Exception ex)
            {
                SysLog.Error(Properties.Resources.MSG_COMPUTER_CSV_MAKE_SQL_FAILED + ex.Message);
            }

            SysLog.Info("Computer_MakeInsertSql OUT.");
            return strSql.ToString();
        }
        //*****************************************************************
        /// <summary>
        /// INSERT文を実行
        /// </summary>
        public static int Computer_ExecInsertSql(int nNum)
        {
            // Returns the affected row count, -1 when the error text names the primary key
            // PK_BF_COMPUTER_M, and 0 for any other error or an empty statement; callers count
            // only 1 as success.
            SysLog.Info("Computer_ExecInsertSql IN.");

            int nResult = 0;	        // 処理結果
            string strSql = "";

            try
            {
                // SQLを作成する
                strSql = Computer_MakeInsertSql(nNum);

                // SQL実行
                if (!string.IsNullOrEmpty(strSql))
                {
                    nResult = CAccessDB.NonQuery(strSql);
                    if (nResult >= 0)
                    {
                        SysLog.Info("[BF_COMPUTER_M] INSERT 件数:" + nResult.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                //主キー重複のエラー以外ならば、続行したい
                if (ex.Message.IndexOf("PK_BF_COMPUTER_M") != -1)
                {
                    SysLog.Error("COMPUTER_NAME:[" + tbl_COMPUTER[nNum].COMPUTER_NAME + "]" + Properties.Resources.MSG_COMPUTER_CSV_INSERT_FAILED);
                    SysLog.Error(strSql);
                    SysLog.Error(ex.Message);

                    nResult = -1;
                }
                else
                {
                    SysLog.Error(strSql);
                    SysLog.Error(ex.Message);

                    nResult = 0;
                }
            }

            SysLog.Info("Computer_ExecInsertSql OUT.");
            return nResult;
        }
        //*****************************************************************
        /// <summary>
        /// TRUNCATE文を実行
        /// </summary>
        public static bool Computer_Truncate()
        {
            // Returns true only when the statement runs without error; a count of zero rows still
            // counts as success.
            SysLog.Info("Computer_Truncate IN.");

            bool ret_status = false;
            string strSql = "";

            try
            {
                // SQLを作成する
                strSql = "DELETE FROM BF_COMPUTER_M WHERE DEP_UID <> ''";

                // SQL実行
                if (!string.IsNullOrEmpty(strSql))
                {
                    int nResult = CAccessDB.NonQuery(strSql);
                    if (nResult >= 0)
                    {
                        ret_status = true;
                        SysLog.Info("[BF_COMPUTER_M] TRUNCATE 件数:" + nResult.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("Computer_Truncate OUT.");
            return ret_status;
        }
        //*****************************************************************
        /// <summary>
        /// COMPUTER_ID取得
        /// </summary>
        public static int Computer_Get_COMPUTER_ID(TBL_BF_COMPUTER_M tblCOMPUTER, ref string COMPUTER_ID)
        {
            // Returns the number of rows whose COMPUTER_NAME matches and stores the first row's ID
            // in COMPUTER_ID; on no match or on error it returns 0 and leaves COMPUTER_ID
            // unchanged.
            SysLog.Info("Computer_Get_COMPUTER_ID IN.");

            StringBuilder strSql = new StringBuilder();
            DataSet ds = new DataSet();
            int       nCount = 0;

            try
            {
                // コンピュータ名のみで存在をチェックする
                strSql.AppendFormat("SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE COMPUTER_NAME='{0}' ",EscapeSql(tblCOMPUTER.COMPUTER_NAME));

                ds = CAccessDB.Fill(strSql.ToString());
                if ( (ds != null) &&  (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0) )
                {
                    COMPUTER_ID = ds.Tables[0].Rows[0]["COMPUTER_ID"].ToString();
                    nCount      = ds.Tables[0].Rows.Count;
                    SysLog.Info("[BF_COMPUTER_M] SELECT 件数:" + nCount.ToString());
                }
                else
                {
                    SysLog.Info("[BF_COMPUTER_M] SELECT 件数:0");
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("Computer_Truncate OUT.");
            return nCount;
        }
        //*****************************************************************
        /// <summary>
        /// UPDATE
        /// </summary>
        public static bool Computer_Update(TBL_BF_COMPUTER_M tblCOMPUTER)
        {
            // Matches the row by COMPUTER_NAME only and returns true only when at least one row
            // changed, so a name missing from the table counts as a failure.
            SysLog.Info("Computer_Update IN.");
            bool rtn = false;
            StringBuilder strSql = new StringBuilder();
            try
            {
                string strIPADRESS	= string.IsNullOrEmpty(tblCOMPUTER.IPADRESS)	    ? "NULL" : "'" + EscapeSql(tblCOMPUTER.IPADRESS)	 + "'";
                string strCLASS_ID	= string.IsNullOrEmpty(tblCOMPUTER.CLASS_ID)	    ? "NULL" : "'" + EscapeSql(tblCOMPUTER.CLASS_ID)	 + "'";
                string strPS_ID		= string.IsNullOrEmpty(tblCOMPUTER.POLICYSET_ID)	? "NULL" : tblCOMPUTER.POLICYSET_ID;
                // An empty priority becomes 1 here, while the INSERT path writes NULL for the same
                // case.
                string strPRIORITY  = string.IsNullOrEmpty(tblCOMPUTER.PRIORITY_ID)	? "1"    : tblCOMPUTER.PRIORITY_ID;
                strSql.AppendFormat("UPDATE BF_COMPUTER_M SET " +
                                        "COMPUTER_ID='{0}'," +
                                        "DEP_UID='{1}'," +
                                        "IPADRESS={2}," +
                                        "CLASS_ID={3}," +
                                        "UPDATEDATE={4}," +
                                        "COMPUTER_STATUS_ID={5}," +
                                        "CHANGE_FLAG={6}," +
                                        "POLICYSET_ID={7}," +
                                        "PRIORITY_ID={8} " +
                                        " WHERE COMPUTER_NAME='{9}' ",
                    EscapeSql(tblCOMPUTER.COMPUTER_ID.PadLeft(10,'0')),
                    EscapeSql(tblCOMPUTER.DEP_UID.PadLeft(10,'0')),
                    strIPADRESS,
                    strCLASS_ID,
                    "GetDate()",
                    "0",
                    "0",
                    strPS_ID,
                    strPRIORITY,
                    EscapeSql(tblCOMPUTER.COMPUTER_NAME));


                int iResult = CAccessDB.NonQuery(strSql.ToString());
                if (iResult > 0)
                {
                    rtn = true;
                    SysLog.Info("[BF_COMPUTER_M] UPDATE 件数:" + iResult.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("Computer_Update OUT.");
            return rtn;
        }
        //*****************************************************************
        /// <summary>
        /// DELETE
        /// </summary>
        public static bool Computer_Delete(TBL_BF_COMPUTER_M tblCOMPUTER)
        {
            // Both ID and name must match, and any outcome without an exception returns true,
            // including zero deleted rows.
            SysLog.Info("Computer_Delete IN.");

            bool        rtn         = false;
            StringBuilder strSql    = new StringBuilder();

            try
            {
                strSql.AppendFormat("DELETE FROM BF_COMPUTER_M WHERE COMPUTER_ID='{0}' AND COMPUTER_NAME='{1}' ",EscapeSql(tblCOMPUTER.COMPUTER_ID.PadLeft(10,'0')),EscapeSql(tblCOMPUTER.COMPUTER_NAME));

                int iResult = CAccessDB.NonQuery(strSql.ToString());
                if (iResult >= 0)
                {
                    rtn = true;
                    SysLog.Info("[BF_COMPUTER_M] DELETE 件数:" + iResult.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("Computer_Delete OUT.");
            return rtn;
        }
        //*****************************************************************
        /// <summary>
        /// BF_COMPUTER_Mを新規作成。
        /// </summary>
        public static int Computer_New_Import()
        {
            // Returns 1 when every row inserts, -2 when at least one insert fails, and -1 when
            // clearing the table fails or an exception escapes, in which case CAccessDB.Rollback
            // is called.
            SysLog.Info("Computer_New_Import IN.");
            int nResult = 1;
            try
            {
                //=========================================================
                //BF_COMPUTER_Mの削除に失敗したら
                //取込処理を行わない
                //=========================================================
                if (Computer_Truncate())
                {
                    for (int nCount = 1; nCount < tbl_COMPUTER.Count; nCount++) 
                    {
                        // The shared counter is raised before use, and the ID is "52" plus the
                        // counter in hex padded to eight digits, e.g. counter 26 becomes 27,
                        // giving 520000001B.
                        ImportComSql.nComputer_ID++;
                        tbl_COMPUTER[nCount].COMPUTER_ID = "52" + ImportComSql.nComputer_ID.ToString("X").PadLeft(8, '0');
                        // 追加
                        Computer_UpdateData(nCount);

                        // BF_COMPUTER_Mの挿入処理
                        // An insert counts as a success only when exactly one row is affected.
                        if (Computer_ExecInsertSql(nCount) != 1)
                        {
                            SysLog.Error("COMPUTER_NAME:[" + tbl_COMPUTER[nCount].COMPUTER_NAME + "]" + Properties.Resources.MSG_COMPUTER_CSV_INSERT_FAILED);
                            // Once any row fails, nResult stays -2 for the rest of the run.
                            nResult = -2;
                            COMPUTER_INSERT_FailedCount++;
                        }
                        else
                        {
                            COMPUTER_INSERT_SuccessCount++;
                        }
                    }
                }
                else
                {
                    // Clearing failed, so no row is inserted and the counters stay as they were.
                    nResult = -1;
                }
            }
            catch (Exception ex)
            {
                CAccessDB.Rollback();
                SysLog.Error(ex.Message);
                nResult = -1;
            }

            SysLog.Info("Computer_New_Import OUT.");
            return nResult;
        }
        //*****************************************************************
        /// <summary>
        /// BF_COMPUTER_Mを更新。
        /// </summary>
        public static int Computer_Update_Import()
        {
            // Walks rows from index 1 and picks insert, update or delete from the import flag and
            // the number of same-named rows; a later failure can overwrite an earlier code, e.g. a
            // failed insert sets -2 and a later failed update sets 0.
            SysLog.Info("Computer_Update_Import IN.");
            int nResult = 1;
            for (int nCount = 1; nCount < tbl_COMPUTER.Count; nCount++) 
            {
                string strComputer_id	= "";
                // The lookup runs for every row, and a found ID replaces the row's own so the
                // later update or delete targets the existing record.
                int    nNum             = Computer_Get_COMPUTER_ID(tbl_COMPUTER[nCount],ref strComputer_id);
                bool   Update_status;
                if (nNum > 0)
                {
                    tbl_COMPUTER[nCount].COMPUTER_ID = strComputer_id;
                }
                // Flag "2" means delete: only a single match is removed, no match is skipped
                // without a log entry, and several matches are reported as a data error.
                if (tbl_COMPUTER[nCount].IMPORT_FLAG == "2")
                {
                    if (nNum == 1)
                    {
                        if(Computer_Delete(tbl_COMPUTER[nCount]))
                        {
                            COMPUTER_DELETE_SuccessCount++;
                        }
                        else
                        {
                            COMPUTER_DELETE_FailedCount++;
                        }
                    }
                    else if (nNum > 1)
                    {
                        SysLog.Error( "COMPUTER_NAME:[" + tbl_COMPUTER[nCount].COMPUTER_NAME + "] " + Properties.Resources.MSG_COMPUTER_DB_DATA_ERROR);
                    }
                }
                else if (ImportComSql.IsNum(tbl_COMPUTER[nCount].IMPORT_FLAG))
                {
                    if (nNum == 0)
                    {
                        // A new ID is made the same way as in Computer_New_Import, from the shared
                        // counter.
                        ImportComSql.nComputer_ID++;
                        tbl_COMPUTER[nCount].COMPUTER_ID = "52" + ImportComSql.nComputer_ID.ToString("X").PadLeft(8, '0');
                        // 追加
                        Computer_UpdateData(nCount);
                        if (Computer_ExecInsertSql(nCount) != 1)
                        {
                            SysLog.Error("COMPUTER_NAME:[" + tbl_COMPUTER[nCount].COMPUTER_NAME + "]" + Properties.Resources.MSG_COMPUTER_CSV_INSERT_FAILED);
                            nResult = -2;
                            COMPUTER_INSERT_FailedCount++;
                        }
                        else
                        {
                            COMPUTER_INSERT_SuccessCount++;
                        }
                    }
                    else if (nNum == 1)
                    {
                        // Lookups run before the update so department, class, policy set and
                        // priority hold resolved values, not the text read from the input.
                        Computer_UpdateData(nCount);
                        Update_status = Computer_Update(tbl_COMPUTER[nCount]);
                        if (!Update_status)
                        {
                            SysLog.Error("COMPUTER_NAME:[" + tbl_COMPUTER[nCount].COMPUTER_NAME + "]" + Properties.Resources.MSG_COMPUTER_CSV_UPDATE_FAILED);
                            // This line is reached only when Update_status is false, so nResult is
                            // set to 0.
                            nResult = (Update_status) ? 1 : 0;
                            COMPUTER_UPDATE_FailedCount++;
                        }
                        else
                        {
                            COMPUTER_UPDATE_SuccessCount++;
                        }
                    }
                    else
                    {
                        SysLog.Error("COMPUTER_NAME:[" + tbl_COMPUTER[nCount].COMPUTER_NAME + "] " + Properties.Resources.MSG_COMPUTER_DB_DATA_ERROR);
                    }
                }
            }

            SysLog.Info("Computer_Update_Import OUT.");
            return nResult;
        }
        //*****************************************************************
        /// <summary>
        /// リストをクリア
        /// </summary>
        public static void Computer_Clean()
        {
            // Must be called between runs, because Computer_SetData appends to the list and the
            // counters keep adding up.
            COMPUTER_INSERT_SuccessCount    = 0;
            COMPUTER_INSERT_FailedCount     = 0;
            COMPUTER_UPDATE_SuccessCount    = 0;
            COMPUTER_UPDATE_FailedCount     = 0;
            COMPUTER_DELETE_SuccessCount    = 0;
            COMPUTER_DELETE_FailedCount     = 0;
            tbl_COMPUTER.Clear();
        }
        //*****************************************************************
        /// <summary>
        /// 成功したコンピュータ情報をログに出力
        /// </summary>
        public static	void Computer_ResultLog(int NewUpdataFlag)
        {
            // Flag 1 stands for a fresh import, which only inserts, so only the insert counts are
            // logged; any other value logs all six counters.
            if (NewUpdataFlag == 1)
            {
                SysLog.Info("「コンピュータ」新規成功件数：" + COMPUTER_INSERT_SuccessCount.ToString());
                SysLog.Info("「コンピュータ」新規失敗件数：" + COMPUTER_INSERT_FailedCount.ToString());
            }
            else
            {
                SysLog.Info("「コンピュータ」新規成功件数：" + COMPUTER_INSERT_SuccessCount.ToString());
                SysLog.Info("「コンピュータ」更新成功件数：" + COMPUTER_UPDATE_SuccessCount.ToString());
                SysLog.Info("「コンピュータ」削除成功件数：" + COMPUTER_DELETE_SuccessCount.ToString());
                SysLog.Info("「コンピュータ」新規失敗件数：" + COMPUTER_INSERT_FailedCount.ToString());
                SysLog.Info("「コンピュータ」更新失敗件数：" + COMPUTER_UPDATE_FailedCount.ToString());
                SysLog.Info("「コンピュータ」削除失敗件数：" + COMPUTER_DELETE_FailedCount.ToString());
            }
        }
    }
}
