/*
 * Loads policy rows from a list of string lists into the static list tbl_POL, then writes them to
 * the BF_PLICY_M table and its parent table BF_PLICYSET_M in one of two modes. A new import
 * empties both tables and inserts every row. An update import looks up each row and, depending on
 * its import flag and what the lookup found, inserts, updates or deletes it. Callers are expected
 * to run POL_Clean, then POL_SetData, then POL_New_Import or POL_Update_Import, then
 * POL_ResultLog, because the import methods index tbl_POL and add to the static counters that the
 * result log prints. Both import loops start at index 1, so the first staged row is never written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OrgImport.Comm;
using System.Data;
using System.Windows.Forms;
using OrgImport.Properties;

namespace OrgImport
{
    /// <summary>
    /// All state is static, so every caller shares one staged list and one set of counters, and
    /// runs must not overlap.
    /// </summary>
    public class ImportPOLSql
    {
        /// <summary>
        /// Filled by POL_SetData and emptied only by POL_Clean; POL_UpdateData and the lookups also
        /// write POLICYSET_ID back into these entries.
        /// </summary>
        public static List<TBL_BF_PLICY_M> tbl_POL = new List<TBL_BF_PLICY_M>();
        /// <summary>
        /// Starts at 1; within this class only POL_Update_Import assigns it, always to 2, and
        /// POL_Clean does not reset it.
        /// </summary>
        public static int NEW_MODE = 1; //2：更新一覧取込(１：新規一覧取込)
        /// <summary>
        /// These counters are incremented by the import loops, zeroed by POL_Clean and read by
        /// POL_ResultLog. Because of that, they add up across runs unless POL_Clean is called in
        /// between.
        /// </summary>
        public static int POL_INSERT_SuccessCount = 0;
        public static int POL_INSERT_FailedCount = 0;
        public static int POL_UPDATE_SuccessCount = 0;
        public static int POL_UPDATE_FailedCount = 0;
        public static int POL_DELETE_SuccessCount = 0;
        public static int POL_DELETE_FailedCount = 0;

        /// <summary>
        /// List → Classの値セット
        /// </summary>
        public static bool POL_SetData(List<List<string>> PolicyList)
        {
            // Column 0 of each inner list is never read; columns 1 to 4 map to flag, set name,
            // product ID and file name. Each inner list therefore needs at least five entries, or
            // indexing throws. Rows are appended without clearing, and the method always returns
            // true.
            SysLog.Info("POL_SetData IN.");
            for (int j = 0; j < PolicyList.Count; j++)
            {
                TBL_BF_PLICY_M tbl_pol = new TBL_BF_PLICY_M();
                //--------------------------取込フラグ
                tbl_pol.IMPORT_FLAG = (PolicyList[j][1] == null || PolicyList[j][1] == "") ? "A" : PolicyList[j][1];
                //--------------------------ﾎﾟﾘｼｰｾｯﾄ名
                tbl_pol.POLICYSET_NAME = PolicyList[j][2];
                //--------------------------ﾌｧｲﾙ名
                tbl_pol.FILE_NAME = PolicyList[j][4];
                //--------------------------ﾌﾟﾛﾀﾞｸﾄID
                tbl_pol.PRODUCT_ID = PolicyList[j][3];

                //--------------------------項目セット
                tbl_POL.Add(tbl_pol);
            }
            SysLog.Info("POL_SetData OUT.");
            return true;
        }

        /// <summary>
        /// データ項目更新　－　表示用
        /// </summary>
        public static bool POL_UpdateData(int nNum)
        {
            // Fills POLICYSET_ID for row nNum, creating the policy set when the name is not yet
            // known. The code treats "0" from BF_PLICYSET_M_Get_ID as "not found". As a side
            // effect, it replaces the shared cache ImportComSql.tbl_POLSET. It returns true even
            // when the insert fails; in that case POLICYSET_ID keeps whatever value it had before.
            SysLog.Info("POL_UpdateData IN.");
            //--------- BF_PLICYSET_MのIDを確認
            string POLICYDATE_ID = ImportComSql.BF_PLICYSET_M_Get_ID(tbl_POL[nNum].POLICYSET_NAME);
            if (POLICYDATE_ID == "0")
            {
                //--------- BF_PLICYSET_M Insert
                if (ImportComSql.BF_PLICYSET_M_Insert(tbl_POL[nNum].POLICYSET_NAME))
                {
                    //--------- BF_PLICYSET_M 再取得
                    ImportComSql.tbl_POLSET = ImportComSql.BF_PLICYSET_M_Select();
                    // Takes the first cached set whose name matches exactly. If none matches,
                    // POLICYSET_ID is left unchanged.
                    for (int i = 0; i < ImportComSql.tbl_POLSET.Count; i++)
                    {
                        if (ImportComSql.tbl_POLSET[i].POLICYSET_NAME == tbl_POL[nNum].POLICYSET_NAME)
                        {
                            tbl_POL[nNum].POLICYSET_ID = ImportComSql.tbl_POLSET[i].POLICYSET_ID;
                            break;
                        }
                    }
                }
            }
            else
            {
                tbl_POL[nNum].POLICYSET_ID = POLICYDATE_ID;
            }
            SysLog.Info("POL_UpdateData OUT.");
            return true;
        }

        /// <summary>
        /// SQL作成（新規一覧取込用）
        /// </summary>
        public static string POL_MakeInsertSql(int nNum)
        {
            SysLog.Info("POL_MakeInsertSql IN.");

            StringBuilder sb = new StringBuilder();

            try
            {
                //プロダクトID,ファイル名 =NULLの場合はデフォルト値セット
                string PRODUCT_ID = "";
                // An empty product ID becomes the literal 2. Otherwise int.Parse normalises it, so
                // "007" becomes 7. A non-numeric ID throws before anything is appended, so the
                // method returns an empty string.
                PRODUCT_ID = (string.IsNullOrEmpty(tbl_POL[nNum].PRODUCT_ID)) == true ? "2" : int.Parse(tbl_POL[nNum].PRODUCT_ID).ToString();
                string FILE_NAME = "";
                // An empty file name is written as the unquoted number 2. Any other file name is
                // quoted with its quotes doubled, so a'b.xml becomes 'a''b.xml'.
                FILE_NAME = (string.IsNullOrEmpty(tbl_POL[nNum].FILE_NAME)) == true ? "2" : "'" + SqlEscape(tbl_POL[nNum].FILE_NAME) + "'";

                //プロダクトID,ファイル名可変パラメータ対応　2015/3/2
                sb.AppendFormat("INSERT INTO BF_PLICY_M ( POLICYSET_ID ,PRODUCT_ID ,FILE_NAME ) VALUES ({0},{1},{2})", 
                            Convert.ToInt32(tbl_POL[nNum].POLICYSET_ID), PRODUCT_ID, FILE_NAME);                
            }
            catch (Exception ex)
            {
                // After a logged failure the builder is still empty. POL_ExecInsertSql then skips
                // execution and returns 0, which callers count as a failed insert.
                SysLog.Error(Resources.MSG_POLICY_CSV_MAKE_SQL_FAILED + ex.Message);
            }
            SysLog.Info("POL_MakeInsertSql OUT.");
            return sb.ToString();
        }

        /// <summary>
        /// SQL実行 － INSERT
        /// </summary>
        public static int POL_ExecInsertSql(int nNum)
        {
            // Returns the affected-row count from NonQuery, so a successful single insert returns
            // 1, which is what both import loops require. A primary-key violation returns -1, and
            // an empty SQL string or any other error returns 0.
            SysLog.Info("POL_ExecInsertSql IN.");
            int nRet = 0;
            string sql = "";

            try
            {
                sql = POL_MakeInsertSql(nNum);
                if (!string.IsNullOrEmpty(sql))
                {
                    nRet = CAccessDB.NonQuery(sql);
                    if (nRet >= 0)
                    {
                        SysLog.Info("[BF_PLICY_M] INSERT 件数:" + nRet.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                //--------プライマリキー違反の場合
                if (ex.Message.IndexOf("PK_BF_PLICY_M") != -1)
                {
                    SysLog.Error("POLICYSET_NAME:[" + tbl_POL[nNum].POLICYSET_NAME + "]" + Resources.MSG_POLICY_CSV_INSERT_FAILED);
                    SysLog.Info(sql);
                    SysLog.Error(ex.Message);
                    nRet = -1;
                }
                else
                {
                    SysLog.Info(sql);
                    SysLog.Error(ex.Message);
                    nRet = 0;
                }
            }

            SysLog.Info("POL_ExecInsertSql OUT.");
            return nRet;
        }

        /// <summary>
        /// テーブル初期化
        /// </summary>
        public static bool POL_Truncate()
        {
            SysLog.Info("POL_Truncate IN.");
            bool ret = false;
            string sql = "";

            try
            {
                sql = "DELETE FROM BF_PLICY_M";
                // If this first delete throws, the second delete never runs and the method returns
                // false. Affected-row counts are ignored, so empty tables still count as success.
                CAccessDB.NonQuery(sql);

                //-------------- BF_PLICYSET_MはBF_PLICY_MのFKになっているので
                //-------------- BF_PLICY_Mの後にDelete文を発行する
                sql = "DELETE FROM BF_PLICYSET_M";
                CAccessDB.NonQuery(sql);
                
                ret = true;
            }
            catch (Exception ex)
            {
                SysLog.Info(sql);
                SysLog.Error(ex.Message);
            }
            SysLog.Info("POL_Truncate OUT.");
            return ret;
        }

        /// <summary>
        /// ﾎﾟﾘｼｰｾｯﾄIDを取得
        /// </summary>
        public static int POL_Get_POLICYSET_ID(TBL_BF_PLICY_M tblPOL , ref string POLICYSET_ID, ref string PRODUCT_ID, ref string FILE_NAME)
        {
            // Two-stage lookup. It returns 0 when the set name is not found, leaving all ref
            // values untouched. Otherwise it returns the row count of the first query and sets
            // POLICYSET_ID. If a BF_PLICY_M row also matches the ID, product and file, it returns
            // that query's count and fills PRODUCT_ID and FILE_NAME. POL_Update_Import tells "set
            // only" from "full match" by whether PRODUCT_ID is still "".
            SysLog.Info("POL_Get_POLICYSET_ID IN.");

            StringBuilder sb = new StringBuilder();
            DataSet ds = new DataSet();
            int ret = 0;

            try
            {

                //==============================================
                // POLICYSET_IDを取得する
                //==============================================
                sb.AppendFormat("SELECT POLICYSET_ID FROM BF_PLICYSET_M WHERE POLICYSET_NAME='{0}' ", SqlEscape(tblPOL.POLICYSET_NAME));
                ds = CAccessDB.Fill(sb.ToString());

                //SELECT結果が０件以上ある場合はPOLICYSET_IDを返却する
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    POLICYSET_ID = ds.Tables[0].Rows[0]["POLICYSET_ID"].ToString();
                    // With duplicate set names this is 2 or more. It stays that way if the second
                    // query finds nothing, and POL_Update_Import logs that as a data error.
                    ret = ds.Tables[0].Rows.Count;


                    //==============================================
                    // PRODUCT_ID, FILE_NAMEを取得する
                    //==============================================
                    sb.Clear();
                    ds.Clear();
                    sb.AppendFormat("SELECT PRODUCT_ID, FILE_NAME FROM BF_PLICY_M WHERE POLICYSET_ID={0} AND PRODUCT_ID={1} AND FILE_NAME = '{2}'",
                                    POLICYSET_ID, int.Parse(tblPOL.PRODUCT_ID), SqlEscape(tblPOL.FILE_NAME));
                    ds = CAccessDB.Fill(sb.ToString());

                    //SELECT結果が０件以上ある場合は結果をセットする
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        PRODUCT_ID = ds.Tables[0].Rows[0]["PRODUCT_ID"].ToString();
                        FILE_NAME = ds.Tables[0].Rows[0]["FILE_NAME"].ToString();
                        ret = ds.Tables[0].Rows.Count;
                        SysLog.Info("[BF_PLICY_M] SELECT 件数:" + ret.ToString());
                    }
                    else
                    {
                        SysLog.Info("[BF_PLICY_M] SELECT 件数:0");
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }
            SysLog.Info("POL_Get_POLICYSET_ID OUT.");
            return ret;
        }

        /// <summary>
        /// ﾎﾟﾘｼｰｾｯﾄIDを取得
        /// </summary>
        /// <param name="POLICYSET_NAME"></param>
        public static int POL_Get_POLICYSET_ID_BY_POLICYSET_NAME(string POLICYSET_NAME, ref string POLICYSET_ID)
        {
            // Only the set-name half of POL_Get_POLICYSET_ID. It returns the row count and leaves
            // POLICYSET_ID unchanged when nothing matches.
            SysLog.Info("POL_Get_POLICYSET_ID_BY_POLICYSET_NAME IN.");

            StringBuilder sb = new StringBuilder();
            DataSet ds = new DataSet();
            int ret = 0;

            try
            {

                //==============================================
                // POLICYSET_IDを取得する
                //==============================================
                sb.AppendFormat("SELECT POLICYSET_ID FROM BF_PLICYSET_M WHERE POLICYSET_NAME='{0}' ", SqlEscape(POLICYSET_NAME));
                ds = CAccessDB.Fill(sb.ToString());

                //SELECT結果が０件以上ある場合はPOLICYSET_IDを返却する
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    POLICYSET_ID = ds.Tables[0].Rows[0]["POLICYSET_ID"].ToString();
                    ret = ds.Tables[0].Rows.Count;
                    SysLog.Info("[BF_PLICY_M] SELECT 件数:" + ret.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }
            SysLog.Info("POL_Get_POLICYSET_ID_BY_POLICYSET_NAME OUT.");
            return ret;
        }

        /// <summary>
        /// ﾎﾟﾘｼｰｾｯﾄ.ﾌﾟﾛﾀﾞｸﾄIDを更新
        /// </summary>
        public static bool POL_Update(TBL_BF_PLICY_M tblPOL, string PRODUCT_ID, string FILE_NAME)
        {
            SysLog.Info("POL_Update IN.");
            bool ret = false;

            StringBuilder sb = new StringBuilder();

            try
            {
                // The WHERE clause finds the row by this entry's current POLICYSET_ID, product and
                // file name, and the SET clause writes the values passed in. Both product IDs go
                // through int.Parse, so a non-numeric one ends in the catch and returns false.
                sb.AppendFormat("UPDATE BF_PLICY_M SET " +
                                " PRODUCT_ID={0} " +
                                ",FILE_NAME='{1}' " +
                                " WHERE POLICYSET_ID={2} AND PRODUCT_ID={3} AND FILE_NAME='{4}' ",
                                int.Parse(PRODUCT_ID), SqlEscape(FILE_NAME), tblPOL.POLICYSET_ID, int.Parse(tblPOL.PRODUCT_ID), SqlEscape(tblPOL.FILE_NAME));

                int uRet = 0;
                uRet = CAccessDB.NonQuery(sb.ToString());
                // Returns true only when at least one row changed. Zero matches or an exception
                // both give false.
                if (uRet > 0)
                {
                    ret = true;
                    SysLog.Info("[BF_PLICY_M] UPDATE 件数:" + uRet.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }
            SysLog.Info("POL_Update OUT.");
            return ret;
        }

        /// <summary>
        /// ﾎﾟﾘｼｰを削除
        /// </summary>
        public static bool POL_Delete(TBL_BF_PLICY_M tblPOL, string PRODUCT_ID, string FILE_NAME)
        {
            SysLog.Info("POL_Delete IN.");
            bool ret = false;

            StringBuilder sb = new StringBuilder();

            try
            {
                //--------------------- PRODUCT_ID、FILE_NAMEが見つからなければSKIP
                sb.AppendFormat("DELETE FROM BF_PLICY_M WHERE POLICYSET_ID={0} AND PRODUCT_ID={1} AND FILE_NAME='{2}' ",
                                                                tblPOL.POLICYSET_ID, PRODUCT_ID, SqlEscape(FILE_NAME));

                // The product ID is placed in the SQL without parsing, so it must already be
                // numeric, as it is when read back from the database. If zero rows are deleted,
                // the method returns false and the set is left alone.
                if (CAccessDB.NonQuery(sb.ToString()) > 0)
                {
                    //--------------------- BF_PLICY_MにPOLICYSET_IDが見つからなければBF_POLICYSET_Mから削除する
                    sb.Clear();
                    // The set row is removed only when no BF_PLICY_M row still refers to it. Any
                    // non-negative count gives true, so keeping the set is still success.
                    sb.AppendFormat("DELETE FROM BF_PLICYSET_M WHERE POLICYSET_ID={0} AND NOT EXISTS (SELECT POLICYSET_ID FROM  BF_PLICY_M WHERE POLICYSET_ID={1})",
                                                                tblPOL.POLICYSET_ID, tblPOL.POLICYSET_ID);
                    int nRet = 0;
                    nRet = CAccessDB.NonQuery(sb.ToString());
                    if (nRet >= 0)
                    {
                        ret = true;
                        SysLog.Info("[BF_PLICY_M] DELETE 件数:" + nRet.ToString());
                    }
                }
                else
                    ret = false;
            }
            catch (Exception ex)
            {
                SysLog.Info(sb.ToString());
                SysLog.Error(ex.Message);
            }
            SysLog.Info("POL_Delete OUT.");
            return ret;
        }

        /// <summary>
        /// ポリシー一覧新規取込　処理
        /// </summary>
        public static int POL_New_Import()
        {
            // Returns 1 when every row inserted, -2 when any row failed (the loop carries on), and
            // -1 when truncation failed or an exception escaped. POL_UpdateData runs for each row,
            // so the first row with a new set name creates the set and later rows reuse it.
            SysLog.Info("POL_New_Import IN.");
            int ret = 1;

            try
            {
                if (POL_Truncate())
                {
                    // Starts at 1, so tbl_POL[0] is never imported.
                    for (int i = 1; i < tbl_POL.Count; i++)
                    {
                        POL_UpdateData(i);

                        if (POL_ExecInsertSql(i) != 1)
                        {
                            ret = -2;
                            SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "]" + Resources.MSG_POLICY_CSV_IMPORT_FAILED);
                            POL_INSERT_FailedCount++;
                            continue;
                        }
                        else
                        {
                            POL_INSERT_SuccessCount++;
                        }
                    }
                }
                else
                {
                    ret = -1;
                }
            }
            catch (Exception ex)
            {
                // Failed row inserts do not come through here, because they are counted and the
                // loop goes on. Only exceptions that escape the loop cause the rollback; they also
                // return -1.
                CAccessDB.Rollback();
                SysLog.Error(ex.Message);
                ret = -1;
            }
            SysLog.Info("POL_New_Import OUT.");
            return ret;
        }

        /// <summary>
        /// ポリシー一覧更新取込　処理
        /// </summary>
        public static int POL_Update_Import()
        {
            // Also starts at index 1. Flag "2" requests a delete. Any other flag is acted on only
            // when ImportComSql.IsNum accepts it. ret starts at 1; an insert failure sets -2 and
            // an update failure sets 0. A later success never restores it, so the last failure
            // decides: an insert failure followed by an update failure returns 0. Delete failures
            // and data errors only log or count.
            SysLog.Info("POL_Update_Import IN.");
            NEW_MODE = 2;
            int ret = 1;

            for (int i = 1; i < tbl_POL.Count; i++)
            {
                string POLICYSET_ID = "";
                string PRODUCT_ID = "";
                string FILE_NAME = "";
                int nRet = POL_Get_POLICYSET_ID(tbl_POL[i], ref POLICYSET_ID, ref PRODUCT_ID, ref FILE_NAME);
                if (nRet > 0 && POLICYSET_ID != "")
                {
                    // The copy is needed because the set-only insert branch, POL_Update and
                    // POL_Delete all read POLICYSET_ID from the entry, not from the local
                    // variable.
                    tbl_POL[i].POLICYSET_ID = POLICYSET_ID;
                }

                if (tbl_POL[i].IMPORT_FLAG == "2")
                {
                    // A delete needs exactly one full match. A flag-2 row whose set or policy row
                    // was not found gets neither a log entry nor a count.
                    if (nRet == 1 && POLICYSET_ID != "" && PRODUCT_ID != "" && FILE_NAME != "")
                    {
                        //-------------- 取込フラグ=2 かつ POL_IDが1件ヒットした場合はDeleteとする
                        if (POL_Delete(tbl_POL[i], PRODUCT_ID, FILE_NAME))
                        {
                            POL_DELETE_SuccessCount++;
                        }
                        else
                        {
                            POL_DELETE_FailedCount++;
                        }
                    }
                    else if (nRet > 1)
                    {
                        SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "] " + Resources.MSG_POLICY_DB_DATA_ERROR);
                    }
                }
                else
                {
                    if (ImportComSql.IsNum(tbl_POL[i].IMPORT_FLAG))
                    {
                        // The set name was not found (or the first query failed), so
                        // POL_UpdateData creates the set before the insert.
                        if (nRet == 0 && POLICYSET_ID == "" && PRODUCT_ID == "" && FILE_NAME == "")
                        {
                            //-------------- BF_PLICY_MにPOLICYSET_IDがヒットしなかった場合はINSERTする
                            POL_UpdateData(i);
                            if (POL_ExecInsertSql(i) != 1)
                            {
                                ret = -2;
                                SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "]" + Resources.MSG_POLICY_CSV_IMPORT_FAILED);
                                POL_INSERT_FailedCount++;
                                continue;
                            }
                            else
                            {
                                POL_INSERT_SuccessCount++;
                            }
                        }
                        else if (nRet == 1 && POLICYSET_ID != "" && PRODUCT_ID == "" && FILE_NAME == "")
                        {
                            //-------------- BF_PLICY_MにPOLICYSET_IDがヒットしてPRODUCT_IDがヒットしなかった場合はINSERTする
                            if (POL_ExecInsertSql(i) != 1)
                            {
                                ret = -2;
                                SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "]" + Resources.MSG_POLICY_CSV_IMPORT_FAILED);
                                POL_INSERT_FailedCount++;
                                continue;
                            }
                            else
                            {
                                POL_INSERT_SuccessCount++;
                            }
                        }
                        else if (nRet == 1 && POLICYSET_ID != "" && PRODUCT_ID != "" && FILE_NAME != "")
                        {
                            //-------------- POL_IDが1件ヒットした場合はUpdateとする
                            bool uRet = POL_Update(tbl_POL[i], PRODUCT_ID, FILE_NAME);
                            if (!uRet)
                            {
                                SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "]" + Resources.MSG_POLICY_CSV_UPDATE_FAILED);
                                // uRet is always false here, so ret becomes 0.
                                ret = uRet ? 1 : 0;
                                POL_UPDATE_FailedCount++;
                                continue;
                            }
                            else
                            {
                                POL_UPDATE_SuccessCount++;
                            }
                        }
                        else
                        {
                            // Reached for duplicate set names (nRet above 1) and for any other mix
                            // of found and empty values. The row is only logged, not counted.
                            SysLog.Error("POLICYSET_NAME:[" + tbl_POL[i].POLICYSET_NAME + "] " + Resources.MSG_POLICY_DB_DATA_ERROR);
                        }
                    }
                }
            }
            SysLog.Info("POL_Update_Import OUT.");
            return ret;
        }

        /// <summary>
        /// インポート用データ初期化
        /// </summary>
        public static void POL_Clean()
        {
            // Resets the six counters and the staged rows before a new run. NEW_MODE is left as it
            // is.
            POL_INSERT_SuccessCount=0;
            POL_INSERT_FailedCount=0;
            POL_UPDATE_SuccessCount=0;
            POL_UPDATE_FailedCount=0;
            POL_DELETE_SuccessCount=0;
            POL_DELETE_FailedCount=0;

            tbl_POL.Clear();
        }

        /// <summary>
        /// 処理結果をログに出力する
        /// </summary>
        public static void POL_ResultLog(int NewUpdataFlag)
        {
            // A flag of 1 prints only the insert counts. Any other value prints all six counters.
            if (NewUpdataFlag == 1)
            {
                //---------------------------新規一覧取込
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」新規成功件数：" + POL_INSERT_SuccessCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」新規失敗件数：" + POL_INSERT_FailedCount.ToString());
            }
            else
            {
                //---------------------------更新一覧取込
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」新規成功件数：" + POL_INSERT_SuccessCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」更新成功件数：" + POL_UPDATE_SuccessCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」削除成功件数：" + POL_DELETE_SuccessCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」新規失敗件数：" + POL_INSERT_FailedCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」更新失敗件数：" + POL_UPDATE_FailedCount.ToString());
                SysLog.Info("「ﾎﾟﾘｼｰｾｯﾄ」削除失敗件数：" + POL_DELETE_FailedCount.ToString());
            }
        }

        /// <summary>
        /// SQL文字列リテラル用エスケープ
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil. Null is passed through, and
            // AppendFormat writes a null argument as empty text, so a null file name ends up as
            // ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
