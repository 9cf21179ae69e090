/*
 * Turns the user registration rows of a CSV into BF_USER_M rows. USER_SetData copies every row,
 * header included, into the static tbl_USER list. Both import paths then start at index 1,
 * complete each row with department, member, policy set and priority through USER_UpdateData, and
 * run parameterised SQL through CAccessDB. USER_New_Import empties the table and inserts each row.
 * USER_Update_Import looks each row up by member, account and computer, then deletes, inserts or
 * updates it by its import flag. The static counters feed USER_ResultLog, and USER_Clean resets
 * them and the list between imports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Odbc;
using OrgImport.Comm;
using OrgImport.Properties;

namespace OrgImport
{
    /// <summary>
    /// ユーザー登録(BF_USER_M)
    /// </summary>
    public class ImportUserSql
    {
        /// <summary>
        /// Index 0 always holds the CSV header, and the list only grows until USER_Clean, so data
        /// rows are 1 to Count-1.
        /// </summary>
        public static List<TBL_BF_USER_M> tbl_USER = new List<TBL_BF_USER_M>();           //ユーザー登録

        /// <summary>
        /// All six counters accumulate across calls and are reset only by USER_Clean.
        /// </summary>
        public static int USER_INSERT_SuccessCount = 0;                                    //ユーザー登録新規成功カウント
        public static int USER_INSERT_FailedCount = 0;                                     //ユーザー登録新規失敗カウント
        public static int USER_UPDATE_SuccessCount = 0;                                    //ユーザー登録更新成功カウント
        public static int USER_UPDATE_FailedCount = 0;                                     //ユーザー登録更新失敗カウント
        public static int USER_DELETE_SuccessCount = 0;                                    //ユーザー登録削除成功カウント
        public static int USER_DELETE_FailedCount = 0;                                     //ユーザー登録削除失敗カウント

        /// <summary>
        /// 文字列のパラメータ。空の値は NULL。
        /// </summary>
        private static OdbcParameter TextParam(string strName, string strValue)
        {
            OdbcParameter param = new OdbcParameter(strName, OdbcType.NVarChar);
            // Both null and "" become DBNull, so an empty CSV cell is stored as NULL rather than
            // as an empty string.
            param.Value = string.IsNullOrEmpty(strValue) ? (object)DBNull.Value : strValue;
            return param;
        }

        /// <summary>
        /// 数値のパラメータ。空の値は NULL、数字でない値は例外。
        /// </summary>
        private static OdbcParameter IntParam(string strName, string strValue)
        {
            OdbcParameter param = new OdbcParameter(strName, OdbcType.Int);
            // Convert.ToInt32 turns "3" into 3 but throws FormatException for text such as "高", so
            // the priority must be mapped first.
            param.Value = string.IsNullOrEmpty(strValue) ? (object)DBNull.Value : Convert.ToInt32(strValue);
            return param;
        }

        /// <summary>
        /// CSVの行をtbl_USERに格納する。0行目(見出し)も格納し、取込は1行目から。
        /// </summary>
        /// <param name="UserList">ユーザー登録一覧</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool USER_SetData(List<List<string>> UserList)
        {
            SysLog.Info("USER_SetData IN.");

            // Each row needs at least nine cells (indexes 0 to 8); column 0 is not read, and a
            // shorter row throws ArgumentOutOfRangeException out of this method.
            for (int nRow = 0; nRow < UserList.Count; nRow++)
            {
                TBL_BF_USER_M tblUSER = new TBL_BF_USER_M();

                // An empty flag becomes "A", not "2", so in a differential import such a row is
                // never a delete.
                tblUSER.IMPORT_FLAG = ((UserList[nRow][1] == null) || (UserList[nRow][1] == "")) ? "A" : UserList[nRow][1];//区分
                tblUSER.CO_CODE = UserList[nRow][2];//会社CD
                tblUSER.DEP_CODE = UserList[nRow][3];//部署CD
                tblUSER.MBR_CODE = UserList[nRow][4];//個人CD
                tblUSER.LOGIN_ACCOUNT = UserList[nRow][5];//アカウント
                tblUSER.COMPUTER_NAME = UserList[nRow][6];//コンピュータ
                tblUSER.POLICYSET_NAME = UserList[nRow][7];//ポリシーセット名
                tblUSER.PRIORITY_ID = UserList[nRow][8];//優先度
                // 見つからない場合はコードのままIDとして登録する
                tblUSER.DEP_UID = UserList[nRow][3];
                tblUSER.MBR_UID = UserList[nRow][4];
                tbl_USER.Add(tblUSER);
            }
            SysLog.Info("USER_SetData OUT.");
            // Always returns true; a bad row shows up only as an exception.
            return true;
        }

        /// <summary>
        /// 補完処理(部署ID、個人ID、ポリシーセットID、優先度)。優先度を書き換えるので1行に1回だけ呼ぶ。
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool USER_UpdateData(int nNum)
        {
            SysLog.Info("USER_UpdateData IN.");
            int i;

            //部署ID取得
            for (i = 1; i < OrgImport.DeptList.Count; i++)
            {
                if (OrgImport.DeptList[i][3] == tbl_USER[nNum].DEP_CODE)
                {
                    tbl_USER[nNum].DEP_UID = ImportDeptSql.tbl_Dept[i].DEP_UID;
                    break;
                }
            }
            // i reaches Count only when the loop ended without a match; the database is then
            // asked, and an empty answer keeps the code set by USER_SetData.
            if (i >= OrgImport.DeptList.Count)
            {
                string strDEP_UID = "";
                ImportDeptSql.Dept_UID_By_DEP_CODE(tbl_USER[nNum].DEP_CODE, ref strDEP_UID);
                if (strDEP_UID != "")
                {
                    tbl_USER[nNum].DEP_UID = strDEP_UID;
                }
            }

            //個人ID取得
            for (i = 1; i < OrgImport.MemberList.Count; i++)
            {
                if (OrgImport.MemberList[i][3] == tbl_USER[nNum].MBR_CODE)
                {
                    tbl_USER[nNum].MBR_UID = ImportMBRSql.tbl_MBR[i].MBR_UID;
                    break;
                }
            }
            if (i >= OrgImport.MemberList.Count)
            {
                string strMBR_UID = "";
                ImportMBRSql.MBR_UID_By_MBR_CODE(tbl_USER[nNum].MBR_CODE, ref strMBR_UID);
                if (strMBR_UID != "")
                {
                    tbl_USER[nNum].MBR_UID = strMBR_UID;
                }
            }

            //ポリシーセットID取得
            for (i = 1; i < OrgImport.PolicyList.Count; i++)
            {
                if (OrgImport.PolicyList[i][2] == tbl_USER[nNum].POLICYSET_NAME)
                {
                    tbl_USER[nNum].POLICYSET_ID = ImportPOLSql.tbl_POL[i].POLICYSET_ID;
                    break;
                }
            }
            // Falls back to a database lookup by name when no CSV row matched or the matched ID
            // was empty.
            if (string.IsNullOrEmpty(tbl_USER[nNum].POLICYSET_ID))
            {
                tbl_USER[nNum].POLICYSET_ID = ImportComSql.BF_PLICYSET_M_Get_ID(tbl_USER[nNum].POLICYSET_NAME);
            }

            //	3:高
            //	2:中
            //	1:低
            if (tbl_USER[nNum].PRIORITY_ID == "高") tbl_USER[nNum].PRIORITY_ID = "3";
            else if (tbl_USER[nNum].PRIORITY_ID == "中") tbl_USER[nNum].PRIORITY_ID = "2";
            else if (tbl_USER[nNum].PRIORITY_ID == "低") tbl_USER[nNum].PRIORITY_ID = "1";
            else tbl_USER[nNum].PRIORITY_ID = "1";

            // PRIORITY_ID is now "3", "2" or "1". Any other input, an empty cell or an already
            // mapped "3" included, became "1", so a second call would turn 高 from 3 into 1.
            SysLog.Info("USER_UpdateData OUT.");
            return true;
        }

        /// <summary>
        /// 取り込んだ内容でInsert文を作成する
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <param name="parameters">INSERT文の ? に渡す値</param>
        /// <returns>作成したINSERT SQL</returns>
        public static string USER_MakeInsertSql(int nNum, out OdbcParameter[] parameters)
        {
            SysLog.Info("USER_MakeInsertSql IN.");
            string strSql = "";
            // Stays null, with strSql empty, if building the parameters throws; USER_ExecInsertSql
            // then skips execution.
            parameters = null;
            try
            {
                // IDはデータベースが採番する
                parameters = new OdbcParameter[] {
                    TextParam("DEP_UID", tbl_USER[nNum].DEP_UID.PadLeft(10, '0')),
                    TextParam("MBR_UID", tbl_USER[nNum].MBR_UID.PadLeft(10, '0')),
                    TextParam("LOGIN_ACCOUNT", tbl_USER[nNum].LOGIN_ACCOUNT),
                    TextParam("COMPUTER_NAME", tbl_USER[nNum].COMPUTER_NAME),
                    IntParam("POLICYSET_ID", tbl_USER[nNum].POLICYSET_ID),//ポリシーセットID
                    IntParam("PRIORITY_ID", tbl_USER[nNum].PRIORITY_ID) };
                // The ODBC ? placeholders are bound by position, so the parameter array above must
                // list its values in this column order.
                strSql = "INSERT INTO BF_USER_M (DEP_UID,MBR_UID,LOGIN_ACCOUNT,COMPUTER_NAME,POLICYSET_ID,PRIORITY_ID) VALUES (?,?,?,?,?,?)";
            }
            catch (Exception ex)
            {
                // A non-numeric POLICYSET_ID or PRIORITY_ID throws in IntParam and lands here,
                // leaving the statement empty.
                SysLog.Error(Resources.MSG_USER_CSV_MAKE_SQL_FAILED + ex.Message);
            }
            SysLog.Info("USER_MakeInsertSql OUT.");
            return strSql;
        }

        /// <summary>
        /// INSERT文をDBに反映する
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <returns>0:執行不要・失敗、1:成功、-1：ユニーク制約に引っ掛かる</returns>
        public static int USER_ExecInsertSql(int nNum)
        {
            SysLog.Info("USER_ExecInsertSql IN.");

            // Stays 0 when no statement was built, which callers count as a failed insert.
            int nRes = 0;
            string strSql = "";
            OdbcParameter[] parameters;

            try
            {
                //1.SQL文の組み立て
                strSql = USER_MakeInsertSql(nNum, out parameters);

                if (!string.IsNullOrEmpty(strSql))
                {
                    nRes = CAccessDB.NonQuery(strSql, parameters);//2.実行
                    // The result is the affected row count; callers accept only 1 as success.
                    if (nRes >= 0)
                    {
                        SysLog.Info("[BF_USER_M] INSERT 件数:" + nRes.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // A duplicate is recognised by the constraint name in the message text and returns
                // -1; any other error returns 0. Callers treat both as failures.
                if (ex.Message.IndexOf("PK_BF_USER_M") != -1)//ユニーク制約に引っ掛かる
                {
                    SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nNum].LOGIN_ACCOUNT + "]" + Resources.MSG_USER_CSV_INSERT_FAILED);
                    SysLog.Error(strSql);
                    SysLog.Error(ex.Message);
                    nRes = -1;
                }
                else
                {
                    SysLog.Error(strSql);
                    SysLog.Error(ex.Message);
                    nRes = 0;
                }
            }

            SysLog.Info("USER_ExecInsertSql OUT.");
            return nRes;
        }

        /// <summary>
        /// テーブルを全削除する
        /// </summary>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool USER_Truncate()
        {
            SysLog.Info("USER_Truncate IN.");

            bool bRes = false;
            string strSql = "";

            try
            {
                // An already empty table deletes 0 rows and still counts as success.
                strSql = "DELETE FROM BF_USER_M";
                int nRes = CAccessDB.NonQuery(strSql);
                if (nRes >= 0)
                {
                    bRes = true;
                    SysLog.Info("[BF_USER_M] TRUNCATE 件数:" + nRes.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }
            SysLog.Info("USER_Truncate OUT.");
            return bRes;
        }

        /// <summary>
        /// 個人・アカウント・コンピュータが同じ登録を探す。見つかればIDを設定する。
        /// </summary>
        /// <param name="tblUSER">ユーザー登録</param>
        /// <returns>取得件数</returns>
        public static int USER_Get_ID(TBL_BF_USER_M tblUSER)
        {
            SysLog.Info("USER_Get_ID IN.");

            string strSql = "SELECT ID FROM BF_USER_M WHERE MBR_UID=? AND LOGIN_ACCOUNT=? AND COMPUTER_NAME=?";
            DataSet dsRes = new DataSet();
            int Res = 0;
            try
            {
                // The member key is the CSV member code padded to ten characters;
                // USER_Update_Import calls this method before USER_UpdateData has resolved
                // MBR_UID.
                dsRes = CAccessDB.Fill(strSql,
                                    TextParam("MBR_UID", tblUSER.MBR_CODE.PadLeft(10, '0')),
                                    TextParam("LOGIN_ACCOUNT", tblUSER.LOGIN_ACCOUNT),
                                    TextParam("COMPUTER_NAME", tblUSER.COMPUTER_NAME));

                if (null != dsRes && dsRes.Tables.Count > 0 && dsRes.Tables[0].Rows.Count > 0)
                {
                    // Only the first row's ID is kept; the returned count lets the caller tell a
                    // single match from duplicates.
                    tblUSER.ID = dsRes.Tables[0].Rows[0]["ID"].ToString();
                    Res = dsRes.Tables[0].Rows.Count;
                    SysLog.Info("[BF_USER_M] SELECT 件数:" + Res.ToString());
                }
                else
                {
                    SysLog.Info("[BF_USER_M] SELECT 件数:0");
                }
            }
            catch (Exception ex)
            {
                // A failed query leaves Res at 0, which USER_Update_Import treats as not
                // registered.
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("USER_Get_ID OUT.");
            return Res;
        }

        /// <summary>
        /// 取り込んだ内容でUpdate文を作成して反映する
        /// </summary>
        /// <param name="tblUSER">ユーザー登録のUpdateする内容</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool USER_Update(TBL_BF_USER_M tblUSER)
        {
            SysLog.Info("USER_Update IN.");

            bool nRes = false;
            // Member, account and computer are the lookup keys and stay unchanged; only
            // department, policy set and priority are rewritten.
            string strSql = "UPDATE BF_USER_M SET DEP_UID=?, POLICYSET_ID=?, PRIORITY_ID=? WHERE ID=?";

            try
            {
                int result = CAccessDB.NonQuery(strSql,
                                    TextParam("DEP_UID", tblUSER.DEP_UID.PadLeft(10, '0')),
                                    IntParam("POLICYSET_ID", tblUSER.POLICYSET_ID),
                                    IntParam("PRIORITY_ID", string.IsNullOrEmpty(tblUSER.PRIORITY_ID) ? "1" : tblUSER.PRIORITY_ID),
                                    IntParam("ID", tblUSER.ID));
                // Zero affected rows, for example when the ID no longer exists, counts as failure,
                // unlike USER_Delete, which accepts 0.
                if (result > 0)
                {
                    nRes = true;
                    SysLog.Info("[BF_USER_M] UPDATE 件数:" + result.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("USER_Update OUT.");
            return nRes;
        }

        /// <summary>
        /// ユーザー登録からDelete文を作成して反映する
        /// </summary>
        /// <param name="tblUSER">ユーザー登録の削除する内容</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool USER_Delete(TBL_BF_USER_M tblUSER)
        {
            SysLog.Info("USER_Delete IN.");

            bool nRes = false;
            string strSql = "DELETE FROM BF_USER_M WHERE ID=?";

            try
            {
                int nResult = CAccessDB.NonQuery(strSql, IntParam("ID", tblUSER.ID));
                if (nResult >= 0)
                {
                    nRes = true;
                    SysLog.Info("[BF_USER_M] DELETE 件数:" + nResult.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("USER_Delete OUT.");
            return nRes;
        }

        /// <summary>
        /// ユーザー登録新規インポート
        /// </summary>
        /// <returns> 1：成功　-1：致命的失敗　-2：新規失敗あり</returns>
        public static int USER_New_Import()
        {
            SysLog.Info("USER_New_Import IN.");

            int nRes = 1;
            try
            {
                //1 テーブルTruncate
                if (USER_Truncate())
                {
                    // Row 0 is the header; each data row is completed by USER_UpdateData just
                    // before its insert.
                    for (int nDB = 1; nDB < tbl_USER.Count; nDB++)
                    {
                        USER_UpdateData(nDB);

                        if (1 != USER_ExecInsertSql(nDB))
                        {
                            // A failed row does not stop the loop, and -2 stays even if every
                            // later row succeeds.
                            SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nDB].LOGIN_ACCOUNT + "]" + Resources.MSG_USER_CSV_INSERT_FAILED);
                            //フラグは異常にする
                            nRes = -2;
                            USER_INSERT_FailedCount++;
                        }
                        else
                        {
                            USER_INSERT_SuccessCount++;
                        }
                    }
                }
                else
                {
                    // If emptying the table failed, nothing is inserted.
                    nRes = -1;
                }
            }
            catch (Exception ex)
            {
                // Only exceptions that escape the loop reach here; CAccessDB.Rollback is called
                // and the result is -1.
                CAccessDB.Rollback();
                SysLog.Error(ex.Message);
                nRes = -1;
            }
            SysLog.Info("USER_New_Import OUT.");

            return nRes;
        }

        /// <summary>
        /// ユーザー登録差分インポート
        /// </summary>
        /// <returns>0:更新失敗　1：成功　-2：新規失敗</returns>
        public static int USER_Update_Import()
        {
            SysLog.Info("USER_Update_Import IN.");

            int nRes = 1;
            // There is no try block, so an exception from any row ends the whole import and passes
            // to the caller.
            for (int nDB = 1; nDB < tbl_USER.Count; nDB++)
            {
                // Rows whose flag is neither "2" nor accepted by ImportComSql.IsNum are looked up
                // but then left untouched and uncounted.
                int nExistFlg = USER_Get_ID(tbl_USER[nDB]);//0：存在しない　1：存在する　2以上：重複
                //削除
                if (tbl_USER[nDB].IMPORT_FLAG == "2")
                {
                    // Only a single match is deleted; no match is silently ignored, and several
                    // matches are logged as a data error.
                    if (nExistFlg == 1)
                    {
                        if (USER_Delete(tbl_USER[nDB]))
                            USER_DELETE_SuccessCount++;
                        else
                            USER_DELETE_FailedCount++;
                    }
                    else if (nExistFlg > 1)
                    {
                        SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nDB].LOGIN_ACCOUNT + "] " + Resources.MSG_USER_DB_DATA_ERROR);//DBデータエラー
                    }
                }
                else if (ImportComSql.IsNum(tbl_USER[nDB].IMPORT_FLAG))//数字で追加・更新
                {
                    if (nExistFlg == 0)//データベースに登録されてない場合
                    {
                        // Resolution runs only on the insert and update paths, right before use,
                        // which keeps it to once per row.
                        USER_UpdateData(nDB);
                        if (1 != USER_ExecInsertSql(nDB))
                        {
                            SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nDB].LOGIN_ACCOUNT + "]" + Resources.MSG_USER_CSV_INSERT_FAILED);
                            nRes = -2;
                            USER_INSERT_FailedCount++;
                        }
                        else
                        {
                            USER_INSERT_SuccessCount++;
                        }
                    }
                    else if (nExistFlg == 1)//Update文
                    {
                        USER_UpdateData(nDB);
                        if (!USER_Update(tbl_USER[nDB]))
                        {
                            SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nDB].LOGIN_ACCOUNT + "]" + Resources.MSG_USER_CSV_UPDATE_FAILED);
                            // nRes holds the kind of the last failure: an insert failure on row 2
                            // followed by an update failure on row 5 returns 0, and the reverse
                            // order returns -2.
                            nRes = 0;
                            USER_UPDATE_FailedCount++;
                        }
                        else
                        {
                            USER_UPDATE_SuccessCount++;
                        }
                    }
                    else
                    {
                        // Duplicates are logged but not counted in any tally.
                        SysLog.Error("LOGIN_ACCOUNT:[" + tbl_USER[nDB].LOGIN_ACCOUNT + "] " + Resources.MSG_USER_DB_DATA_ERROR);//DBデータエラー
                    }
                }
            }
            SysLog.Info("USER_Update_Import OUT.");
            return nRes;
        }

        /// <summary>
        /// クリア
        /// </summary>
        public static void USER_Clean()
        {
            USER_INSERT_SuccessCount = 0;
            USER_INSERT_FailedCount = 0;
            USER_UPDATE_SuccessCount = 0;
            USER_UPDATE_FailedCount = 0;
            USER_DELETE_SuccessCount = 0;
            USER_DELETE_FailedCount = 0;

            // Must run before the next USER_SetData; otherwise the new header would land after the
            // old rows and be imported as data.
            tbl_USER.Clear();
        }

        /// <summary>
        /// ユーザー登録ログ
        /// </summary>
        public static void USER_ResultLog(int NewUpdataFlag)
        {
            // A value of 1 logs only the insert tallies; any other value logs all six.
            if (NewUpdataFlag == 1)//新規
            {
                SysLog.Info("「ユーザー登録」新規成功件数：" + USER_INSERT_SuccessCount.ToString());
                SysLog.Info("「ユーザー登録」新規失敗件数：" + USER_INSERT_FailedCount.ToString());
            }
            else//差分
            {
                SysLog.Info("「ユーザー登録」新規成功件数：" + USER_INSERT_SuccessCount.ToString());//新規成功件数
                SysLog.Info("「ユーザー登録」更新成功件数：" + USER_UPDATE_SuccessCount.ToString());//更新成功件数
                SysLog.Info("「ユーザー登録」削除成功件数：" + USER_DELETE_SuccessCount.ToString());//削除成功件数

                SysLog.Info("「ユーザー登録」新規失敗件数：" + USER_INSERT_FailedCount.ToString());//新規失敗件数
                SysLog.Info("「ユーザー登録」更新失敗件数：" + USER_UPDATE_FailedCount.ToString());//更新失敗件数
                SysLog.Info("「ユーザー登録」削除失敗件数：" + USER_DELETE_FailedCount.ToString());//削除失敗件数
            }
        }
    }
}
