/*
 * Loads class master rows taken from a spreadsheet and writes them to the BF_CLASS_M table.
 * CLASS_SetData fills the shared static list tbl_CLASS. Then CLASS_New_Import empties the table
 * and inserts every row, or CLASS_Update_Import compares each row with the database and inserts,
 * updates or deletes it according to its import flag. Before a row is inserted or updated,
 * CLASS_UpdateData resolves its department UID, policy set ID and priority code. Results pile up
 * in static counters that CLASS_ResultLog reports, and CLASS_Clean resets the counters and the
 * list. SQL is built as text, with values quoted through EscapeSql and ToSqlLiteral.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

using OrgImport.Comm;

namespace OrgImport
{
    /// <summary>
    /// クラスマスタ
    /// </summary>
    public class ImportClassSql
    {

        /// <summary>
        /// Shared by every method here and filled only by CLASS_SetData. CLASS_SetData stores
        /// element 0 like any other row, but both import loops start at index 1, so element 0 is
        /// never written to the database.
        /// </summary>
        public static List<TBL_BF_CLASS_M> tbl_CLASS = new List<TBL_BF_CLASS_M>();          //クラステーブル

        /// <summary>
        /// These six counters are static and only ever incremented, so they keep growing across
        /// runs until CLASS_Clean sets them back to zero.
        /// </summary>
        public static int CLASS_INSERT_SuccessCount = 0;                                     //クラステーブル新規成功カウント
        public static int CLASS_INSERT_FailedCount = 0;                                      //クラステーブル新規失敗カウント
        public static int CLASS_UPDATE_SuccessCount = 0;                                     //クラステーブル更新成功カウント
        public static int CLASS_UPDATE_FailedCount = 0;                                      //クラステーブル更新失敗カウント
        public static int CLASS_DELETE_SuccessCount = 0;                                     //クラステーブル削除成功カウント
        public static int CLASS_DELETE_FailedCount = 0;                                      //クラステーブル削除失敗カウント


        /// <summary>
        ///  エクセルからデータ
        /// </summary>
        /// <param name="CLASSList">組織一覧</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool CLASS_SetData(List<List<string>> CLASSList)
        {
            SysLog.Info("CLASS_SetData IN.");

            // Appends to tbl_CLASS without clearing it first, so calling this twice without
            // CLASS_Clean between the calls leaves the rows of both calls in the list. Every inner
            // list must have at least seven entries, or the indexing throws.
            for (int nRow = 0; nRow < CLASSList.Count; nRow++)
            {
                TBL_BF_CLASS_M tblCLASS = new TBL_BF_CLASS_M();

                // An empty or null flag becomes "A". CLASS_Update_Import deletes only on "2" and
                // otherwise acts only when ImportComSql.IsNum accepts the flag, so a row's effect
                // depends on this value.
                tblCLASS.IMPORT_FLAG = ((CLASSList[nRow][1] == null) || (CLASSList[nRow][1] == "")) ? "A" : CLASSList[nRow][1];//区分

                tblCLASS.CO_CODE = CLASSList[nRow][2];//会社CD

                tblCLASS.DEP_CODE = CLASSList[nRow][3];//部署ＣＤ
                tblCLASS.CLASS_NAME = CLASSList[nRow][4];//クラス名
                tblCLASS.POLICYSET_NAME = CLASSList[nRow][5];//ポリシーセット名
                tblCLASS.PRIORITY_ID = CLASSList[nRow][6];//優先度
                tbl_CLASS.Add(tblCLASS);
            }
            SysLog.Info("CLASS_SetData OUT.");
            return true;
        }


        /// <summary>
        /// 補完処理
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool CLASS_UpdateData(int nNum)
        {
            SysLog.Info("CLASS_UpdateData IN.");
            int nRes = 0;
            // The same index i is shared by both lookup loops below. After the policy loop, i
            // equals PolicyList.Count only when no row matched, and the fallback test relies on
            // that.
            int i = 1;

            //作成部署ID取得 IDが無ければ、部署ＣＤをIDとして登録
            //部署ID取得
            for (i = 1; i < OrgImport.DeptList.Count; i++)
            {
                // Starts at 1 and reads ImportDeptSql.tbl_Dept at the same index as DeptList, so
                // the two lists must stay in the same order.
                if (OrgImport.DeptList[i][3] == tbl_CLASS[nNum].DEP_CODE)
                {
                    tbl_CLASS[nNum].DEP_UID = ImportDeptSql.tbl_Dept[i].DEP_UID;
                    break;
                }
            }
            // When the spreadsheet gives no UID, the method asks ImportDeptSql. If that also gives
            // nothing, the department code itself is stored as the UID and later left-padded to
            // ten characters by the SQL builders.
            if ((null == tbl_CLASS[nNum].DEP_UID) || (tbl_CLASS[nNum].DEP_UID == ""))
            {
                string strDEP_UID = "";
                nRes = ImportDeptSql.Dept_UID_By_DEP_CODE(tbl_CLASS[nNum].DEP_CODE, ref strDEP_UID);
                if (strDEP_UID != "")
                {
                    tbl_CLASS[nNum].DEP_UID = strDEP_UID;
                }
                else
                {
                    tbl_CLASS[nNum].DEP_UID = tbl_CLASS[nNum].DEP_CODE;
                }
            }

            //ポリシーセットID取得 IDが無ければ、ポリシーセット名をIDとして登録
            for (i = 1; i < OrgImport.PolicyList.Count; i++)
            {
                // Compares column 2 of each policy row with the name and takes the ID from
                // ImportPOLSql.tbl_POL at the same index, so those two lists must also stay in the
                // same order.
                if (OrgImport.PolicyList[i][2] == tbl_CLASS[nNum].POLICYSET_NAME)
                {
                    tbl_CLASS[nNum].POLICYSET_ID = ImportPOLSql.tbl_POL[i].POLICYSET_ID;
                    break;
                }
            }
            //Webから取得
            if (i >= OrgImport.PolicyList.Count)
            {
                string strPOLICYSET_ID = tbl_CLASS[nNum].POLICYSET_ID;
                nRes = ImportPOLSql.POL_Get_POLICYSET_ID_BY_POLICYSET_NAME(tbl_CLASS[nNum].POLICYSET_NAME, ref strPOLICYSET_ID);
                if (nRes > 0)
                {
                    tbl_CLASS[nNum].POLICYSET_ID = strPOLICYSET_ID;
                }
            }

            // Maps the priority words to numbers: 高 becomes "3", 中 becomes "2", 低 becomes "1".
            // Anything else, including an empty value, becomes "1". The mapping runs once for each
            // row on each import path.
            if (tbl_CLASS[nNum].PRIORITY_ID == "高") tbl_CLASS[nNum].PRIORITY_ID = "3";
            else if (tbl_CLASS[nNum].PRIORITY_ID == "中") tbl_CLASS[nNum].PRIORITY_ID = "2";
            else if (tbl_CLASS[nNum].PRIORITY_ID == "低") tbl_CLASS[nNum].PRIORITY_ID = "1";
            else tbl_CLASS[nNum].PRIORITY_ID = "1";

            SysLog.Info("CLASS_UpdateData OUT.");

            return true;
        }

        /// <summary>
        /// 取り込んだ内容でInsert文を作成する
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <returns>作成したINSERT SQL</returns>
        public static string CLASS_MakeInsertSql(int nNum)
        {
            SysLog.Info("CLASS_MakeInsertSql IN.");
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // An empty class name is written as SQL NULL here, while CLASS_Update writes it as
                // an empty string.
                string strClass_Name = string.IsNullOrEmpty(tbl_CLASS[nNum].CLASS_NAME) ? "NULL" : "'" + EscapeSql(tbl_CLASS[nNum].CLASS_NAME) + "'";

                string strPolicySetID = ToSqlLiteral(tbl_CLASS[nNum].POLICYSET_ID);

                string strPriority = ToSqlLiteral(tbl_CLASS[nNum].PRIORITY_ID);

                // PadLeft only widens, so a generated ID like "510000001A" is already ten
                // characters and stays as it is. If CLASS_ID or DEP_UID is null, PadLeft throws
                // before AppendFormat runs, the catch logs the error, and the method returns an
                // empty string.
                sbSql.AppendFormat("INSERT INTO BF_CLASS_M ( CLASS_ID,DEP_UID,CLASS_NAME,POLICYSET_ID,PRIORITY_ID) VALUES ('{0}','{1}',{2},{3},{4})",
                                    EscapeSql(tbl_CLASS[nNum].CLASS_ID.PadLeft(10, '0')),
                                    EscapeSql(tbl_CLASS[nNum].DEP_UID.PadLeft(10, '0')),
                                    strClass_Name,
                                    strPolicySetID,//ポリシーセットID
                                    strPriority);
            }
            catch (Exception ex)
            {
                // On failure the builder is still empty, so CLASS_ExecInsertSql gets "" back and
                // skips execution.
                SysLog.Error(Properties.Resources.MSG_CLASS_CSV_MAKE_SQL_FAILED + ex.Message);
            }
            SysLog.Info("CLASS_MakeInsertSql OUT.");
            return sbSql.ToString();
        }

        /// <summary>
        /// INSERT文をDBに反映する
        /// </summary>
        /// <param name="nNum">配列数</param>
        /// <returns>0:執行不要・失敗、1:成功、-1：ユニーク制約に引っ掛かる</returns>
        public static int CLASS_ExecInsertSql(int nNum)
        {
            SysLog.Info("CLASS_ExecInsertSql IN.");

            int nRes = 0;
            string strSql = "";

            try
            {
                //1.SQL文の組み立て
                strSql = CLASS_MakeInsertSql(nNum);

                // An empty statement means building the SQL failed. nRes then stays 0, which
                // callers count as an insert failure.
                if (!string.IsNullOrEmpty(strSql))
                {
                    // A single-row INSERT normally reports 1 affected row, and both callers treat
                    // only a return of exactly 1 as success.
                    nRes = CAccessDB.NonQuery(strSql);//2.実行
                    if (nRes >= 0)
                    {
                        SysLog.Info("[BF_CLASS_M] INSERT 件数:" + nRes.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Tells a primary key violation apart by finding the constraint name in the
                // exception message. That case returns -1, and any other exception returns 0.
                if (ex.Message.IndexOf("PK_BF_CLASS_M") != -1)//ユニーク制約に引っ掛かる
                {
                    SysLog.Error("CLASS_NAME:[" + tbl_CLASS[nNum].CLASS_NAME + "]" + Properties.Resources.MSG_CLASS_CSV_INSERT_FAILED);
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

            SysLog.Info("CLASS_ExecInsertSql OUT.");
            return nRes;
        }

        /// <summary>
        /// テーブルを全削除する
        /// </summary>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool CLASS_Truncate()
        {
            SysLog.Info("CLASS_Truncate IN.");

            bool bRes = false;
            string strSql = "";

            try
            {
                //1.SQL文の組み立て
                strSql = "DELETE FROM BF_CLASS_M";
                if (!string.IsNullOrEmpty(strSql))
                {
                    int nRes = CAccessDB.NonQuery(strSql);//2.実行
                    // An empty table deletes 0 rows, and that still counts as success, so a first
                    // import can continue.
                    if (nRes >= 0)
                    {
                        bRes = true;
                        SysLog.Info("[BF_CLASS_M] TRUNCATE 件数:" + nRes.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }
            SysLog.Info("CLASS_Truncate OUT.");
            return bRes;
        }

        /// <summary>
        ///  データを取得 
        /// </summary>
        /// <param name="DEP_CODE">部署コード</param>
        /// <param name="CO_CODE">会社コード</param>
        /// <param name="CLASS_NAME">クラス名</param>
        /// <param name="CLASS_ID">取得したクラスID</param>
        /// <returns>取得件数</returns>
        public static int CLASS_Get_UID(string DEP_CODE, string CO_CODE, string CLASS_NAME, ref string CLASS_ID)
        {
            SysLog.Info("CLASS_Get_UID IN.");

            StringBuilder sbSql = new StringBuilder();
            DataSet dsRes = new DataSet();
            int Res = 0;
            try
            {
                // An empty code becomes the SQL literal NULL, and under standard SQL null
                // comparison DEP_CODE=NULL matches no row, so the lookup then finds nothing.
                string strDEP_CODE = string.IsNullOrEmpty(DEP_CODE) ? "NULL" : "'" + EscapeSql(DEP_CODE) + "'";
                string strCO_CODE = string.IsNullOrEmpty(CO_CODE) ? "NULL" : "'" + EscapeSql(CO_CODE) + "'";
                // A null CLASS_NAME stays null after EscapeSql, and AppendFormat writes null as
                // empty text, so the query then searches for ''.
                sbSql.AppendFormat("SELECT  A.CLASS_ID AS CLASS_ID " +
                                    " FROM BF_CLASS_M A " +
                                    " INNER JOIN (SELECT DEP_UID FROM US_DEPARTMENT_M WHERE DEP_CODE={0} AND CO_CODE={1}) C ON A.DEP_UID=C.DEP_UID " +
                                    " WHERE A.CLASS_NAME='{2}' ", 
                                    strDEP_CODE, 
                                    strCO_CODE, 
                                    EscapeSql(CLASS_NAME));

                // The INNER JOIN keeps only classes under the given department. A class name
                // that matches there is counted, and CLASS_ID takes the first row returned.
                dsRes = CAccessDB.Fill(sbSql.ToString());

                if (null != dsRes && dsRes.Tables.Count > 0 && dsRes.Tables[0].Rows.Count > 0)
                {
                    CLASS_ID = dsRes.Tables[0].Rows[0]["CLASS_ID"].ToString();
                    // The return value is the number of matching rows. CLASS_Update_Import reads 0
                    // as absent, 1 as present, and 2 or more as duplicated data. CLASS_ID is
                    // changed only when at least one row is found.
                    Res = dsRes.Tables[0].Rows.Count;
                    SysLog.Info("[BF_CLASS_M] SELECT 件数:" + Res.ToString());
                }
                else
                {
                    SysLog.Info("[BF_CLASS_M] SELECT 件数:0");
                }
            }
            catch (Exception ex)
            {
                // An exception leaves Res at 0, so a failed query looks the same to callers as a
                // class that does not exist.
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }
            
            SysLog.Info("CLASS_Get_UID OUT.");

            return Res;
        }

        /// <summary>
        /// 取り込んだ内容でUpdate文を作成して反映する 
        /// </summary>
        /// <param name="tblCLASS">クラスマスタのUpdateする内容</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool CLASS_Update(TBL_BF_CLASS_M tblCLASS)
        {
            SysLog.Info("CLASS_Update IN.");

            bool nRes = false;
            StringBuilder sbSql = new StringBuilder();

            try
            {
                // CLASS_NAME is always quoted, so a null name is stored as '' rather than NULL.
                // POLICYSET_ID and PRIORITY_ID go through ToSqlLiteral: all-digit values are
                // written unquoted, and empty values become NULL.
                sbSql.AppendFormat("UPDATE BF_CLASS_M SET " +
                                    " DEP_UID='{0}' " +
                                    ",CLASS_NAME='{1}' " +
                                    ",POLICYSET_ID={2} " +
                                    ",PRIORITY_ID={3} " +
                                    " WHERE CLASS_ID='{4}'",
                                    EscapeSql(tblCLASS.DEP_UID.PadLeft(10, '0')),
                                    EscapeSql(tblCLASS.CLASS_NAME),
                                    ToSqlLiteral(tblCLASS.POLICYSET_ID),
                                    ToSqlLiteral(tblCLASS.PRIORITY_ID),
                                    EscapeSql(tblCLASS.CLASS_ID.PadLeft(10, '0')));

                int result = CAccessDB.NonQuery(sbSql.ToString());
                // Succeeds only when at least one row changed. An UPDATE that matches no CLASS_ID
                // returns false.
                if (result > 0)
                {
                    nRes = true;
                    SysLog.Info("[BF_CLASS_M] UPDATE 件数:" + result.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASS_Update OUT.");
            return nRes;
        }

        /// <summary>
        /// クラスマスタからDelete文を作成して反映する
        /// </summary>
        /// <param name="tblCLASS">クラスマスタの削除する内容</param>
        /// <returns>Boolean 正常時：true、異常時：false</returns>
        public static bool CLASS_Delete(TBL_BF_CLASS_M tblCLASS)
        {
            SysLog.Info("CLASS_Delete IN.");

            bool nRes = false;
            StringBuilder sbSql = new StringBuilder();

            try
            {
                sbSql.AppendFormat("DELETE FROM BF_CLASS_M WHERE CLASS_ID='{0}' ", EscapeSql(tblCLASS.CLASS_ID.PadLeft(10, '0')));
                int nResult = CAccessDB.NonQuery(sbSql.ToString());
                // Unlike CLASS_Update, a delete that affects 0 rows still returns true, so
                // deleting an ID that is not in the table counts as a success.
                if (nResult >= 0)
                {
                    nRes = true;
                    SysLog.Info("[BF_CLASS_M] DELETE 件数:" + nResult.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("CLASS_Delete OUT.");
            
            return nRes;
        }

        /// <summary>
        /// クラスマスタ新規インポート
        /// </summary>
        /// <returns> 1：成功　-1：致命的失敗　-2：新規失敗あり</returns>
        public static int CLASS_New_Import()
        {
            SysLog.Info("CLASS_New_Import IN.");

            int nRes = 1;
            try
            {
                //1 テーブルTruncate
                if (CLASS_Truncate())
                {
                    for (int nDB = 1; nDB < tbl_CLASS.Count; nDB++)
                    {
                        // ImportComSql.nClass_ID is a shared counter that goes up once per row.
                        // Its hex value is padded to eight digits after the "51" prefix: for
                        // example, counter 26 gives "1A", which becomes "510000001A".
                        ImportComSql.nClass_ID++;
                        tbl_CLASS[nDB].CLASS_ID = "51" + ImportComSql.nClass_ID.ToString("X").PadLeft(8, '0');

                        // Must run before the insert, because it fills DEP_UID, which the INSERT
                        // builder pads and which throws when null.
                        ImportClassSql.CLASS_UpdateData(nDB);

                        //3.DBへ実行する
                        if (1 != CLASS_ExecInsertSql(nDB))
                        {
                            SysLog.Error("CLASS_NAME:[" + ImportClassSql.tbl_CLASS[nDB].CLASS_NAME + "]" + Properties.Resources.MSG_CLASS_CSV_INSERT_FAILED);
                            //フラグは異常にする
                            nRes = -2;
                            CLASS_INSERT_FailedCount++;
                        }
                        else
                        {
                            CLASS_INSERT_SuccessCount++;
                        }

                    }
                }
                else
                {
                    nRes = -1;
                }
            }
            catch (Exception ex)
            {
                // An exception not caught by the inner helpers calls CAccessDB.Rollback and
                // reports -1.
                CAccessDB.Rollback();
                SysLog.Error(ex.Message);
                nRes = -1;
            }
            SysLog.Info("CLASS_New_Import OUT.");

            return nRes;
        }

        /// <summary>
        /// クラスマスタ差分インポート
        /// </summary>
        /// <returns>0:更新失敗　1：成功　-2：新規失敗</returns>
        public static int CLASS_Update_Import()
        {
            SysLog.Info("CLASS_Update_Import IN.");

            int nRes = 1;
            for (int nDB = 1; nDB < tbl_CLASS.Count; nDB++)
            {
                string CLASS_ID = "";
                // This lookup runs for every row, including rows to be deleted. When a match is
                // found, its CLASS_ID replaces the row's ID, and the UPDATE and DELETE statements
                // use that ID.
                int nExistFlg = CLASS_Get_UID(tbl_CLASS[nDB].DEP_CODE, tbl_CLASS[nDB].CO_CODE, tbl_CLASS[nDB].CLASS_NAME, ref CLASS_ID);//0：存在しない　1：存在する　2以上：重複
                if (nExistFlg>0 && (CLASS_ID!=""))
                    tbl_CLASS[nDB].CLASS_ID = CLASS_ID;
                //削除
                if (tbl_CLASS[nDB].IMPORT_FLAG == "2")
                {
                    if (nExistFlg == 1)
                    {
                        if (CLASS_Delete(tbl_CLASS[nDB]))
                            CLASS_DELETE_SuccessCount++;
                        else
                            CLASS_DELETE_FailedCount++;
                    }
                    else if(nExistFlg>1)
                    {
                        SysLog.Error("CLASS_NAME:[" + tbl_CLASS[nDB].CLASS_NAME + "] " + Properties.Resources.MSG_CLASS_DB_DATA_ERROR);//DBデータエラー
                    }
                }
                else
                {
                    //追加
                    if (ImportComSql.IsNum(tbl_CLASS[nDB].IMPORT_FLAG))//数字でInsert文
                    {
                        // A new row gets a newly generated ID from the same shared counter as
                        // CLASS_New_Import, so IDs depend on how far that counter has already
                        // gone.
                        if (nExistFlg == 0)//データベースに登録されてない場合
                        {
                            //ユニークIDを組み立てる
                            ImportComSql.nClass_ID++;
                            tbl_CLASS[nDB].CLASS_ID = "51" + ImportComSql.nClass_ID.ToString("X").PadLeft(8, '0');

                            ImportClassSql.CLASS_UpdateData(nDB);
                            if (1 != CLASS_ExecInsertSql(nDB))//1:成功、0：失敗、-1：ユニーク制約エラー
                            {
                                SysLog.Error("CLASS_NAME:[" + ImportClassSql.tbl_CLASS[nDB].CLASS_NAME + "]" + Properties.Resources.MSG_CLASS_CSV_INSERT_FAILED);
                                //フラグは異常にする
                                nRes = -2;
                                CLASS_INSERT_FailedCount++;
                            }
                            else
                            {
                                CLASS_INSERT_SuccessCount++;
                            }
                        }
                        else if (nExistFlg == 1)//Update文
                        {
                            ImportClassSql.CLASS_UpdateData(nDB);

                            bool nResult = CLASS_Update(tbl_CLASS[nDB]);
                            if (!nResult)
                            {
                                SysLog.Error("CLASS_NAME:[" + ImportClassSql.tbl_CLASS[nDB].CLASS_NAME + "]" + Properties.Resources.MSG_CLASS_CSV_UPDATE_FAILED);
                                // nResult is always false here, so this sets the result to 0. A
                                // later insert failure can overwrite it with -2 and the reverse,
                                // so the last failure decides the final value.
                                nRes = nResult == true ? 1 : 0;
                                CLASS_UPDATE_FailedCount++;
                            }
                            else
                            {
                                CLASS_UPDATE_SuccessCount++;
                            }
                        }
                        else 
                        {
                            // Two or more matching rows are logged as a data error, and the row is
                            // neither inserted nor updated.
                            SysLog.Error("CLASS_NAME:[" + tbl_CLASS[nDB].CLASS_NAME + "] " + Properties.Resources.MSG_CLASS_DB_DATA_ERROR);//DBデータエラー
                        }
                    }
                }
            }
            SysLog.Info("CLASS_Update_Import OUT.");
            return nRes;
        }

        /// <summary>
        /// クリア
        /// </summary>
        public static void CLASS_Clean()
        {
            CLASS_INSERT_SuccessCount = 0;
            CLASS_INSERT_FailedCount = 0;
            CLASS_UPDATE_SuccessCount = 0;
            CLASS_UPDATE_FailedCount = 0;
            CLASS_DELETE_SuccessCount = 0;
            CLASS_DELETE_FailedCount = 0;

            // Also empties tbl_CLASS, so CLASS_SetData must be called again before the next
            // import.
            tbl_CLASS.Clear();
        }
        /// <summary>
        /// クラスマスタログ
        /// </summary>
        public static void CLASS_ResultLog(int NewUpdataFlag)
        {
            // A flag of 1 logs only the insert counts, because a new import never updates or
            // deletes. Any other value logs all six counters.
            if (NewUpdataFlag == 1)//新規
            {
                SysLog.Info("「クラステーブル」新規成功件数：" + CLASS_INSERT_SuccessCount.ToString());
                SysLog.Info("「クラステーブル」新規失敗件数：" + CLASS_INSERT_FailedCount.ToString());
            }
            else//差分
            {
                SysLog.Info("「クラステーブル」新規成功件数：" + CLASS_INSERT_SuccessCount.ToString());//新規成功件数
                SysLog.Info("「クラステーブル」更新成功件数：" + CLASS_UPDATE_SuccessCount.ToString());//更新成功件数
                SysLog.Info("「クラステーブル」削除成功件数：" + CLASS_DELETE_SuccessCount.ToString());//削除成功件数

                SysLog.Info("「クラステーブル」新規失敗件数：" + CLASS_INSERT_FailedCount.ToString());//新規失敗件数
                SysLog.Info("「クラステーブル」更新失敗件数：" + CLASS_UPDATE_FailedCount.ToString());//更新失敗件数
                SysLog.Info("「クラステーブル」削除失敗件数：" + CLASS_DELETE_FailedCount.ToString());//削除失敗件数
            }
        }

        /// <summary>
        /// SQL文字列リテラル用に単一引用符をエスケープする
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside '...'; for example O'Neil
            // becomes O''Neil. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数字のみの値はそのまま、それ以外は文字列リテラルとしてSQL用の値を返す
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            // Returns NULL for empty input and leaves values made only of ASCII digits unquoted,
            // for example "3" becomes 3. Anything else is quoted: "A12" becomes 'A12' and "-1"
            // becomes '-1', because the minus sign is not a digit.
            if (string.IsNullOrEmpty(value)) return "NULL";
            foreach (char c in value)
            {
                if (c < '0' || c > '9') return "'" + EscapeSql(value) + "'";
            }
            return value;
        }
    }
}
