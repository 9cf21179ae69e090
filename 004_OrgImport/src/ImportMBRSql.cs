/*
 * Loads member rows parsed from a CSV into the static tbl_MBR list and writes them to the
 * US_MEMBER_M table. The SQL is built by string formatting and run through CAccessDB. MBR_SetData
 * must fill tbl_MBR first. MBR_New_Import then wipes the table and inserts every row, while
 * MBR_Update_Import deletes, inserts or updates each row according to its import flag and whether
 * its member code already exists; both loops start at index 1, so the first stored row is never
 * written. The static counters and ImportComSql.nUID are shared across calls, MBR_Clean resets the
 * counters and the list, and MBR_CheckUIDEnable and MBR_GetMaxCODE read OrgImport.MemberList
 * directly to check codes against nUID and to raise ImportDeptSql.maxUID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using OrgImport.Comm;
using OrgImport.Properties;

namespace OrgImport
{
    /*************************************************/
    /*TBL_US_MEMBER_M個人Master*/
    public class ImportMBRSql
    {
        //CSVファイル個人Master情報格納配列領域
        public static List<TBL_US_MEMBER_M> tbl_MBR = new List<TBL_US_MEMBER_M>();

        /// <summary>
        /// Per-outcome counters for a run; the import loops only ever increment them, MBR_Clean
        /// sets them back to zero, and MBR_ResultLog prints them.
        /// </summary>
        public static int MBR_INSERT_SuccessCount = 0;
        public static int MBR_INSERT_FailedCount = 0;
        public static int MBR_UPDATE_SuccessCount = 0;
        public static int MBR_UPDATE_FailedCount = 0;
        public static int MBR_DELETE_SuccessCount = 0;
        public static int MBR_DELETE_FailedCount = 0;

        //SQL文字列リテラル用エスケープ
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // ab'c becomes ab''c; callers add the surrounding quotes themselves, and null is
            // returned as null.
            return (value == null) ? null : value.Replace("'", "''");
        }

        //CSVファイル個人Master情報取得
        public static bool MBR_SetData(List<List<string>> mbrList)
        {
            SysLog.Info("MBR_SetData IN.", "MBR_SetData");

            // Appends to tbl_MBR without clearing it, so a second call without MBR_Clean adds the
            // rows again; index 0 is stored like any other row even though the import loops skip
            // it.
            for (int nLoop = 0; nLoop < mbrList.Count; nLoop++)
            {
                TBL_US_MEMBER_M tblMBRInfo = new TBL_US_MEMBER_M();

                // Every row must have at least five columns because indexes 1 to 4 are read; a
                // shorter row throws out of this method, which has no catch. An empty or null flag
                // becomes "A".
                tblMBRInfo.IMPORT_FLAG = (mbrList[nLoop][1] == null || mbrList[nLoop][1] == "") ? "A" : mbrList[nLoop][1];
                tblMBRInfo.REVERT_CO_UID = mbrList[nLoop][2];
                tblMBRInfo.MBR_CODE = mbrList[nLoop][3];
                tblMBRInfo.MBR_NAME = mbrList[nLoop][4];
                // MBR_UID starts out as the member code from column 3; MBR_Redo_ExecInsertSql
                // overwrites it with a generated value before its own insert.
                tblMBRInfo.MBR_UID = mbrList[nLoop][3];

                tbl_MBR.Add(tblMBRInfo);
            }
            SysLog.Info("MBR_SetData OUT.", "MBR_SetData");
            // Returns true whenever the loop finishes; a bad row surfaces only as an exception.
            return true;
        }
        /*********************************************************************/
        //US_MEMBER_M 新規SQL文作成
        public static string MBR_MakeInsertSql(int nNum)
        {
            SysLog.Info("MBR_MakeInsertSql IN.", "MBR_MakeInsertSql");
            StringBuilder sql = new StringBuilder();

            try
            {
                // Empty or null values become the bare keyword NULL, others are escaped and
                // quoted; REVERT_CO_UID is zero-padded to 10 characters first, e.g. 12 becomes
                // '0000000012', and PadLeft never shortens a longer value.
                string REVERT_CO_UID = (string.IsNullOrEmpty(tbl_MBR[nNum].REVERT_CO_UID)) ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].REVERT_CO_UID.PadLeft(10, '0')) + "'";
                string MBR_CODE = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_CODE))       ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].MBR_CODE) + "'";
                string MBR_NAME = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_NAME))       ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].MBR_NAME) + "'";

                // Only the first four columns take values and the rest are written as literal
                // NULL; MBR_UID is padded without a null check, so a null MBR_UID throws here and
                // lands in the catch.
                sql.AppendFormat("INSERT INTO US_MEMBER_M " +
                                 "(  MBR_UID" +
                                 ", REVERT_CO_UID" +
                                 ", MBR_CODE" +
                                 ", MBR_NAME" +
                                 ", MBR_KANA" +
                                 ", DOM_LOGIN_NAME" +
                                 ", EXCHANGE_ADDR" +
                                 ", EMAIL_ADDR" +
                                 ", NOTES_ADDR" +
                                 ", PORTABLE_PHONE_NO" +
                                 ", CONTACT_PHONE_NO" +
                                 ", PHONE_NO" +
                                 ", FAX_NO" +
                                 ", ZIP_CODE" +
                                 ", LOCATION_NAME" +
                                 ", ADDRESS" +
                                 ", ENTRANCE_YEAR" +
                                 ", DATE_OF_BIRTH" +
                                 ", SEX_DISTINCTION" +
                                 ", CUSTOM_ATTRIBUTE1" +
                                 ", CUSTOM_ATTRIBUTE2" +
                                 ", CUSTOM_ATTRIBUTE3" +
                                 ", CUSTOM_ATTRIBUTE4" +
                                 ", CUSTOM_ATTRIBUTE5" +
                                 ", CUSTOM_ATTRIBUTE6" +
                                 " ) values ( " +
                                 "'{0}',{1},{2},{3},NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)",
                                                          EscapeSql(tbl_MBR[nNum].MBR_UID.PadLeft(10, '0')),
                                                          REVERT_CO_UID,
                                                          MBR_CODE,
                                                          MBR_NAME);


            }
            catch (Exception ex)
            {
                // SQLファイルを作成出来ませんでした。[{0}]
                SysLog.Error(Resources.MSG_MEMBER_CSV_MAKE_SQL_FAILED + ex.Message, "MBR_MakeInsertSql");
            }
            SysLog.Info("MBR_MakeInsertSql OUT.", "MBR_MakeInsertSql");

            // On an exception nothing was appended, so an empty string is returned, which the
            // callers take as the signal not to execute anything.
            return sql.ToString();
        }

        /*********************************************************************/
        //US_MEMBER_M 新規SQL文作成
        public static string MBR_Redo_MakeInsertSql(int nNum)
        {
            // Builds the same statement as MBR_MakeInsertSql and differs only in the method name
            // it logs under; its caller sets MBR_UID to a generated value beforehand.
            SysLog.Info("MBR_Redo_MakeInsertSql IN.", "MBR_Redo_MakeInsertSql");
            StringBuilder sql = new StringBuilder();

            try
            {
                string REVERT_CO_UID = (string.IsNullOrEmpty(tbl_MBR[nNum].REVERT_CO_UID)) ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].REVERT_CO_UID.PadLeft(10, '0')) + "'";
                string MBR_CODE = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_CODE)) ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].MBR_CODE) + "'";
                string MBR_NAME = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_NAME)) ? "NULL" : "'" + EscapeSql(tbl_MBR[nNum].MBR_NAME) + "'";

                sql.AppendFormat("INSERT INTO US_MEMBER_M " +
                                 "(  MBR_UID" +
                                 ", REVERT_CO_UID" +
                                 ", MBR_CODE" +
                                 ", MBR_NAME" +
                                 ", MBR_KANA" +
                                 ", DOM_LOGIN_NAME" +
                                 ", EXCHANGE_ADDR" +
                                 ", EMAIL_ADDR" +
                                 ", NOTES_ADDR" +
                                 ", PORTABLE_PHONE_NO" +
                                 ", CONTACT_PHONE_NO" +
                                 ", PHONE_NO" +
                                 ", FAX_NO" +
                                 ", ZIP_CODE" +
                                 ", LOCATION_NAME" +
                                 ", ADDRESS" +
                                 ", ENTRANCE_YEAR" +
                                 ", DATE_OF_BIRTH" +
                                 ", SEX_DISTINCTION" +
                                 ", CUSTOM_ATTRIBUTE1" +
                                 ", CUSTOM_ATTRIBUTE2" +
                                 ", CUSTOM_ATTRIBUTE3" +
                                 ", CUSTOM_ATTRIBUTE4" +
                                 ", CUSTOM_ATTRIBUTE5" +
                                 ", CUSTOM_ATTRIBUTE6" +
                                 " ) values ( " +
                                 "'{0}',{1},{2},{3},NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)",
                                                          EscapeSql(tbl_MBR[nNum].MBR_UID.PadLeft(10, '0')),
                                                          REVERT_CO_UID,
                                                          MBR_CODE,
                                                          MBR_NAME);


            }
            catch (Exception ex)
            {
                // SQLファイルを作成出来ませんでした。[{0}]
                SysLog.Error(Resources.MSG_MEMBER_CSV_MAKE_SQL_FAILED + ex.Message, "MBR_Redo_MakeInsertSql");
            }
            SysLog.Info("MBR_Redo_MakeInsertSql OUT.", "MBR_Redo_MakeInsertSql");

            return sql.ToString();
        }

        //US_MEMBER_M 新規INSERT実行
        public static int MBR_ExecInsertSql(int nNum)
        {
            SysLog.Info("MBR_ExecInsertSql IN.", "MBR_ExecInsertSql");
            int ret1 = 0;

            string sql = "";
            string MBR_NAME;
            string MBR_UID;

            try
            {
                // An empty statement means building failed; ret1 then stays 0, which the import
                // loops count as a failure because they require exactly 1.
                sql = MBR_MakeInsertSql(nNum);
                if (!string.IsNullOrEmpty(sql))
                {
                    // ret1 is the affected-row count from CAccessDB.NonQuery and is returned
                    // unchanged; callers count success only when it equals 1.
                    ret1 = CAccessDB.NonQuery(sql);
                    if (ret1 >= 0)
                    {
                        MBR_NAME = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_NAME)) ? "NULL" : "'" + tbl_MBR[nNum].MBR_NAME + "'";

                        SysLog.Info("[US_MEMBER_M] INSERT 件数:" + ret1.ToString(), "MBR_ExecInsertSql");

                        // The UID handed to ImportComSql.US_UID_M_update is the member code padded
                        // to 10 characters, e.g. 3000001A gives 003000001A, passed together with
                        // the constant "03".
                        MBR_UID = tbl_MBR[nNum].MBR_CODE.PadLeft(10, '0');

                        // Runs only after a non-negative insert count; an exception from it is
                        // caught below and handled like an insert error although the member row
                        // has already been written.
                        ImportComSql.US_UID_M_update(tbl_MBR[nNum].REVERT_CO_UID, tbl_MBR[nNum].MBR_CODE, "03", MBR_UID);


                    }
                }
            }
            catch (Exception ex)
            {
                // [個人コード]出力に失敗しました。
                if (ex.Message.IndexOf("US_MEMBER_M_PK") != -1)
                {
                    // A message containing US_MEMBER_M_PK returns -1 and any other error returns
                    // 0; both differ from 1, so callers count either as a failed insert.
                    SysLog.Error("MBR_CODE:[" + tbl_MBR[nNum].MBR_CODE + "]" + Resources.MSG_MEMBER_CSV_INSERT_FAILED, "MBR_ExecInsertSql");
                    SysLog.Error(sql, "MBR_ExecInsertSql");
                    SysLog.Error(ex.Message, "MBR_ExecInsertSql");
                    ret1 = -1;
                }
                else
                {
                    SysLog.Error(sql, "MBR_ExecInsertSql");
                    SysLog.Error(ex.Message, "MBR_ExecInsertSql");
                    ret1 = 0;
                }


            }
            SysLog.Info("MBR_ExecInsertSql OUT.", "MBR_ExecInsertSql");
            return ret1;
        }

        //US_MEMBER_M 新規INSERT実行
        public static int MBR_Redo_ExecInsertSql(int nNum)
        {
            SysLog.Info("MBR_Redo_ExecInsertSql IN.", "MBR_Redo_ExecInsertSql");
            int ret1 = 0;

            string sql = "";

            try
            {
                string MBR_NAME = (string.IsNullOrEmpty(tbl_MBR[nNum].MBR_NAME)) ? "NULL" : "'" + tbl_MBR[nNum].MBR_NAME + "'";

                StringBuilder stb = new StringBuilder();
                // The UID is "03" followed by ImportComSql.nUID in 8 uppercase hex digits, e.g.
                // nUID 26 gives 030000001A, already 10 characters so the later PadLeft(10) leaves
                // it as is; nUID is not advanced here, so a second call without changing it yields
                // the same UID.
                stb.AppendFormat("03{0:X8}", ImportComSql.nUID);

                // Replaces the code-derived MBR_UID in tbl_MBR so that MBR_Redo_MakeInsertSql
                // writes the generated value.
                tbl_MBR[nNum].MBR_UID = stb.ToString();

                sql = MBR_Redo_MakeInsertSql(nNum);
                if (!string.IsNullOrEmpty(sql))
                {
                    ret1 = CAccessDB.NonQuery(sql);
                    if (ret1 >= 0)
                    {
                        SysLog.Info("[US_MEMBER_M] INSERT 件数:" + ret1.ToString(), "MBR_Redo_ExecInsertSql");
                    }
                    // US_CO_ATTACHED_M 作成
                    sql = "insert into US_CO_ATTACHED_M (CO_UID,MBR_UID,MBR_CODE) VALUES('" + EscapeSql(tbl_MBR[nNum].REVERT_CO_UID.PadLeft(10, '0')) +
                                                          "','" + EscapeSql(tbl_MBR[nNum].MBR_UID.PadLeft(10, '0'))   +
                                                          "','" + EscapeSql(tbl_MBR[nNum].MBR_CODE)          +
                                                        "')";
                    // The US_CO_ATTACHED_M row is inserted whatever count the member insert
                    // returned; a null REVERT_CO_UID throws at PadLeft and goes to the catch.
                    int retInertSql = CAccessDB.NonQuery(sql);
                    SysLog.Info("[US_CO_ATTACHED_M] INSERT 件数:" + retInertSql.ToString(), "MBR_Redo_ExecInsertSql");


                    // Returns 1 once both statements ran without an exception, regardless of the
                    // row counts they reported.
                    ret1 = 1;
                }
            }
            catch (Exception ex)
            {
                // [個人コード]出力に失敗しました。
                SysLog.Error(sql, "MBR_Redo_ExecInsertSql");
                SysLog.Error(ex.Message, "MBR_Redo_ExecInsertSql");
            }
            SysLog.Info("MBR_Redo_ExecInsertSql OUT.", "MBR_Redo_ExecInsertSql");
            // After an exception ret1 keeps its last value: 0 if the failure came before the
            // member insert ran, otherwise that insert's row count.
            return ret1;
        }


        /*********************************************************************/
        //US_MEMBER_M 全件削除
        public static bool MBR_Truncate()
        {
            SysLog.Info("MBR_Truncate IN.", "MBR_Truncate");

            bool ret = false;
            string sql = "";

            try
            {
                // Removes all rows with a plain DELETE; any non-negative count is success, so an
                // already empty table still returns true.
                sql = "DELETE FROM US_MEMBER_M";

                if (!string.IsNullOrEmpty(sql))
                {
                    int ret1 = CAccessDB.NonQuery(sql);
                    if (ret1 >= 0)
                    {
                        ret = true;

                        SysLog.Info("[US_MEMBER_M] TRUNCATE 件数:" + ret1.ToString(), "MBR_Truncate");
                    }
                }
            }
            catch (Exception ex)
            {
                //個人TBL全件削除に失敗しました。
                SysLog.Error(sql, "MBR_Truncate");
                SysLog.Error(ex.Message, "MBR_Truncate");
            }
            SysLog.Info("MBR_Truncate OUT.", "MBR_Truncate");
            return ret;
        }

        /*********************************************************************/
        public static int MBR_Count_By_MBR_CODE(string MBR_CODE)
        {
            SysLog.Info("MBR_Count_By_MBR_CODE IN.", "MBR_Count_By_MBR_CODE");

            DataSet oDs = new DataSet();
            int cnt = 0;

            //SELECT文作成
            StringBuilder sb_sql = new StringBuilder();

            // An empty or null code is compared with the literal NULL instead of a quoted string.
            string MBR_CODE2 = (string.IsNullOrEmpty(MBR_CODE)) ? "NULL" : "'" + EscapeSql(MBR_CODE) + "'";
            sb_sql.AppendFormat("SELECT COUNT(1) AS CN FROM US_MEMBER_M WHERE MBR_CODE={0}", MBR_CODE2);

            try
            {
                oDs = CAccessDB.Fill(sb_sql.ToString());
                if ((oDs != null) && (oDs.Tables.Count > 0) && (oDs.Tables[0].Rows.Count > 0))
                {
                    // The count is read through the CN alias; an empty result or an exception
                    // leaves cnt at 0, so an error looks the same as an absent code and
                    // MBR_Update_Import then attempts an insert.
                    cnt = (Convert.ToInt32(oDs.Tables[0].Rows[0]["CN"].ToString()));

                    SysLog.Info("[US_MEMBER_M] SELECT 件数:" + cnt.ToString(), "MBR_Count_By_MBR_CODE");
                }
                else
                {
                    SysLog.Info("[US_MEMBER_M] SELECT 件数:0", "MBR_Count_By_MBR_CODE");
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sb_sql.ToString(), "MBR_Count_By_MBR_CODE");
                SysLog.Error(ex.Message, "MBR_Count_By_MBR_CODE");
            }
            SysLog.Info("MBR_Count_By_MBR_CODE OUT.", "MBR_Count_By_MBR_CODE");
            return cnt;
        }
        /*********************************************************************/
        //US_MEMBER_M MBR_UID取得
        public static int MBR_UID_By_MBR_CODE(string MBR_CODE, ref string MBR_UID)
        {
            SysLog.Info("MBR_UID_By_MBR_CODE IN.", "MBR_UID_By_MBR_CODE");

            int rid = 0;
            DataSet oDs = new DataSet();

            //SELECT文作成
            StringBuilder sb_sql = new StringBuilder();

            string MBR_CODE2 = (string.IsNullOrEmpty(MBR_CODE)) ? "NULL" : "'" + EscapeSql(MBR_CODE) + "'";
            sb_sql.AppendFormat("SELECT MBR_UID FROM US_MEMBER_M WHERE MBR_CODE={0}", MBR_CODE2);

            try
            {
                oDs = CAccessDB.Fill(sb_sql.ToString());
                if ((oDs != null) && (oDs.Tables.Count > 0) && (oDs.Tables[0].Rows.Count > 0))
                {
                    // Returns the number of matching rows and copies only the first row's MBR_UID
                    // into the ref argument; with no rows or an error, 0 is returned and MBR_UID
                    // keeps the caller's value.
                    rid = oDs.Tables[0].Rows.Count;

                    MBR_UID = oDs.Tables[0].Rows[0]["MBR_UID"].ToString();

                    SysLog.Info("[US_MEMBER_M] SELECT 件数:" + rid.ToString(), "MBR_UID_By_MBR_CODE");
                }
                else
                {
                    SysLog.Info("[US_MEMBER_M] SELECT 件数:0", "MBR_UID_By_MBR_CODE");
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sb_sql.ToString(), "MBR_UID_By_MBR_CODE");
                SysLog.Error(ex.Message, "MBR_UID_By_MBR_CODE");
            }
            SysLog.Info("MBR_UID_By_MBR_CODE OUT.", "MBR_UID_By_MBR_CODE");
            return rid;
        }

        /*********************************************************************/
        //US_MEMBER_M 更新
        public static bool MBR_Update(TBL_US_MEMBER_M tblMBR)
        {
            SysLog.Info("MBR_Update IN.", "MBR_Update");

            bool ret = false;

            StringBuilder SQLSTR = new StringBuilder();

            try
            {
                string REVERT_CO_UID = (string.IsNullOrEmpty(tblMBR.REVERT_CO_UID)) ? "NULL" : "'" + EscapeSql(tblMBR.REVERT_CO_UID.PadLeft(10, '0')) + "'";
                string MBR_CODE = (string.IsNullOrEmpty(tblMBR.MBR_CODE)) ? "NULL" : "'" + EscapeSql(tblMBR.MBR_CODE) + "'";
                string MBR_NAME = (string.IsNullOrEmpty(tblMBR.MBR_NAME)) ? "NULL" : "'" + EscapeSql(tblMBR.MBR_NAME) + "'";

                // Rows are matched by MBR_CODE alone; only REVERT_CO_UID and MBR_NAME change,
                // while MBR_UID and the code stay as stored.
                SQLSTR.AppendFormat("UPDATE US_MEMBER_M SET " +
                    " REVERT_CO_UID={0}" +
                    ",MBR_NAME={1}" +
                    " WHERE MBR_CODE={2}",
                    REVERT_CO_UID,
                    MBR_NAME,
                    MBR_CODE
                    );


                int ret1 = CAccessDB.NonQuery(SQLSTR.ToString());
                // Success needs at least one updated row, so a code that has meanwhile vanished
                // returns false.
                if (ret1 > 0)
                {
                    ret = true;

                    SysLog.Info("[BF_COMPUTER_M] UPDATE 件数:" + ret1.ToString(), "MBR_Update");
                }
            }
            catch (Exception ex)
            {
                // [個人コード]更新に失敗しました。
                SysLog.Info(SQLSTR.ToString(), "MBR_Update");
                SysLog.Error(ex.Message, "MBR_Update");

            }
            SysLog.Info("MBR_Update OUT.", "MBR_Update");
            return ret;
        }
        /*********************************************************************/
        //US_MEMBER_M 削除
        public static bool MBR_Delete(TBL_US_MEMBER_M tblMBR)
        {
            SysLog.Info("MBR_Delete IN.", "MBR_Delete");

            bool ret = false;

            StringBuilder SQLSTR = new StringBuilder();

            try
            {
                string MBR_CODE = (string.IsNullOrEmpty(tblMBR.MBR_CODE)) ? "NULL" : "'" + EscapeSql(tblMBR.MBR_CODE) + "'";
                string MBR_NAME = (string.IsNullOrEmpty(tblMBR.MBR_NAME)) ? "NULL" : "'" + EscapeSql(tblMBR.MBR_NAME) + "'";

                // A row is removed only when both code and name match; zero deleted rows is still
                // accepted as success by the >= 0 test below.
                SQLSTR.AppendFormat("DELETE FROM US_MEMBER_M WHERE MBR_CODE={0} AND MBR_NAME={1} ",
                                    MBR_CODE,
                                    MBR_NAME
                                   );

                int ret1 = CAccessDB.NonQuery(SQLSTR.ToString());
                if (ret1 >= 0)
                {
                    ret = true;

                    SysLog.Info("[BF_COMPUTER_M] DELETE 件数:" + ret1.ToString(), "MBR_Delete");

                    SQLSTR = new StringBuilder();
                    // The US_UID_M entry is matched on UNIQUE_IDENTITY equal to the code padded to
                    // 10 characters, e.g. 3000001A becomes 003000001A, and is deleted only after
                    // the member DELETE has run.
                    SQLSTR.AppendFormat("DELETE FROM US_UID_M WHERE UNIQUE_IDENTITY='{0}'",
                                                        EscapeSql(tblMBR.MBR_CODE.PadLeft(10, '0'))
                                       );

                    ret1 = CAccessDB.NonQuery(SQLSTR.ToString());
                    // This result cannot change the outcome, since ret is already true at this
                    // point.
                    if (ret1 >= 0)
                    {
                        ret = true;

                        SysLog.Info("[US_UID_M] DELETE 件数:" + ret1.ToString(), "MBR_Delete");
                    }
                }
            }
            catch (Exception ex)
            {
                // [個人コード]削除に失敗しました。
                SysLog.Info(SQLSTR.ToString(), "MBR_Delete");
                SysLog.Error(ex.Message, "MBR_Delete");
            }

            SysLog.Info("MBR_Delete OUT.", "MBR_Delete");
            return ret;
        }

        /*********************************************************************/
        //個人Master新規
        public static int MBR_New_Import()
        {
            SysLog.Info("MBR_New_Import IN.", "MBR_New_Import");

            int ret = 1;

            try
            {
                // Inserts run only after the wipe succeeds; if it fails the method returns -1 with
                // nothing inserted and no failure counted.
                if (MBR_Truncate())
                {    //個人Master全件削除
                    // Index 0 is skipped; a row counts as inserted only when MBR_ExecInsertSql
                    // reports exactly one row.
                    for (int nLoop = 1; nLoop < tbl_MBR.Count; nLoop++)
                    {
                        //個人CSV取得内容個人テーブルINSERT処理
                        if (MBR_ExecInsertSql(nLoop) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_MBR[nLoop].MBR_CODE + "]" + Resources.MSG_MEMBER_CSV_INSERT_FAILED, "MBR_New_Import");

                            //フラグ
                            ret = -2;
                            // A failed row sets ret to -2 and the loop carries on with the next
                            // row.
                            MBR_INSERT_FailedCount++;
                        }
                        else
                        {
                            // ImportComSql.nUID advances only on success, so after the loop it has
                            // grown by the number of rows inserted; MBR_CheckUIDEnable and
                            // MBR_Redo_ExecInsertSql both read it.
                            ImportComSql.nUID++;
                            MBR_INSERT_SuccessCount++;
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
                // Reached only by exceptions escaping the loop; per-row errors are caught inside
                // MBR_ExecInsertSql and never trigger this rollback.
                CAccessDB.Rollback();
                SysLog.Error(ex.Message, "MBR_New_Import");
                ret = -1;
            }

            SysLog.Info("MBR_New_Import, ImportComSql.nUID:" + ImportComSql.nUID.ToString(), "MBR_New_Import");

            SysLog.Info("MBR_New_Import OUT.", "MBR_New_Import");
            return ret;
        }

        /*********************************************************************/
        //個人Master更新
        public static int MBR_Update_Import()
        {
            SysLog.Info("MBR_Update_Import IN.", "MBR_Update_Import");

            int ret = 1;
            // Index 0 is skipped. Flag "2" deletes; any other flag accepted by ImportComSql.IsNum
            // leads to an insert or update; remaining flags are passed over without counting.
            for (int nLoop = 1; nLoop < tbl_MBR.Count; nLoop++)
            {
                //個人CSV取得内容個人テーブル削除/UPDATE/INSERT処理
                if (tbl_MBR[nLoop].IMPORT_FLAG == "2")
                {
                    if (MBR_Delete(tbl_MBR[nLoop]))
                    {
                        MBR_DELETE_SuccessCount++;
                    }
                    else
                    {
                        MBR_DELETE_FailedCount++;
                    }
                }
                else if (ImportComSql.IsNum(tbl_MBR[nLoop].IMPORT_FLAG))
                {
                    // Zero matches inserts, one match updates, and more than one is only logged as
                    // a data error with no counter touched.
                    int cnt = MBR_Count_By_MBR_CODE(tbl_MBR[nLoop].MBR_CODE);
                    if (cnt == 0)
                    {
                        if (MBR_ExecInsertSql(nLoop) != 1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_MBR[nLoop].MBR_CODE + "]" + Resources.MSG_MEMBER_CSV_INSERT_FAILED, "MBR_Update_Import");

                            //フラグ
                            ret = -2;
                            MBR_INSERT_FailedCount++;
                        }
                        else
                        {
                            ImportComSql.nUID++;
                            MBR_INSERT_SuccessCount++;
                        }
                    }
                    else if (cnt == 1)
                    {
                        bool ret1 = MBR_Update(tbl_MBR[nLoop]);
                        if (!ret1)
                        {
                            SysLog.Error("MBR_CODE:[" + tbl_MBR[nLoop].MBR_CODE + "]" + Resources.MSG_MEMBER_CSV_UPDATE_FAILED, "MBR_Update_Import");

                            // Always yields 0 in this branch since ret1 is false, so ret reports
                            // the latest failure kind: -2 after an insert failure, 0 after an
                            // update failure, while delete failures leave it as it was.
                            ret = ret1 ? 1 : 0;
                            MBR_UPDATE_FailedCount++;
                        }
                        else
                        {
                            MBR_UPDATE_SuccessCount++;
                        }
                    }
                    else
                    {
                        // [{0}エラー]<br/>データベースのデータに誤りがあります。
                        SysLog.Error("MBR_CODE:[" + tbl_MBR[nLoop].MBR_CODE + "] " + Resources.MSG_MEMBER_DB_DATA_ERROR, "MBR_Update_Import");

                    }
                }

            }

            SysLog.Info("MBR_Update_Import, ImportComSql.nUID:" + ImportComSql.nUID.ToString(), "MBR_Update_Import");

            SysLog.Info("MBR_Update_Import OUT.", "MBR_Update_Import");
            return ret;
        }


        //テーブルクリア
        public static void MBR_Clean()
        {
            // Needed before loading another file, because MBR_SetData appends and the counters
            // only grow; ImportComSql.nUID is not reset here.
            MBR_INSERT_SuccessCount = 0;
            MBR_INSERT_FailedCount = 0;
            MBR_UPDATE_SuccessCount = 0;
            MBR_UPDATE_FailedCount = 0;
            MBR_DELETE_SuccessCount = 0;
            MBR_DELETE_FailedCount = 0;

            tbl_MBR.Clear();
        }

        /*********************************************************************/
        //CSVファイル個人Master UIDチェック
        //戻り値　true:エラー無し false:エラー有り
        public static bool MBR_CheckUIDEnable(ref int nLine, ref string mbrCode, ref string mbrCodeWant)
        {
            SysLog.Info("MBR_CheckUIDEnable IN.", "MBR_CheckUIDEnable");

            long maxDeptUID = 0;
            bool bRet = true;
            string mbrCode0 = "";

            try
            {
                //各行項目チェック
                if(OrgImport.MemberList != null && OrgImport.MemberList.Count > 1)
                { 
                    // Starts at row 1 and checks only rows whose flag is non-empty, not "2" and
                    // accepted by ImportComSql.IsNum.
                    for (int nLoop = 1; nLoop < OrgImport.MemberList.Count; nLoop++)
                    {
                        if ((OrgImport.MemberList[nLoop][1] != "") &&
                            (OrgImport.MemberList[nLoop][1] != "2") &&
                            (ImportComSql.IsNum(OrgImport.MemberList[nLoop][1])))
                        {
                            mbrCode0 = OrgImport.MemberList[nLoop][3];
                            // A code already present in US_MEMBER_M passes without the range check
                            // below.
                            if (MBR_Count_By_MBR_CODE(mbrCode0) > 0)
                            {
                                bRet = true;
                            }
                            else
                            {
                                // Codes of two characters or fewer are not checked.
                                if (mbrCode0.Length > 2)
                                {
                                    //個人コード変換HEX->INT
                                    maxDeptUID = Convert.ToInt32((mbrCode0.Substring(1)), 16);
                                    SysLog.Info("MBR_CODE:" + maxDeptUID.ToString() + "    ImportComSql.nUID:" + ImportComSql.nUID.ToString(), "MBR_CheckUIDEnable");
                                    // The code minus its first character is parsed as hex; base-16
                                    // Convert.ToInt32 reads eight-digit values from 80000000
                                    // upward as negative, so the <= 0 test rejects them. A value
                                    // not above nUID also fails: with nUID 31, code 300000010
                                    // parses to 16 and is rejected.
                                    if (((maxDeptUID <= 0) || (maxDeptUID >= Int32.MaxValue)) || (maxDeptUID <= ImportComSql.nUID))
                                    {
                                        nLine = nLoop;        //エラー行
                                        StringBuilder str = new StringBuilder();
                                        // Suggests "3" plus nUID + 1 in 8 hex digits, e.g. nUID 31
                                        // gives 300000020, and the loop stops at the first bad
                                        // row.
                                        str.AppendFormat("3{0:X8}", (ImportComSql.nUID + 1));
                                        mbrCodeWant = str.ToString();

                                        mbrCode = mbrCode0;

                                        bRet = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error("MBR_CheckUIDEnable Error:" + ex.Message + mbrCode0, "MBR_CheckUIDEnable");

                // A code with non-hex characters or more than eight hex digits throws on parsing
                // and ends here with false, leaving nLine, mbrCode and mbrCodeWant unchanged.
                bRet = false;
            }

            SysLog.Info("MBR_CheckUIDEnable OUT.", "MBR_CheckUIDEnable");
            return bRet;
        }
        /*********************************************************************/
        //CSVファイル個人Master 最大UID取得
        //種類利用のため部署UIDを個人UIDの最大値とする
        //戻り値　true:成功 false:失敗
        public static bool MBR_GetMaxCODE(bool bNewFlag)
        {
            SysLog.Info("MBR_GetMaxCODE IN.", "MBR_GetMaxCODE");

            bool bRet = true;
            string mbrCode = "";

            try
            {
                if(OrgImport.MemberList != null && OrgImport.MemberList.Count > 1)
                { 
                    for (int nLoop = 1; nLoop < OrgImport.MemberList.Count; nLoop++)
                    {
                        // With bNewFlag every row from index 1 counts; otherwise only rows with a
                        // non-empty, non-"2" flag accepted by ImportComSql.IsNum, the same filter
                        // MBR_CheckUIDEnable uses.
                        if (bNewFlag)
                        {
                            // Unlike MBR_CheckUIDEnable, the first two characters are dropped
                            // before hex parsing, e.g. 030000001A leaves 0000001A, which is 26;
                            // ImportDeptSql.maxUID only ever rises.
                            mbrCode = OrgImport.MemberList[nLoop][3];
                            if (mbrCode.Length > 2)
                            {
                                //個人コード変換HEX->INT
                                ImportDeptSql.maxUID = Math.Max(ImportDeptSql.maxUID, Convert.ToInt32((mbrCode.Substring(2)), 16));
                            }
                        }
                        else
                        {
                            if ((OrgImport.MemberList[nLoop][1] != "") &&
                                (OrgImport.MemberList[nLoop][1] != "2") &&
                                (ImportComSql.IsNum(OrgImport.MemberList[nLoop][1])))
                            {
                                mbrCode = OrgImport.MemberList[nLoop][3];
                                if (mbrCode.Length > 2)
                                {
                                    //個人コード変換HEX->INT
                                    ImportDeptSql.maxUID = Math.Max(ImportDeptSql.maxUID, Convert.ToInt32((mbrCode.Substring(2)), 16));
                                }
                            }
                        }
                    }
                    SysLog.Info("maxUID:" + ImportDeptSql.maxUID.ToString() + "    ImportComSql.nUID:" + ImportComSql.nUID.ToString(), "MBR_GetMaxCODE");
                }
            }
            catch (Exception ex)
            {
                // [{0}エラー]<br/>CSVファイル個人Master 最大UID取得に失敗しました。
                SysLog.Error("MBR_GetMaxCODE Error:" + ex.Message + mbrCode, "MBR_GetMaxCODE");
                // Rows handled before the failing one have already raised ImportDeptSql.maxUID,
                // and that change stays in place.
                bRet = false;
            }

            SysLog.Info("MBR_GetMaxCODE OUT.", "MBR_GetMaxCODE");
            return bRet;
        }
        /************************************************************************/
        //INSERT/UPDATE/DELETE件数終ログ出力
        public static void MBR_ResultLog(int NewUpdataFlag)
        {
            // Flag 1 logs only the insert counts, the only ones MBR_New_Import changes; any other
            // value logs all six counters.
            if (NewUpdataFlag == 1)
            {
                SysLog.Info("「個人Master」新規成功件数：" + MBR_INSERT_SuccessCount.ToString(), "MBR_ResultLog");
                SysLog.Info("「個人Master」新規失敗件数：" + MBR_INSERT_FailedCount.ToString(), "MBR_ResultLog");
            }
            else
            {
                SysLog.Info("「個人Master」新規成功件数：" + MBR_INSERT_SuccessCount.ToString(), "MBR_ResultLog");
                SysLog.Info("「個人Master」更新成功件数：" + MBR_UPDATE_SuccessCount.ToString(), "MBR_ResultLog");
                SysLog.Info("「個人Master」削除成功件数：" + MBR_DELETE_SuccessCount.ToString(), "MBR_ResultLog");

                SysLog.Info("「個人Master」新規失敗件数：" + MBR_INSERT_FailedCount.ToString(), "MBR_ResultLog");
                SysLog.Info("「個人Master」更新失敗件数：" + MBR_UPDATE_FailedCount.ToString(), "MBR_ResultLog");
                SysLog.Info("「個人Master」削除失敗件数：" + MBR_DELETE_FailedCount.ToString(), "MBR_ResultLog");
            }
        }

    }
}
