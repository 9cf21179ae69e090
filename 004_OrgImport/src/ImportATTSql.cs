/*
 * Imports affiliation rows (member, department and company) from parsed CSV lists into the
 * US_ATTACHED_M table, using SQL built as strings. ATT_SetData copies the rows into the static
 * list tbl_ATT. ATT_UpdateData then fills one row's department, member and company IDs and names
 * from lookups held by ImportDeptSql, OrgImport.MemberList, ImportMBRSql and ImportComSql.
 * ATT_New_Import empties the table and inserts every row, while ATT_Update_Import checks each row
 * against the database and deletes, inserts or updates it according to its flag. Both record
 * outcomes in static counters that ATT_ResultLog prints and ATT_Clean resets, so ATT_Clean must
 * run between imports or rows and counts from an earlier run carry over.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Collections.Generic;

namespace OrgImport
{
    /// <summary>
    /// Every member is static and shares tbl_ATT and the counters, so the class holds the data of
    /// one import at a time.
    /// </summary>
    public class ImportATTSql
    {
        /// <summary>
        /// Holds one entry per CSV row in input order. Index 0 is filled like any other row, but
        /// both import loops start at index 1.
        /// </summary>
        public static List<TBL_US_ATTACHED_M> tbl_ATT = new List<TBL_US_ATTACHED_M>();

        /// <summary>
        /// These counters are raised per row by ATT_New_Import and ATT_Update_Import, printed by
        /// ATT_ResultLog and reset only by ATT_Clean.
        /// </summary>
        public static int ATT_INSERT_SuccessCount = 0;
        public static int ATT_INSERT_FailedCount = 0;
        public static int ATT_UPDATE_SuccessCount = 0;
        public static int ATT_UPDATE_FailedCount = 0;
        public static int ATT_DELETE_SuccessCount = 0;
        public static int ATT_DELETE_FailedCount = 0;

        /// <summary>
        /// SQL文字列リテラル用に単一引用符をエスケープする
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>エスケープ後の値</returns>
        private static string EscapeSql(string value)
        {
            // Doubling each quote keeps a value such as a'b inside its quoted literal as a''b.
            // Null passes through, and String.Format then writes it as an empty string, so a null
            // name is stored as ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// ファイル一覧からデータセット（［所属Master］テーブル）に保存する。
        /// </summary>
        /// <param name="ATTList">ファイル一覧</param>
        public static bool ATT_SetData(List<List<string>> ATTList)
        {
            //ログ出力
            SysLog.Info("ATT_SetData IN.");

            // The company list is fetched once here so that ATT_UpdateData can match rows against
            // it without querying again, which means this method must run before ATT_UpdateData.
            ImportComSql.tbl_Company = ImportComSql.US_COMPANY_M_Select();  //会社Masterを一括パッチ

            //所属テーブルにCSVデータ格納
            for (int i = 0; i < ATTList.Count; i++)
            {
                // Rows are appended to tbl_ATT rather than replacing it. Column 0 of each CSV row
                // is not read.
                TBL_US_ATTACHED_M tmpAtt = new TBL_US_ATTACHED_M();

                // An empty or null flag becomes "A".
                tmpAtt.IMPORT_FLAG = ((ATTList[i][1] == null) || (ATTList[i][1].Equals(string.Empty))) ? "A" : ATTList[i][1];// 状態区分③
                tmpAtt.CO_CODE = ATTList[i][2];     //会社コード
                // CO_UID and MBR_UID start as copies of the codes. ATT_UpdateData replaces them
                // with real IDs when a lookup succeeds; otherwise the code stays on as the ID.
                tmpAtt.CO_UID = ATTList[i][2];      //会社コード = 会社ID
                tmpAtt.DEP_CODE = ATTList[i][3];    //部署コード
                tmpAtt.MBR_CODE = ATTList[i][4];     //社員コード
                tmpAtt.MBR_UID = ATTList[i][4];     //社員コード = 社員ID

                // 所属Masterリストに追加
                tbl_ATT.Add(tmpAtt);
            }

            //ログ出力
            SysLog.Info("ATT_SetData OUT.");

            return true;
        }

        /// <summary>
        /// ［所属Master］テーブルに格納したデータのパッチ
        /// </summary>
        /// <param name="nNum">取り込むデータ配列の番号</param>
        public static bool ATT_UpdateData(int nNum)
        {
            //ログ出力
            SysLog.Info("ATT_UpdateData IN.");

            string DEP_UID = "";		// 部署ID
            string DEP_NAME = "";	    // 部署名
            string DEP_ALIAS = "";	    // 部署名省略
            ImportDeptSql.Dept_Info_By_DEP_CODE(tbl_ATT[nNum].DEP_CODE, ref DEP_UID, ref DEP_NAME, ref DEP_ALIAS);
            if (DEP_UID != "")
            {
                tbl_ATT[nNum].DEP_UID = DEP_UID; //部署コード = 部署ID
                tbl_ATT[nNum].DEP_NAME = DEP_NAME; //部署名
                tbl_ATT[nNum].DEP_ALIAS = DEP_ALIAS; //部署名省略
            }
            else
            {
                // When the department lookup yields no ID, the code itself becomes the ID, and the
                // name and alias keep whatever the row already held.
                tbl_ATT[nNum].DEP_UID = tbl_ATT[nNum].DEP_CODE; //部署コード = 部署ID
            }

            // The loop starts at 1 and reads ImportMBRSql.tbl_MBR at the same index as the
            // matching MemberList row, so the two lists must stay aligned row for row. With no
            // match, MBR_UID and MBR_NAME keep their earlier values.
            for (int i = 1; i < OrgImport.MemberList.Count; i++)
            {
                if (OrgImport.MemberList[i][3] == tbl_ATT[nNum].MBR_CODE)
                {
                    tbl_ATT[nNum].MBR_UID = ImportMBRSql.tbl_MBR[i].MBR_UID;
                    tbl_ATT[nNum].MBR_NAME = ImportMBRSql.tbl_MBR[i].MBR_NAME;
                    break;
                }
            }

            for (int i = 0; i < ImportComSql.tbl_Company.Count; i++)
            {
                // Either the code padded to ten digits or the raw code matches. For example, CSV
                // code 123 finds a master row stored as 0000000123 as well as one stored as 123,
                // and the first match wins. With no match, CO_UID stays equal to the code.
                if (ImportComSql.tbl_Company[i].CO_CODE == tbl_ATT[nNum].CO_CODE.PadLeft(10, '0') ||
                    ImportComSql.tbl_Company[i].CO_CODE == tbl_ATT[nNum].CO_CODE)
                {
                    tbl_ATT[nNum].CO_UID = ImportComSql.tbl_Company[i].CO_UID;
                    tbl_ATT[nNum].CO_NAME = ImportComSql.tbl_Company[i].CO_NAME;
                    break;
                }
            }

            //ログ出力
            SysLog.Info("ATT_UpdateData OUT.");

            // Always true; failed lookups only leave fields as they were.
            return true;
        }

        /// <summary>
        /// ［所属Master］テーブルのINSERT文を生成する
        /// </summary>
        /// <returns>INSERT文</returns>
        public static String ATT_MakeInsertSql(int nNum)
        {
            //ログ出力
            SysLog.Info("ATT_MakeInsertSql IN.");

            StringBuilder sqlSb = new StringBuilder();
            try
            {
                // DEP_UID, CO_UID and MBR_UID are left-padded with zeros to ten characters, so
                // member ID 45 becomes 0000000045, matching the padded keys used by ATT_Get_UID,
                // ATT_Update and ATT_Delete. If any of these three is null, PadLeft throws before
                // anything is appended, so the catch leaves the builder empty and an empty string
                // is returned.
                sqlSb.AppendFormat("INSERT INTO US_ATTACHED_M ( DEP_UID ,CO_CODE ,CO_UID ,DEP_CODE ,MBR_UID ,MBR_NAME ,DEP_NAME ,DEP_ALIAS ,CO_NAME ) VALUES ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",  //更新
                                                    EscapeSql(tbl_ATT[nNum].DEP_UID.PadLeft(10, '0'))        //部署ID = 部署コード
                                                   ,EscapeSql(tbl_ATT[nNum].CO_CODE)           //会社ID
                                                   ,EscapeSql(tbl_ATT[nNum].CO_UID.PadLeft(10, '0'))           //会社ID
                                                   ,EscapeSql(tbl_ATT[nNum].DEP_CODE)          //部署コード
                                                   ,EscapeSql(tbl_ATT[nNum].MBR_UID.PadLeft(10, '0'))          //社員ID
                                                   ,EscapeSql(tbl_ATT[nNum].MBR_NAME)          //氏名
                                                   ,EscapeSql(tbl_ATT[nNum].DEP_NAME)          //部署名
                                                   ,EscapeSql(tbl_ATT[nNum].DEP_ALIAS)         //部署名省略

                                                   ,EscapeSql(tbl_ATT[nNum].CO_NAME)           //会社名
                                                   );
            }
            catch (System.Exception ex)
            {
                SysLog.Error(Properties.Resources.MSG_ATTACHED_CSV_MAKE_SQL_FAILED + ex.Message);
            }

            //ログ出力
            SysLog.Info("ATT_MakeInsertSql OUT.");

            return sqlSb.ToString();
        }

        /// <summary>
        /// ［所属Master］テーブルINSERT
        /// </summary>
        /// <returns>処理件数</returns>
        public static Int32 ATT_ExecInsertSql(int nNum)
        {
            //ログ出力
            SysLog.Info("ATT_ExecInsertSql IN.");

            // Returns the row count from NonQuery. It returns 0 when no SQL was produced or an
            // unexpected error was thrown, and -1 when the error message names US_ATTACHED_M_PK.
            // Callers treat any value other than 1 as a failed insert.
            Int32 ret = 0;
            string sql = "";

            try
            {
                // SQL文を生成
                sql = ATT_MakeInsertSql(nNum);
                // An empty string here means ATT_MakeInsertSql failed, so nothing runs and ret
                // stays 0.
                if (!String.IsNullOrEmpty(sql))
                {
                    // SQL実行
                    ret = Comm.CAccessDB.NonQuery(sql);
                    if (ret >= 0)
                    {
                        SysLog.Info("[US_ATTACHED_M] INSERT 件数:" + ret.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                // ユニークキー制約に違反している場合はCSVのデータが重複している
                if (-1 != ex.Message.IndexOf("US_ATTACHED_M_PK"))
                {
                    //ログ出力
                    SysLog.Error("MBR_CODE:[" + tbl_ATT[nNum].MBR_CODE + "]" + Properties.Resources.MSG_ATTACHED_CSV_INSERT_FAILED);
                    SysLog.Info(sql);   //ログ出力
                    SysLog.Error(ex.Message);   //ログ出力

                    ret = -1;
                }
                else
                {
                    SysLog.Info(sql);     // ログ出力
                    SysLog.Error(ex.Message);     // ログ出力

                    // 異常 - 処理中止（ログは出力済み）
                    ret = 0;
                }
            }

            //ログ出力
            SysLog.Info("ATT_ExecInsertSql OUT.");

            return ret;
        }

        /// <summary>
        /// ［所属Master］テーブルのデータ削除
        /// </summary>
        /// <returns></returns>
        public static bool ATT_Truncate()
        {
            //ログ出力
            SysLog.Info("ATT_Truncate IN.");

            // Removes every row with DELETE. Any non-negative count, including 0 on an already
            // empty table, counts as success; an exception leaves the result false.
            bool bRet = false;
            string sql = "";
            try
            {
                // SQL文を生成
                sql = "DELETE FROM US_ATTACHED_M";
                if (!String.IsNullOrEmpty(sql))
                {
                    // SQL実行
                    Int32 result = Comm.CAccessDB.NonQuery(sql);
                    if (result >= 0)
                    {
                        bRet = true;
                        SysLog.Info("[US_ATTACHED_M] TRUNCATE 件数:" + result.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sql);     // ログ出力
                SysLog.Error(ex.Message);     // ログ出力
            }

            //ログ出力
            SysLog.Info("ATT_Truncate OUT.");

            return bRet;
        }

        /// <summary>
        /// ［所属Master］テーブルのデータ検証
        /// </summary>
        /// <param name="tblATT"></param>
        public static Int32 ATT_Get_UID(TBL_US_ATTACHED_M tblATT, ref string DEP_UID, ref string MBR_UID)
        {
            //ログ出力
            SysLog.Info("ATT_Get_UID IN.");

            // Looks the member up by the zero-padded CSV member code, not by MBR_UID, and returns
            // the number of matching rows. The result is 0 when none match or on error, 1 for a
            // single assignment, and more when the member appears under several departments. Only
            // the first row's IDs are written to the ref arguments, and they are left untouched
            // when nothing is found.
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsRes = new System.Data.DataSet();
            Int32 iRetCnt = 0;
            try
            {
                //IDを抽出
                sb.AppendFormat("SELECT MBR_UID, DEP_UID FROM US_ATTACHED_M WHERE MBR_UID='{0}'"
                    , EscapeSql(tblATT.MBR_CODE.PadLeft(10, '0')));

                dsRes = Comm.CAccessDB.Fill(sb.ToString());
                if (dsRes != null && dsRes.Tables.Count > 0 && dsRes.Tables[0].Rows.Count > 0)
                {
                    DEP_UID = dsRes.Tables[0].Rows[0]["DEP_UID"].ToString();
                    MBR_UID = dsRes.Tables[0].Rows[0]["MBR_UID"].ToString();

                    //　件数セット
                    iRetCnt = dsRes.Tables[0].Rows.Count;

                    SysLog.Info("[US_ATTACHED_M] SELECT 件数:" + iRetCnt.ToString());
                }
                else
                {
                    SysLog.Info("[US_ATTACHED_M] SELECT 件数:0");
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());     // ログ出力
                SysLog.Error(ex.Message);     // ログ出力
            }

            //ログ出力
            SysLog.Info("ATT_Get_UID OUT.");

            return iRetCnt;
        }

        /// <summary>
        /// ［所属Master］テーブルのUPDATE文を実行する
        /// </summary>
        /// <param name="tblATT"></param>
        /// <returns></returns>
        public static bool ATT_Update(TBL_US_ATTACHED_M tblATT)
        {
            //ログ出力
            SysLog.Info("ATT_Update IN.");

            bool bRet = false;
            StringBuilder sb = new StringBuilder();
            try
            {
                // An empty code becomes the unquoted SQL keyword NULL; any other value is quoted.
                // The remaining columns are always quoted, so null names are written as empty
                // strings.
                string dep_code = String.IsNullOrEmpty(tblATT.DEP_CODE) ? "NULL" : "'" + EscapeSql(tblATT.DEP_CODE) + "'";
                string co_code = String.IsNullOrEmpty(tblATT.CO_CODE) ? "NULL" : "'" + EscapeSql(tblATT.CO_CODE) + "'";

                // The WHERE clause matches only the padded MBR_UID, so every row of that member
                // gets the same department and company. CO_UID is written as held, with no
                // padding.
                sb.AppendFormat("UPDATE US_ATTACHED_M SET "
                                + " DEP_UID='{0}' "
                                + ",DEP_CODE={1} "
                                + ",DEP_NAME='{2}' "
                                + ",DEP_ALIAS='{3}' "
                                + ",CO_UID='{4}' "
                                + ",CO_CODE={5} "
                                + ",CO_NAME='{6}' "
                                + " WHERE MBR_UID='{7}'",  //更新
                                      EscapeSql(tblATT.DEP_UID.PadLeft(10, '0'))
                                    , dep_code
                                    , EscapeSql(tblATT.DEP_NAME)
                                    , EscapeSql(tblATT.DEP_ALIAS)
                                    , EscapeSql(tblATT.CO_UID)
                                    , co_code
                                    , EscapeSql(tblATT.CO_NAME)

                                    , EscapeSql(tblATT.MBR_UID.PadLeft(10, '0')));

                string query = sb.ToString();
                Int32 ret = Comm.CAccessDB.NonQuery(query);

                // Success needs at least one changed row, so matching nothing counts as failure,
                // unlike in ATT_Delete.
                if (ret > 0)
                {
                    bRet = true;
                    SysLog.Info("[US_ATTACHED_M] UPDATE 件数:" + ret.ToString());
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());     // ログ出力

                SysLog.Error(ex.Message);     // ログ出力
            }

            //ログ出力
            SysLog.Info("ATT_Update OUT.");

            return bRet;
        }

        /// <summary>
        /// ［所属Master］テーブルのDELETE文を実行する
        /// </summary>
        /// <param name="tblATT"></param>
        /// <returns></returns>
        public static bool ATT_Delete(TBL_US_ATTACHED_M tblATT)
        {
            //ログ出力
            SysLog.Info("ATT_Delete IN.");

            bool bRet = false;
            StringBuilder sb = new StringBuilder();
            try
            {
                // PK（部署ID、社員ID）が一致した場合は物理削除
                sb.AppendFormat("DELETE FROM US_ATTACHED_M WHERE DEP_UID='{0}' AND MBR_UID='{1}' ",
                      EscapeSql(tblATT.DEP_UID.PadLeft(10, '0'))
                    , EscapeSql(tblATT.MBR_UID.PadLeft(10, '0'))
                    );

                Int32 ret = Comm.CAccessDB.NonQuery(sb.ToString());
                // Any non-negative count is success, so a delete that matches no row still returns
                // true.
                if (ret >= 0)
                {
                    bRet = true;
                    SysLog.Info("[US_ATTACHED_M] DELETE 件数:" + ret.ToString());
                }
            }
            catch (System.Exception ex)
            {
                SysLog.Info(sb.ToString());     // ログ出力
                SysLog.Error(ex.Message);     // ログ出力
            }

            //ログ出力
            SysLog.Info("ATT_Delete OUT.");

            return bRet;
        }

        /// <summary>
        /// ［所属Master］テーブルのINSERT文を実行する
        /// </summary>
        /// <returns>1=成功:-2=失敗あり:-1=異常</returns>
        public static int ATT_New_Import()
        {
            //ログ出力
            SysLog.Info("ATT_New_Import IN.");

            // Returns 1 when every insert succeeds, -2 when at least one row fails but the loop
            // finishes, and -1 when the table could not be emptied or an exception escapes. For
            // example, three rows with one failed insert give -2.
            int nRes = 1;
            try
            {
                //テーブルを削除
                if (ATT_Truncate() == true)
                {
                    // Each row is completed by ATT_UpdateData before its INSERT is built, because
                    // the INSERT writes the looked-up IDs and names.
                    for (int i = 1; i < tbl_ATT.Count; i++)
                    {
                        // メンバー情報補完
                        ATT_UpdateData(i);

                        if (ATT_ExecInsertSql(i) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_ATT[i].MBR_CODE + "]" + Properties.Resources.MSG_ATTACHED_CSV_IMPORT_FAILED);
                            nRes = -2;

                            ATT_INSERT_FailedCount++;
                        }
                        else
                        {
                            ATT_INSERT_SuccessCount++;
                        }
                    }
                }
                else
                {
                    nRes = -1;
                }
            }
            catch (System.Exception ex)
            {
                // An escaped exception calls Comm.CAccessDB.Rollback and ends the loop, so later
                // rows are not attempted.
                Comm.CAccessDB.Rollback();
                SysLog.Error(ex.Message);   //ログ出力

                nRes = -1;
            }

            //ログ出力
            SysLog.Info("ATT_New_Import OUT.");

            return nRes;
        }

        /// <summary>
        /// ［所属Master］テーブルの新規・更新・削除を実行する
        /// </summary>
        /// <returns>1=成功:-2=新規失敗あり:0=更新失敗あり</returns>
        public static int ATT_Update_Import()
        {
            //ログ出力
            SysLog.Info("ATT_Update_Import IN.");

            // Each failure overwrites nRes, so the last failure decides the result. An insert
            // failure followed by an update failure returns 0, and the reverse order returns -2.
            // Delete failures only raise their counter.
            int nRes = 1;
            for (int i = 1; i < tbl_ATT.Count; i++)
            {
                #region 検証処理

                string DEP_UID = "";
                string MBR_UID = "";
                // When the member exists, the stored MBR_UID replaces the CSV copy. The stored
                // DEP_UID is used only by the delete branch.
                int iChkCnt = ATT_Get_UID(tbl_ATT[i], ref DEP_UID, ref MBR_UID);
                if (iChkCnt > 0)
                {
                    tbl_ATT[i].MBR_UID = MBR_UID;
                }

                #endregion

                // Flag "2" deletes an existing assignment. With no stored row nothing happens, and
                // with several the row is only logged.
                if (tbl_ATT[i].IMPORT_FLAG == "2")
                {
                    if (iChkCnt == 1)
                    {
                        // The stored department ID is needed because the delete matches on both
                        // department and member ID. ATT_UpdateData is not called on this path.
                        tbl_ATT[i].DEP_UID = DEP_UID;

                        // 所属Masterを物理削除する
                        if (ATT_Delete(tbl_ATT[i]))
                        {
                            ATT_DELETE_SuccessCount++;
                        }
                        else
                        {
                            ATT_DELETE_FailedCount++;
                        }
                    }
                    else if (iChkCnt > 1)
                    {
                        // 1メンバー、2部署データ不正
                        SysLog.Error("MBR_CODE:[" + tbl_ATT[i].MBR_CODE + "] " + Properties.Resources.MSG_ATTACHED_DB_DATA_ERROR);

                        continue;
                    }
                }
                else if (ImportComSql.IsNum(tbl_ATT[i].IMPORT_FLAG))
                {
                    // No stored row means an insert, and one row means an update. ATT_UpdateData
                    // runs first in both cases, so a member found in MemberList overwrites the
                    // MBR_UID just read from the database.
                    if (iChkCnt == 0)
                    {
                        // メンバー情報補完
                        ATT_UpdateData(i);

                        if (ATT_ExecInsertSql(i) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_ATT[i].MBR_CODE + "]" + Properties.Resources.MSG_ATTACHED_CSV_INSERT_FAILED);
                            nRes = -2;

                            ATT_INSERT_FailedCount++;
                        }
                        else
                        {
                            ATT_INSERT_SuccessCount++;
                        }
                    }
                    else if (iChkCnt == 1)
                    {
                        // メンバー情報補完
                        ATT_UpdateData(i);

                        bool result = ATT_Update(tbl_ATT[i]);
                        if (!result)
                        {
                            // 所属Masterの更新に失敗した場合
                            // ログ出力
                            SysLog.Error("MBR_CODE:[" + tbl_ATT[i].MBR_CODE + "]" + Properties.Resources.MSG_ATTACHED_CSV_UPDATE_FAILED);  //ログ出力
                            // result is false inside this branch, so this always sets 0.
                            nRes = result == true ? 1 : 0;

                            ATT_UPDATE_FailedCount++;
                        }
                        else
                        {
                            ATT_UPDATE_SuccessCount++;
                        }
                    }
                    else
                    {
                        //１メンバー複数所属データの可能性在り
                        SysLog.Error("MBR_CODE:[" + tbl_ATT[i].MBR_CODE + "] " + Properties.Resources.MSG_ATTACHED_DB_DATA_ERROR);

                        continue;
                    }
                }
            }

            //ログ出力
            SysLog.Info("ATT_Update_Import OUT.");

            return nRes;
        }

        /// <summary>
        /// Must run before a new ATT_SetData, because ATT_SetData only appends and nothing else
        /// resets the list or counters.
        /// </summary>
        public static void ATT_Clean()
        {
            ATT_INSERT_SuccessCount = 0;
            ATT_INSERT_FailedCount = 0;
            ATT_UPDATE_SuccessCount = 0;
            ATT_UPDATE_FailedCount = 0;
            ATT_DELETE_SuccessCount = 0;
            ATT_DELETE_FailedCount = 0;

            tbl_ATT.Clear();
        }

        public static void ATT_ResultLog(int NewUpdataFlag)
        {
            // A value of 1 logs only the insert counts, matching ATT_New_Import, which neither
            // updates nor deletes. Any other value logs all six counters.
            if (NewUpdataFlag == 1)      //新規の場合
            {
                SysLog.Info("「所属Master」新規成功件数：" + ATT_INSERT_SuccessCount.ToString());  //ログ出力
                SysLog.Info("「所属Master」新規失敗件数：" + ATT_INSERT_FailedCount.ToString());  //ログ出力
            }
            else
            {
                SysLog.Info("「所属Master」新規成功件数：" + ATT_INSERT_SuccessCount.ToString());  //ログ出力
                SysLog.Info("「所属Master」更新成功件数：" + ATT_UPDATE_SuccessCount.ToString());  //ログ出力
                SysLog.Info("「所属Master」削除成功件数：" + ATT_DELETE_SuccessCount.ToString());  //ログ出力

                SysLog.Info("「所属Master」新規失敗件数：" + ATT_INSERT_FailedCount.ToString());  //ログ出力
                SysLog.Info("「所属Master」更新失敗件数：" + ATT_UPDATE_FailedCount.ToString());  //ログ出力
                SysLog.Info("「所属Master」削除失敗件数：" + ATT_DELETE_FailedCount.ToString());  //ログ出力
            }
        }
    }
}
