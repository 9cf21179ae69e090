/*
 * Loads rows of class-to-member assignments into a shared static list, resolves their class and
 * member IDs, and writes them to BF_CLASS_USER_M, either as a full reload or as a per-row insert,
 * update or delete. CLASSUSER_SetData fills tbl_CLASSUSER; CLASSUSER_New_Import or
 * CLASSUSER_Update_Import then walks it from index 1, calling CLASSUSER_UpdateData to resolve IDs
 * before each insert or update. The list and six static counters are shared by every method.
 * CLASSUSER_ResultLog reports the counters, and CLASSUSER_Clean resets them and the list.
 * CLASSUSER_UpdateData pairs OrgImport.ClassList and MemberList with ImportClassSql.tbl_CLASS and
 * ImportMBRSql.tbl_MBR by index, so each pair must stay in the same order.
 */
using System;
using System.Text;
using OrgImport.Comm;
using System.Data;
using OrgImport.Properties;
using System.Collections.Generic;

namespace OrgImport
{
    /// <summary>
    /// One row of BF_CLASS_USER_M plus the fields needed to resolve it. CLASS_ID and MBR_UID are
    /// what get written; the code, name and import-flag fields drive the lookups.
    /// </summary>
    public class TBL_BF_CLASS_USER_M
    {
        #region variable

        /// <summary>
        /// Backs CLASS_ID and stays null until CLASSUSER_UpdateData or CLASSUSER_Get_UID fills it.
        /// </summary>
        private string class_uid;
        /// <summary>
        /// Holds the raw member code from the input until CLASSUSER_UpdateData replaces it with the
        /// resolved UID.
        /// </summary>
        private string mbr_uid;
        private string co_code;
        private string dep_code;
        private string dep_uid;
        private string class_name;
        private string mbr_code;
        private string import_flag;

        #endregion

        #region constructer

        public TBL_BF_CLASS_USER_M()
        {
        }

        public string CLASS_ID
        {
            set
            {
                class_uid = value;
            }
            get
            {
                return class_uid;
            }
        }

        public string MBR_UID
        {
            set
            {
                mbr_uid = value;
            }
            get
            {
                return mbr_uid;
            }
        }

        public string CO_CODE
        {
            set
            {
                co_code = value;
            }
            get
            {
                return co_code;
            }
        }

        public string DEP_CODE
        {
            set
            {
                dep_code = value;
            }
            get
            {
                return dep_code;
            }
        }

        public string DEP_UID
        {
            set
            {
                dep_uid = value;
            }
            get
            {
                return dep_uid;
            }
        }

        public string CLASS_NAME
        {
            set
            {
                class_name = value;
            }
            get
            {
                return class_name;
            }
        }

        public string MBR_CODE
        {
            set
            {
                mbr_code = value;
            }
            get
            {
                return mbr_code;
            }
        }

        public string IMPORT_FLAG
        {
            set
            {
                import_flag = value;
            }
            get
            {
                return import_flag;
            }
        }
        #endregion
    }

    public class ImportClassUserSql
    {
        /// <summary>
        /// Shared across all methods. SetData appends to it without clearing, and every loop over
        /// it starts at index 1, so entry 0 is never imported.
        /// </summary>
        public static List<TBL_BF_CLASS_USER_M> tbl_CLASSUSER = new List<TBL_BF_CLASS_USER_M>();

        /// <summary>
        /// The six counters are incremented by the import loops and reset only by CLASSUSER_Clean.
        /// </summary>
        public static int CLASSUSER_INSERT_SuccessCount = 0;

        public static int CLASSUSER_INSERT_FailedCount = 0;

        public static int CLASSUSER_UPDATE_SuccessCount = 0;

        public static int CLASSUSER_UPDATE_FailedCount = 0;

        public static int CLASSUSER_DELETE_SuccessCount = 0;

        public static int CLASSUSER_DELETE_FailedCount = 0;


        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Each inner list needs at least six columns. Column 0 is not read, and an empty or null
        /// flag in column 1 becomes "A". Column 5 goes into both MBR_CODE and MBR_UID, so MBR_UID
        /// holds the code until resolution replaces it. Always returns true.
        /// </summary>
        public static bool CLASSUSER_SetData(List<List<string>> CLASSUSERList)
        {
            SysLog.Info("CLASSUSER_SetData IN.");

            for (int i = 0; i < CLASSUSERList.Count; i++)
            {
                TBL_BF_CLASS_USER_M CLASSUSER = new TBL_BF_CLASS_USER_M();

                CLASSUSER.IMPORT_FLAG = ((CLASSUSERList[i][1] != null) && (CLASSUSERList[i][1] != "") ? CLASSUSERList[i][1] : "A");
                CLASSUSER.CO_CODE = CLASSUSERList[i][2];
                CLASSUSER.DEP_CODE = CLASSUSERList[i][3];
                CLASSUSER.CLASS_NAME = CLASSUSERList[i][4];
                CLASSUSER.MBR_CODE = CLASSUSERList[i][5];
                CLASSUSER.MBR_UID = CLASSUSERList[i][5];
                tbl_CLASSUSER.Add(CLASSUSER);
            }

            SysLog.Info("CLASSUSER_SetData OUT.");

            return true;
        }


        /// <summary>
        /// Resolves CLASS_ID and MBR_UID for one entry, in place. The first name match in the
        /// in-memory class list wins, and a database lookup is the fallback. Always returns true,
        /// so failures show up only as unresolved fields.
        /// </summary>
        public static bool CLASSUSER_UpdateData(int nNum)
        {
            SysLog.Info("CLASSUSER_UpdateData IN.");

            for (int i = 1; i < OrgImport.ClassList.Count; i++)
            {
                // Column 4 of ClassList is compared with the class name. The match index i is then
                // used on tbl_CLASS, which relies on both lists having the same order.
                if (OrgImport.ClassList[i][4] == tbl_CLASSUSER[nNum].CLASS_NAME)
                {
                    tbl_CLASSUSER[nNum].CLASS_ID = ImportClassSql.tbl_CLASS[i].CLASS_ID;
                    break;
                }
            }

            // Reached when no in-memory match set an ID. In the update path, CLASS_ID may already
            // hold the value copied from the database by CLASSUSER_Get_UID, and then this fallback
            // is skipped.
            if (tbl_CLASSUSER[nNum].CLASS_ID == null || tbl_CLASSUSER[nNum].CLASS_ID == "")
            {
                string class_uid = "";
                int ret = ImportClassSql.CLASS_Get_UID(tbl_CLASSUSER[nNum].DEP_CODE, tbl_CLASSUSER[nNum].CO_CODE, tbl_CLASSUSER[nNum].CLASS_NAME, ref class_uid);

                // When the lookup returns zero or less, CLASS_ID keeps its old value. If that
                // value is null, PadLeft throws in CLASSUSER_MakeInsertSql, which yields an empty
                // statement, and the row is counted as a failed insert.
                if (ret > 0)
                {
                    tbl_CLASSUSER[nNum].CLASS_ID = class_uid;
                }
            }

            for (int i = 1; i < OrgImport.MemberList.Count; i++)
            {
                // Matches column 3 of MemberList against the member code. With no match, MBR_UID
                // keeps the raw code copied in by SetData.
                if (OrgImport.MemberList[i][3] == tbl_CLASSUSER[nNum].MBR_CODE)
                {
                    tbl_CLASSUSER[nNum].MBR_UID = ImportMBRSql.tbl_MBR[i].MBR_UID;
                    break;
                }
            }

            SysLog.Info("CLASSUSER_UpdateData OUT.");

            return true;
        }


        /// <summary>
        /// Both IDs are left-padded with zeros to 10 characters, for example "123" becomes
        /// "0000000123". Longer values are left unchanged. Any exception is logged and an empty
        /// string is returned, which the executor treats as nothing to run.
        /// </summary>
        public static string CLASSUSER_MakeInsertSql(int nNum)
        {
            SysLog.Info("CLASSUSER_MakeInsertSql IN.");

            var sb = new StringBuilder();

            try
            {
                sb.AppendFormat("INSERT INTO " +
                                "BF_CLASS_USER_M ( CLASS_ID," +
                                "MBR_UID) " +
                                "VALUES ('{0}','{1}')"
                                , EscapeSql(tbl_CLASSUSER[nNum].CLASS_ID.PadLeft(10, '0'))
                                , EscapeSql(tbl_CLASSUSER[nNum].MBR_UID.PadLeft(10, '0'))
                                );
            }
            catch (System.Exception ex)
            {
                SysLog.Error(Resources.MSG_CLASSUSER_CSV_MAKE_SQL_FAILED + ex.Message);
            }

            SysLog.Info("CLASSUSER_MakeInsertSql OUT.");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the affected-row count from NonQuery, which is 1 for a successful single insert.
        /// It returns 0 for an empty statement or a general error, and -1 when the error message
        /// names the primary key. Callers count anything but 1 as a failed insert.
        /// </summary>
        public static int CLASSUSER_ExecInsertSql(int nNum)
        {
            SysLog.Info("CLASSUSER_ExecInsertSql IN.");

            int ret = 0;
            string sql = "";

            try
            {
                sql = CLASSUSER_MakeInsertSql(nNum);

                if (!String.IsNullOrEmpty(sql))
                {
                    SysLog.Info(sql);

                    ret = CAccessDB.NonQuery(sql);

                    if (ret >= 0)
                    {
                        SysLog.Info("[BF_CLASS_USER_M] INSERT 件数:"+ ret);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A message containing the primary-key constraint name marks a duplicate class and
                // member pair. It is logged with the class name and reported as -1 rather than 0.
                if (ex.Message.IndexOf("PK_BF_CLASS_USER_M") != -1)
                {
                    SysLog.Error("CLASS_NAME:[" + tbl_CLASSUSER[nNum].CLASS_NAME + "]" + Resources.MSG_CLASSUSER_CSV_INSERT_FAILED);
                    SysLog.Error(sql);
                    SysLog.Error(ex.Message);
                    ret = -1;
                }
                else
                {
                    SysLog.Error(sql);
                    SysLog.Error(ex.Message);
                    ret = 0;
                }
            }

            SysLog.Info("CLASSUSER_ExecInsertSql OUT.");

            return ret;
        }

        /// <summary>
        /// Removes every row with DELETE. Any non-negative count is success, so an already empty
        /// table (0 rows) still lets the full reload proceed.
        /// </summary>
        public static bool CLASSUSER_Truncate()
        {
            SysLog.Info("CLASSUSER_Truncate IN.");

            bool bRet = false;
            string sql = "";

            try
            {
                sql = "DELETE FROM BF_CLASS_USER_M";

                if (!String.IsNullOrEmpty(sql))
                {
                    int result = CAccessDB.NonQuery(sql);

                    if (result >= 0)
                    {
                        bRet = true;
                        SysLog.Info("[BF_CLASS_USER_M] TRUNCATE 件数:" + result);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Error(sql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASSUSER_Truncate OUT.");

            return bRet;
        }

        /// <summary>
        /// Looks for existing rows by padded MBR_CODE compared against the MBR_UID column, so it
        /// works before UpdateData has resolved the entry. On a match, the first row's CLASS_ID and
        /// MBR_UID overwrite the entry's fields. Returns the row count, or 0 when there is no row
        /// or the query fails.
        /// </summary>
        public static int CLASSUSER_Get_UID(TBL_BF_CLASS_USER_M tblCLASSUSER)
        {
            SysLog.Info("CLASSUSER_Get_UID IN.");

            var sb = new StringBuilder();
            DataSet ds = new DataSet();
            int ret = 0;

            try
            {
                sb.AppendFormat("SELECT " +
                                "CLASS_ID, MBR_UID FROM BF_CLASS_USER_M " +
                                "WHERE MBR_UID='{0}' "
                                , EscapeSql(tblCLASSUSER.MBR_CODE.PadLeft(10, '0'))
                                );
                ds = CAccessDB.Fill(sb.ToString());

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    ret = ds.Tables[0].Rows.Count;

                    tblCLASSUSER.CLASS_ID = ds.Tables[0].Rows[0]["CLASS_ID"].ToString();
                    tblCLASSUSER.MBR_UID = ds.Tables[0].Rows[0]["MBR_UID"].ToString();
                    ret = ds.Tables[0].Rows.Count;
                    SysLog.Info("[BF_CLASS_USER_M] SELECT 件数:" + ret.ToString());
                }
                else
                {
                    SysLog.Info("[BF_CLASS_USER_M] SELECT 件数:0");
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASSUSER_Get_UID OUT.");

            return ret;
        }

        /// <summary>
        /// Rewrites CLASS_ID for the row keyed by the entry's MBR_UID.
        /// </summary>
        public static bool CLASSUSER_Update(TBL_BF_CLASS_USER_M tblCLASSUSER)
        {
            SysLog.Info("CLASSUSER_Update IN.");

            bool bRet = false;
            var sb = new StringBuilder();

            try
            {
                // The current CLASS_ID is the starting value, and the lookup may replace it
                // through ref. CLASS_ID is padded with zeros here, as in the insert.
                string class_uid = tblCLASSUSER.CLASS_ID;
                ImportClassSql.CLASS_Get_UID(tblCLASSUSER.DEP_CODE, tblCLASSUSER.CO_CODE, tblCLASSUSER.CLASS_NAME, ref class_uid);

                sb.AppendFormat("UPDATE " +
                                "BF_CLASS_USER_M SET " +
                                " CLASS_ID='{0}' " +
                                " " +
                                "WHERE MBR_UID='{1}'"
                                , EscapeSql(class_uid.PadLeft(10, '0'))
                                , EscapeSql(tblCLASSUSER.MBR_UID.PadLeft(10, '0'))
                                );

                int result = CAccessDB.NonQuery(sb.ToString());

                // Unlike Delete, zero changed rows counts as failure here, so an UPDATE that
                // matches nothing is reported as failed.
                if (result > 0)
                {
                    bRet = true;
                    SysLog.Info("[BF_CLASS_USER_M] UPDATE 件数:" + result.ToString());
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASSUSER_Update OUT.");

            return bRet;
        }

        /// <summary>
        /// Deletes the row matching both IDs. In the update import these IDs come from
        /// CLASSUSER_Get_UID, so they are the stored values, and padding leaves 10-character values
        /// unchanged. A count of 0 still returns true.
        /// </summary>
        public static bool CLASSUSER_Delete(TBL_BF_CLASS_USER_M tblCLASSUSER)
        {
            SysLog.Info("CLASSUSER_Delete IN.");

            bool bRet = false;
            var sb = new StringBuilder();

            try
            {
                sb.AppendFormat("DELETE FROM " +
                                "BF_CLASS_USER_M " +
                                "WHERE " +
                                "CLASS_ID='{0}' " +
                                "AND " +
                                "MBR_UID='{1}' "
                                , EscapeSql(tblCLASSUSER.CLASS_ID.PadLeft(10, '0'))
                                , EscapeSql(tblCLASSUSER.MBR_UID.PadLeft(10, '0'))
                                );

                int result = CAccessDB.NonQuery(sb.ToString());

                if (result >= 0)
                {
                    bRet = true;
                    SysLog.Info("[BF_CLASS_USER_M] DELETE 件数:" + result.ToString());
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASSUSER_Delete OUT.");

            return bRet;
        }


        /// <summary>
        /// Full reload: clears the table, then inserts each entry from index 1 on. If the clear
        /// fails, nothing is inserted and -1 is returned. A failed row sets the result to -2
        /// without stopping the loop. Rollback runs only when an exception escapes.
        /// </summary>
        public static int CLASSUSER_New_Import()
        {
            SysLog.Info("CLASSUSER_New_Import IN.");

            int ret = 1;

            try
            {

                if (CLASSUSER_Truncate())
                {
                    for (int i = 1; i < tbl_CLASSUSER.Count; i++)
                    {
                        // Must run before the insert, because MakeInsertSql reads the resolved
                        // CLASS_ID and MBR_UID.
                        CLASSUSER_UpdateData(i);

                        // The helpers catch their own exceptions, so a failed row arrives here as
                        // a return value other than 1. It sets -2 and the loop carries on.
                        if (CLASSUSER_ExecInsertSql(i) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_CLASSUSER[i].MBR_CODE + "]" + Resources.MSG_CLASSUSER_CSV_INSERT_FAILED);
                            ret = -2;
                            CLASSUSER_INSERT_FailedCount++;
                            continue;
                        }
                        CLASSUSER_INSERT_SuccessCount++;
                    }
                }
                else
                {
                    ret = -1;
                }
            }
            catch (System.Exception ex)
            {
                CAccessDB.Rollback();
                SysLog.Error(ex.Message);

                ret = -1;
            }

            SysLog.Info("CLASSUSER_New_Import OUT.");

            return ret;
        }


        /// <summary>
        /// Handles each entry by its flag and by how many rows already exist for the member. For
        /// flag "2", exactly one existing row is deleted, more than one is logged as a data error,
        /// and none is skipped silently. For other numeric flags, no row means insert, one row
        /// means update, and more than one is logged. Non-numeric flags are ignored.
        /// </summary>
        public static int CLASSUSER_Update_Import()
        {
            SysLog.Info("CLASSUSER_Update_Import IN.");

            int ret = 1;

            for (int i = 1; i < tbl_CLASSUSER.Count; i++)
            {
                // Runs for every entry before the flag is checked, and when a row exists it
                // overwrites the entry's CLASS_ID and MBR_UID with the stored values.
                int GetUIDResult = CLASSUSER_Get_UID(tbl_CLASSUSER[i]);

                // Flag "2" is tested before the numeric check, so it always takes the delete
                // branch even if IsNum would accept it.
                if (tbl_CLASSUSER[i].IMPORT_FLAG == "2")
                {
                    if (GetUIDResult == 1)
                    {
                        if (CLASSUSER_Delete(tbl_CLASSUSER[i]))
                        {
                            CLASSUSER_DELETE_SuccessCount++;
                            continue;
                        }
                        // A failed delete is counted but leaves ret unchanged, so the method can
                        // still return 1.
                        CLASSUSER_DELETE_FailedCount++;
                        continue;
                    }
                    else if (GetUIDResult > 1)
                    {
                        SysLog.Error("MBR_CODE:[" + tbl_CLASSUSER[i].MBR_CODE + "] " + Resources.MSG_CLASSUSER_DB_DATA_ERROR);
                        continue;
                    }
                }
                else if (ImportComSql.IsNum(tbl_CLASSUSER[i].IMPORT_FLAG))
                {
                    if (GetUIDResult == 0)
                    {
                        // No existing row, so the path is the same as the full reload: resolve the
                        // IDs, then insert.
                        CLASSUSER_UpdateData(i);

                        if (CLASSUSER_ExecInsertSql(i) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_CLASSUSER[i].MBR_CODE + "]" + Resources.MSG_CLASSUSER_CSV_INSERT_FAILED);
                            ret = -2;
                            CLASSUSER_INSERT_FailedCount++;
                            continue;
                        }
                        CLASSUSER_INSERT_SuccessCount++;
                    }
                    else if (GetUIDResult == 1)
                    {
                        // CLASS_ID now holds the stored value, and UpdateData replaces it only
                        // when the class name matches in ClassList. CLASSUSER_Update then re-runs
                        // the class lookup on whatever value is left.
                        CLASSUSER_UpdateData(i);

                        bool bret = CLASSUSER_Update(tbl_CLASSUSER[i]);

                        if (!bret)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_CLASSUSER[i].MBR_CODE + "]" + Resources.MSG_CLASSUSER_CSV_UPDATE_FAILED);
                            // bret is false on this path, so ret becomes 0. A later failure
                            // overwrites an earlier one, so an insert failure (-2) followed by an
                            // update failure leaves 0.
                            ret = bret == true ? 1 : 0;
                            CLASSUSER_UPDATE_FailedCount++;
                            continue;
                        }
                        CLASSUSER_UPDATE_SuccessCount++;
                    }
                    else
                    {
                        // Reached for more than one existing row. The entry is logged as a data
                        // error and counted in none of the totals.
                        SysLog.Error("MBR_CODE:[" + tbl_CLASSUSER[i].MBR_CODE + "] " + Resources.MSG_CLASSUSER_DB_DATA_ERROR);
                        continue;
                    }
                }
            }
            SysLog.Info("CLASSUSER_Update_Import OUT.");

            return ret;
        }

        /// <summary>
        /// Call between runs. Without it, SetData keeps appending and the counters keep
        /// accumulating from the previous import.
        /// </summary>
        public static void CLASSUSER_Clean()
        {
            CLASSUSER_INSERT_SuccessCount = 0;
            CLASSUSER_INSERT_FailedCount = 0;
            CLASSUSER_UPDATE_SuccessCount = 0;
            CLASSUSER_UPDATE_FailedCount = 0;
            CLASSUSER_DELETE_SuccessCount = 0;
            CLASSUSER_DELETE_FailedCount = 0;

            tbl_CLASSUSER.Clear();
        }

        /// <summary>
        /// A flag of 1 logs only the insert counts, which fits the full reload. Any other value
        /// logs all six counters.
        /// </summary>
        public static void CLASSUSER_ResultLog(int NewUpdataFlag)
        {
            if (NewUpdataFlag == 1)
            {
                SysLog.Info("「クラスユーザーMaster」新規成功件数：" + CLASSUSER_INSERT_SuccessCount);
                SysLog.Info("「クラスユーザーMaster」新規失敗件数：" + CLASSUSER_INSERT_FailedCount);
            }
            else
            {
                SysLog.Info("「クラスユーザーMaster」新規成功件数：" + CLASSUSER_INSERT_SuccessCount);
                SysLog.Info("「クラスユーザーMaster」更新成功件数：" + CLASSUSER_UPDATE_SuccessCount);
                SysLog.Info("「クラスユーザーMaster」削除成功件数：" + CLASSUSER_DELETE_SuccessCount);
                SysLog.Info("「クラスユーザーMaster」新規失敗件数：" + CLASSUSER_INSERT_FailedCount);
                SysLog.Info("「クラスユーザーMaster」更新失敗件数：" + CLASSUSER_UPDATE_FailedCount);
                SysLog.Info("「クラスユーザーMaster」削除失敗件数：" + CLASSUSER_DELETE_FailedCount);
            }
        }
    }
}
