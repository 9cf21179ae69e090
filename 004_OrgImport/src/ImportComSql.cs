/*
 * Static helpers for an organization import that run SQL through Comm.CAccessDB: they read and
 * write numbering counters, load and insert policy sets and companies, insert or update department
 * settings, and empty or rebuild several tables. Most database methods catch exceptions
 * themselves, log the statement and the message through SysLog, and report failure as false, zero
 * or a default value instead of throwing. Numbering values pass through static fields:
 * US_NUMBERING_Select loads nUID and BF_NUMBERING_Select loads nClass_ID and nComputer_ID, and the
 * matching Update methods write those fields back, so each Select should run before its Update.
 * Statements are built by string formatting, with text values passed through EscapeSql and numeric
 * values formatted directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text;

namespace OrgImport
{
    /// <summary>
    /// 共通SQLを管理するクラス
    /// </summary>
    class ImportComSql
    {
        /// <summary>
        /// Holds the last UID counter read by US_NUMBERING_Select. US_NUMBERING_Update uses it as
        /// the starting value and as the threshold it compares ImportDeptSql.maxUID against.
        /// </summary>
        public static long nUID = 0;
        /// <summary>
        /// Holds the CLASS_ID counter read by BF_NUMBERING_Select. BF_NUMBERING_Update writes back
        /// whatever value it has at the time of the call.
        /// </summary>
        public static long nClass_ID = 0;
        /// <summary>
        /// Holds the COMPUTER_ID counter read by BF_NUMBERING_Select. BF_NUMBERING_Update writes it
        /// back after CLASS_ID.
        /// </summary>
        public static long nComputer_ID = 0;
        public static List<TBL_BF_PLICYSET_M> tbl_POLSET = new List<TBL_BF_PLICYSET_M>();
        /// <summary>
        /// Replaced by US_COMPANY_M_Select on every call. That method first clears the old list, so
        /// a caller still holding the previous list sees it emptied.
        /// </summary>
        public static List<TBL_US_COMPANY_M> tbl_Company = new List<TBL_US_COMPANY_M>();

        /// <summary>
        /// SQL文字列リテラル用にシングルクォートをエスケープ
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal: O'Neil
            // becomes O''Neil. Null passes through unchanged; when it is concatenated or formatted
            // into a statement, it becomes the empty literal ''.
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// US_NUMBERING の UID　の最大値＋１を更新
        /// </summary>
        /// <returns>成功判断</returns>
        public static bool US_NUMBERING_Update()
        {
            SysLog.Info("US_NUMBERING_Update IN.");

            bool blret = false;

            // Starts from the counter last loaded into nUID. When ImportDeptSql.maxUID is not
            // greater than nUID, that loaded value is written back unchanged.
            long nMaxId = nUID;     //初期化
            // Only when the import's maximum is ahead of the stored counter is the real maximum
            // read from the department and member tables. Example: nUID=100 and maxUID=150, and
            // MAXUUID_Select finds hex 9A, so 154 is written. If MAXUUID_Select returns its
            // nonzero result, that value is used even when it is lower than maxUID.
            if (ImportDeptSql.maxUID > nUID)
            {
                nMaxId = MAXUUID_Select();
                // MAXUUID_Select returns 0 both on error and when no row comes back, so in either
                // case the import's own maximum is used.
                if (nMaxId == 0)
                {
                    nMaxId = ImportDeptSql.maxUID;
                }
            }
            SysLog.Info("US_NUMBERING_Update, ImportDeptSql.maxUID:" + ImportDeptSql.maxUID.ToString() + ", nUID:" + nUID);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("UPDATE US_NUMBERING SET LAST_NUMBER = {0} WHERE (NUMBERING_KEY = 'UID')", nMaxId);

            DataSet ds = new DataSet();

            try
            {
                int nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                // Success means any non-negative affected count, so 0 rows updated (no 'UID' key
                // row) still returns true.
                if (nRet >= 0)
                {
                    blret = true;
                    SysLog.Info("[US_NUMBERING_M] UPDATE 件数:" + nRet.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_NUMBERING_Update OUT.");

            return blret;
        }

        /// <summary>
        /// US_NUMBERING のUIDを初期化
        /// </summary>
        /// <returns>成功判断</returns>
        public static bool US_NUMBERING_Init()
        {
            SysLog.Info("US_NUMBERING_Init IN.");

            bool blret = false;

            // nMaxId is not used here; the counter is always reset to the fixed value 1.
            long nMaxId = nUID;     //初期化
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("UPDATE US_NUMBERING SET LAST_NUMBER = {0} WHERE (NUMBERING_KEY = 'UID')", 1);
            DataSet ds = new DataSet();

            try
            {
                int nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                if (nRet >= 0)
                {
                    blret = true;
                    SysLog.Info("[US_NUMBERING_M] UPDATE 件数:" + nRet.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_NUMBERING_Update OUT.");

            return blret;
        }

        /// <summary>
        /// US_NUMBERING の UID　の最大値を取得
        /// </summary>
        /// <returns>UIDの最大値</returns>
        public static long US_NUMBERING_Select()
        {
            SysLog.Info("US_NUMBERING_Update IN.");

            // Reads the counter as an int on the database side, then converts it again with
            // Convert.ToInt32. A value outside the int range throws, is caught and logged, and the
            // earlier nUID is returned.
            string strSql = "SELECT CONVERT(int, LAST_NUMBER) AS UIDCnt From US_NUMBERING WHERE (NUMBERING_KEY = 'UID')";
            DataSet ds = new DataSet();

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used. If no row exists, nUID keeps its previous value
                    // and that value is returned.
                    nUID = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_NUMBERING_Update OUT.");

            return nUID;
        }

        /// <summary>
        /// BF_NUMBERINGテーブルのClass_IDをUpdateする。
        /// </summary>
        /// <returns>  成功：true  失敗：false</returns>
        public static bool BF_NUMBERING_Update()
        {
            SysLog.Info("BF_NUMBERING_Update IN.");

            bool blret = false;

            StringBuilder sbSql = new StringBuilder();

            //
            // Class_ID
            //
            sbSql.AppendFormat("UPDATE BF_NUMBERING SET LAST_NUMBER = '{0}' WHERE (NUMBERING_KEY = 'CLASS_ID')", nClass_ID);

            try
            {
                int nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                if (nRet >= 0)
                {
                    SysLog.Info("[BF_NUMBERING_M].[CLASS_ID] UPDATE 件数:" + nRet.ToString());

                    // The CLASS_ID update must report a non-negative count before COMPUTER_ID is
                    // written. If it throws, COMPUTER_ID is left untouched and false is returned.
                    sbSql.Clear();
                    
                    //
                    // Computer_ID
                    //
                    sbSql.AppendFormat("UPDATE BF_NUMBERING SET LAST_NUMBER = '{0}' WHERE (NUMBERING_KEY = 'COMPUTER_ID')", nComputer_ID);
                    nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                    if (nRet >= 0)
                    {
                        blret = true;
                        SysLog.Info("[BF_NUMBERING_M].[COMPUTER_ID] UPDATE 件数:" + nRet.ToString());
                    }

                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_NUMBERING_Update OUT.");

            return blret;
        }

        /// <summary>
        /// BF_NUMBERINGテーブルのClass_IDをInitする。
        /// </summary>
        /// <returns>  成功：true  失敗：false</returns>
        public static bool BF_NUMBERING_Init()
        {
            SysLog.Info("BF_NUMBERING_Init IN.");

            bool blret = false;

            StringBuilder sbSql = new StringBuilder();

            //
            // Class_ID
            //
            sbSql.AppendFormat("UPDATE BF_NUMBERING SET LAST_NUMBER = '{0}' WHERE (NUMBERING_KEY = 'CLASS_ID')", 1);

            try
            {
                int nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                if (nRet >= 0)
                {
                    SysLog.Info("[BF_NUMBERING_M].[CLASS_ID] UPDATE 件数:" + nRet.ToString());

                    sbSql.Clear();

                    //
                    // Computer_ID
                    //
                    int maxID = SubManagerComputer_maxID();
                    // SubManagerComputer_maxID returns 0 on an empty table, a NULL maximum or a
                    // parse error, so the counter falls back to 1 in those cases.
                    if ((maxID < 1) || (maxID > int.MaxValue))
                    {
                        maxID = 1;
                    }
                    sbSql.AppendFormat("UPDATE BF_NUMBERING SET LAST_NUMBER = '{0}' WHERE (NUMBERING_KEY = 'COMPUTER_ID')", maxID);
                    nRet = Comm.CAccessDB.NonQuery(sbSql.ToString());
                    if (nRet >= 0)
                    {
                        blret = true;
                        SysLog.Info("[BF_NUMBERING_M].[COMPUTER_ID] UPDATE 件数:" + nRet.ToString());
                    }

                }
            }
            catch (Exception ex)
            {
                SysLog.Info(sbSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_NUMBERING_Init OUT.");

            return blret;
        }

        /// <summary>
        /// BF_NUMBERINGテーブルのCount数 SELECT
        /// </summary>
        /// <returns>  成功：true  失敗：false</returns>
        public static bool BF_NUMBERING_Select()
        {
            bool blret = false;

            SysLog.Info("BF_NUMBERING_Select IN.");

            // Two reads run in sequence. nClass_ID is assigned before the COMPUTER_ID query, so it
            // can change even when the method later returns false.
            string strSql = "SELECT CONVERT(int, LAST_NUMBER) AS IDCnt From BF_NUMBERING WHERE (NUMBERING_KEY = 'CLASS_ID')";
            DataSet ds = new DataSet();

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    nClass_ID = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());

                    strSql   = "SELECT CONVERT(int, LAST_NUMBER) AS IDCnt From BF_NUMBERING WHERE (NUMBERING_KEY = 'COMPUTER_ID')";
                    ds = new DataSet();

                    ds = Comm.CAccessDB.Fill(strSql);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        nComputer_ID = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                        // True only when both the CLASS_ID and the COMPUTER_ID rows were found and
                        // converted.
                        blret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_NUMBERING_Select OUT.");

            return blret;
        }

        /// <summary>
        /// BF_PLICYSET_Mテーブルをセレクト
        /// </summary>
        public static List<TBL_BF_PLICYSET_M> BF_PLICYSET_M_Select()
        {
            SysLog.Info("BF_PLICYSET_M_Select IN.");

            string strSql = "SELECT POLICYSET_ID, POLICYSET_NAME FROM BF_PLICYSET_M";
            DataSet ds = new DataSet();

            // This local list has the same name as the static field, so the static tbl_POLSET is
            // not changed. The caller receives a new list built on each call, which is empty when
            // the table is empty or the query fails.
            List<TBL_BF_PLICYSET_M> tbl_POLSET = new List<TBL_BF_PLICYSET_M>();

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);

                tbl_POLSET.Clear();
                //データチェック
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int ncount = 0; ncount < ds.Tables[0].Rows.Count; ncount++)
                    {
                        TBL_BF_PLICYSET_M tbl_polset = new TBL_BF_PLICYSET_M();
                        // Both columns are stored as strings. A NULL column becomes an empty
                        // string through DBNull.ToString().
                        tbl_polset.POLICYSET_ID = ds.Tables[0].Rows[ncount]["POLICYSET_ID"].ToString();
                        tbl_polset.POLICYSET_NAME = ds.Tables[0].Rows[ncount]["POLICYSET_NAME"].ToString();
                        tbl_POLSET.Add(tbl_polset);
                        SysLog.Info("[BF_PLICYSET_M] SELECT 件数:" + ds.Tables[0].Rows.Count.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_PLICYSET_M_Select OUT.");

            return tbl_POLSET;
        }

        /// <summary>
        /// BF_PLICYSET_Mテーブルをセレクト
        /// </summary>
        public static string BF_PLICYSET_M_Get_ID(string PolicySet_Name)
        {
            SysLog.Info("BF_PLICYSET_M_Get_ID IN.");

            // Matches on the exact name. When several rows share the name, the ID of the first row
            // returned is used.
            string strSql = "SELECT POLICYSET_ID, POLICYSET_NAME FROM BF_PLICYSET_M WHERE POLICYSET_NAME='" + EscapeSql(PolicySet_Name) + "'";
            DataSet ds = new DataSet();

            // Returned unchanged when no row matches or the query throws, so callers cannot tell a
            // missing name from an error by the value alone.
            string strPolicySet_id = "0";       //デフォルト値

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);

                //データチェック
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TBL_BF_PLICYSET_M POLSET = new TBL_BF_PLICYSET_M();
                    strPolicySet_id = ds.Tables[0].Rows[0]["POLICYSET_ID"].ToString();
                    SysLog.Info("[BF_PLICYSET_M] SELECT 件数:" + ds.Tables[0].Rows.Count.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_PLICYSET_M_Get_ID OUT.");

            return strPolicySet_id;
        }

        /// <summary>
        /// BF_PLICYSET_Mテーブルをインサート
        /// </summary>
        public static bool BF_PLICYSET_M_Insert(string PolicySet_Name)
        {
            SysLog.Info("BF_PLICYSET_M_Insert IN.");

            bool blret = false;

            StringBuilder selSQL = new StringBuilder();
            // Supplies only POLICYSET_NAME; POLICYSET_ID is left for the database to fill. The ID
            // can then be read back with BF_PLICYSET_M_Get_ID.
            selSQL.AppendFormat("INSERT INTO BF_PLICYSET_M (POLICYSET_NAME) VALUES('{0}') ", EscapeSql(PolicySet_Name));

            DataSet ds = new DataSet();

            try
            {
                int ret = Comm.CAccessDB.NonQuery(selSQL.ToString());
                //データチェック
                if (ret > 0)
                {
                    blret = true;
                    SysLog.Info("[BF_PLICYSET_M] INSERT 件数:" + ret.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(selSQL.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_PLICYSET_M_Insert OUT.");

            return blret;
        }

        /// <summary>
        /// US_COMPANY_Mテーブルをセレクト
        /// </summary>
        public static List<TBL_US_COMPANY_M> US_COMPANY_M_Select()
        {
            SysLog.Info("US_COMPANY_M_Select IN.");

            // Clears the list object that callers may still hold, then replaces the field with a
            // new list at the next step.
            tbl_Company.Clear();

            string strSql = "SELECT A.CO_UID AS CO_UID, A.CO_CODE AS CO_CODE, A.DEP_UID AS DEP_UID, B.CO_NAME AS CO_NAME "
                                + "FROM US_COMPANY_M A LEFT JOIN US_DEPARTMENT_M B ON A.CO_CODE = B.DEP_CODE ";

            DataSet ds = new DataSet();

            tbl_Company = new List<TBL_US_COMPANY_M>();

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);
                //データチェック
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int ncount = 0; ncount < ds.Tables[0].Rows.Count; ncount++)
                    {
                        TBL_US_COMPANY_M tbl_company = new TBL_US_COMPANY_M();
                        tbl_company.CO_UID = ds.Tables[0].Rows[ncount]["CO_UID"].ToString();
                        tbl_company.CO_CODE = ds.Tables[0].Rows[ncount]["CO_CODE"].ToString();
                        tbl_company.DEP_UID = ds.Tables[0].Rows[ncount]["DEP_UID"].ToString();
                        tbl_company.CO_NAME = ds.Tables[0].Rows[ncount]["CO_NAME"].ToString();
                        tbl_Company.Add(tbl_company);
                        SysLog.Info("[US_COMPANY_M] SELECT 件数:" + ds.Tables[0].Rows.Count.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_COMPANY_M_Select OUT.");

            return tbl_Company;
        }

        /// <summary>
        /// US_COMPANY_Mテーブルをインサート
        /// </summary>
        public static bool US_COMPANY_M_Insert(TBL_US_COMPANY_M tblCompany)
        {
            SysLog.Info("US_COMPANY_M_Insert IN.");

            bool blret = false;

            StringBuilder selSQL = new StringBuilder();
            // The statement is built outside the try block, so a null CO_UID or DEP_UID throws a
            // NullReferenceException to the caller instead of returning false.
            selSQL.AppendFormat("INSERT INTO US_COMPANY_M (CO_UID, CO_CODE, DEP_UID) VALUES('{0}','{1}','{2}') ",
                                    EscapeSql((tblCompany.CO_UID == "0") ? tblCompany.CO_UID : tblCompany.CO_UID.PadLeft(10, '0')),
                                    EscapeSql(tblCompany.CO_CODE),
                                    EscapeSql(tblCompany.DEP_UID.PadLeft(10, '0'))
                               );

            DataSet ds = new DataSet();

            try
            {
                int ret = Comm.CAccessDB.NonQuery(selSQL.ToString());
                if (ret >= 0)
                {
                    blret = true;
                    SysLog.Info("[US_COMPANY_M] INSERT 件数:" + ret.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(selSQL.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_COMPANY_M_Insert OUT.");

            return blret;
        }


        /// <summary>
        /// BF_DEPARTMENT_Mテーブルを全件削除
        /// </summary>
        public static bool BF_DEPARTMENT_M_Truncate()
        {
            SysLog.Info("BF_DEPARTMENT_M_Truncate IN.");

            bool blret = false;
            string strSql = "";
            try
            {
                // Uses DELETE, which returns the number of rows removed, so the log shows the
                // count. True is returned on any non-negative count, including 0 for an empty
                // table.
                strSql = "DELETE FROM BF_DEPARTMENT_M";

                if (!string.IsNullOrEmpty(strSql))
                {
                    int ret = Comm.CAccessDB.NonQuery(strSql);
                    //データチェック
                    if (ret >= 0)
                    {
                        blret = true;
                        SysLog.Info("[BF_DEPARTMENT_M] TRUNCATE 件数:" + ret.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_DEPARTMENT_M_Truncate OUT.");

            return blret;
        }

        /// <summary>
        /// BF_DEPARTMENT_M　Update
        /// </summary>
        public static bool BF_DEPARTMENT_M_Update(TBL_US_DEPTMENT_M tblDept)
        {
            SysLog.Info("BF_DEPARTMENT_M_Update IN.");

            // Rows whose DEP_CODE is "0" are skipped without touching the database and reported as
            // success.
            if (tblDept.DEP_CODE == "0")
            {
                return true;
            }

            bool blret = false;

            // 台帳テーブル 更新のためのSQL
            StringBuilder selSQL = new StringBuilder();

            try
            {
                // DEP_UID is normalised the same way in all three statements: it is padded to 10
                // digits, and an all-zero result collapses back to "0". Example: "45" gives
                // "0000000045", while "0" or "000" gives "0".
                selSQL.AppendFormat("SELECT COUNT(1) AS CN FROM BF_DEPARTMENT_M WHERE DEP_UID='{0}'",
                                    EscapeSql((tblDept.DEP_UID.PadLeft(10, '0') == "0000000000") ? "0" : tblDept.DEP_UID.PadLeft(10, '0'))
                                );

                DataSet ds = new DataSet();
                ds = Comm.CAccessDB.Fill(selSQL.ToString());

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int nCnt = Convert.ToInt32(ds.Tables[0].Rows[0]["CN"].ToString());

                    // Insert when no row has this DEP_UID, otherwise update the existing row(s).
                    // The count and the write are two separate statements.
                    if (nCnt == 0)
                    {
                        selSQL.Clear();
                        selSQL.AppendFormat("INSERT INTO BF_DEPARTMENT_M (DEP_UID, POLICYSET_ID, PRIORITY_ID) VALUES('{0}', {1}, {2})",
                                                EscapeSql((tblDept.DEP_UID.PadLeft(10, '0') == "0000000000") ? "0" : tblDept.DEP_UID.PadLeft(10, '0')),
                                                Convert.ToInt64(tblDept.POLICYSET_ID), Convert.ToInt64(tblDept.PRIORITY_ID)
                                            );
                    }
                    else
                    {
                        selSQL.Clear();

                        selSQL.AppendFormat("UPDATE BF_DEPARTMENT_M SET POLICYSET_ID={0}, PRIORITY_ID={1} WHERE DEP_UID='{2}'",
                                                Convert.ToInt64(tblDept.POLICYSET_ID), Convert.ToInt64(tblDept.PRIORITY_ID),
                                                EscapeSql((tblDept.DEP_UID.PadLeft(10, '0') == "0000000000") ? "0" : tblDept.DEP_UID.PadLeft(10, '0'))
                                            );
                    }

                    int ret = Comm.CAccessDB.NonQuery(selSQL.ToString());
                    if (ret >= 0)
                    {
                        blret = true;
                        SysLog.Info("[BF_DEPARTMENT_M] UPDATE 件数:" + ret.ToString());
                    }
                }

                blret = true;
            }
            catch (Exception ex)
            {
                SysLog.Info(selSQL.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("BF_DEPARTMENT_M_Update OUT.");

            return blret;
        }

        /// <summary>
        /// US_CO_ATTACHED_M　Insert
        /// </summary>
        public static bool US_CO_ATTACHED_M_Insert()
        {
            SysLog.Info("US_CO_ATTACHED_M_Insert IN.");

            bool blret = false;
            string strSql = "";
            try
            {
                // The table is fully emptied before it is rebuilt. If the DELETE throws, the
                // INSERT is skipped; a negative DELETE count is only left unlogged and does not
                // stop the rebuild.
                strSql = "DELETE FROM US_CO_ATTACHED_M";
                int ret = Comm.CAccessDB.NonQuery(strSql);
                //データチェック
                if (ret >= 0)
                {
                    SysLog.Info("[US_CO_ATTACHED_M] DELETE 件数:" + ret.ToString());
                }

                // Rebuilds from US_ATTACHED_M joined to US_MEMBER_M. Attachments whose MBR_UID has
                // no member row are dropped by the inner join, and DISTINCT removes repeated
                // CO_UID and member pairs.
                strSql = "INSERT INTO US_CO_ATTACHED_M (CO_UID, MBR_UID, MBR_CODE) " +
                          "(SELECT DISTINCT   " +
                               "A.CO_UID, " +
                               "A.MBR_UID, " +
                               "B.MBR_CODE " +
                          "FROM US_ATTACHED_M A INNER JOIN US_MEMBER_M B ON A.MBR_UID = B.MBR_UID)";

                ret = Comm.CAccessDB.NonQuery(strSql.ToString());
                if (ret >= 0)
                {
                    blret = true;
                    SysLog.Info("[US_CO_ATTACHED_M] INSERT 件数:" + ret.ToString());
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_CO_ATTACHED_M_Insert OUT.");

            return blret;
        }

        /// <summary>
        /// State Table trancate
        /// </summary>
        public static bool Dept_Parent_Search_Truncate()
        {
            SysLog.Info("Dept_Parent_Search_Truncate IN.");

            bool blret = false;
            string strSql = "";
            try
            {
                // State table  ロードファイルのみ
                strSql = "DELETE FROM US_DEP_PARENT_SEARCH WHERE DEP_UID <> '0299999999'";

                if (!string.IsNullOrEmpty(strSql))
                {
                    int ret = Comm.CAccessDB.NonQuery(strSql);
                    //データチェック
                    if (ret >= 0)
                    {
                        blret = true;
                        SysLog.Info("[US_DEP_PARENT_SEARCH] TRUNCATE 件数:" + ret.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("Dept_Parent_Search_Truncate OUT.");

            return blret;
        }

        /// <summary>
        /// US_COMPANY_M　Truncate
        /// </summary>
        public static bool US_COMPANY_M_Truncate()
        {
            SysLog.Info("US_COMPANY_M_Truncate IN.");

            bool blret = false;
            string strSql = "";
            try
            {
                 // Removes every company row. US_COMPANY_M_Insert is the method that adds rows
                 // back.
                 strSql = "DELETE FROM US_COMPANY_M ";

                if (!string.IsNullOrEmpty(strSql))
                {
                    int ret = Comm.CAccessDB.NonQuery(strSql);
                    //データチェック
                    if (ret >= 0)
                    {
                        blret = true;
                        SysLog.Info("[US_COMPANY_M] TRUNCATE 件数:" + ret.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_COMPANY_M_Truncate OUT.");

            return blret;
        }

        /// <summary>
        /// US_UID_M　Truncate
        /// </summary>
        public static bool US_UID_M_Truncate()
        {
            SysLog.Info("US_UID_M_Truncate IN.");

            bool blret = false;
            string strSql = "";
            try
            {
                strSql = "DELETE FROM US_UID_M";

                if (!string.IsNullOrEmpty(strSql))
                {
                    int ret = Comm.CAccessDB.NonQuery(strSql);
                    //データチェック
                    if (ret >= 0)
                    {
                        blret = true;
                        SysLog.Info("[US_UID_M] TRUNCATE 件数:" + ret.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(strSql);
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_UID_M_Truncate OUT.");

            return blret;
        }

        /// <summary>
        /// US_UID_M　Update
        /// </summary>
        public static bool US_UID_M_update(string CO_CODE, string CODE, string UID_KIND, string UID)
        {
            SysLog.Info("US_UID_M_update IN.");

            bool blret = false;

            StringBuilder selSQL = new StringBuilder();

            try
            {
                // Checks whether a row already exists for this CO_CODE, CODE and UID_KIND
                // combination. The UID value itself is not part of the check.
                selSQL.AppendFormat("SELECT COUNT(UNIQUE_IDENTITY) AS CN FROM US_UID_M WHERE CO_CODE='{0}' AND CODE='{1}' AND UID_KIND='{2}'",
                                    EscapeSql(CO_CODE), EscapeSql(CODE), EscapeSql(UID_KIND)
                                );

                DataSet ds = new DataSet();
                ds = Comm.CAccessDB.Fill(selSQL.ToString());

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int nCnt = Convert.ToInt32(ds.Tables[0].Rows[0]["CN"].ToString());
                    if (nCnt == 0)
                    {
                        // This text is appended after the SELECT already in the builder, not in
                        // place of it. So the statement sent to the database contains both the
                        // SELECT and the INSERT, which SQL Server runs one after the other as
                        // one batch.
                        selSQL.AppendFormat("INSERT INTO US_UID_M VALUES('{0}', '{1}', '{2}', '{3}')",
                                            EscapeSql(CO_CODE), EscapeSql(CODE), EscapeSql(UID_KIND), EscapeSql(UID));

                        if (!string.IsNullOrEmpty(selSQL.ToString()))
                        {
                            // インサート
                            int ret = Comm.CAccessDB.NonQuery(selSQL.ToString());
                           //データチェック
                            if (ret >= 0)
                            {
                                blret = true;
                                SysLog.Info("[US_UID_M_update] Update 件数:" + ret.ToString());
                            }
                        }
                    }
                    else
                    {
                        // An existing row is left unchanged, even if its UID differs, and the call
                        // still reports success.
                        blret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SysLog.Error(selSQL.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("US_UID_M_update OUT.");

            return blret;
        }

        /// <summary>
        /// BF_SUBMANAGER_Mの最大値を取得
        /// </summary>
        /// <returns>  BF_SUBMANAGER_Mの最大値</returns>
        public static int SubManagerComputer_maxID()
        {
            SysLog.Info("SubManagerComputer_Count IN.");

            DataSet ds = new DataSet();

            string strCount = "0000";
            int result = 0;

            // MAX is taken by the database over the COMPUTER_ID values as stored. With no rows it
            // returns NULL, which DBNull.ToString() turns into an empty string.
            string strSql =  "SELECT MAX(COMPUTER_ID) AS CN FROM BF_SUBMANAGER_M";

            try
            {
                ds = Comm.CAccessDB.Fill(strSql.ToString());
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    strCount = ds.Tables[0].Rows[0]["CN"].ToString();
                    SysLog.Info("[BF_COMPUTER_M] SELECT 件数:" + ds.Tables[0].Rows.Count.ToString());

                    SysLog.Info("strCount.Substring(2):" + strCount.Substring(2));
                    // Drops the first two characters and parses the rest as hexadecimal. Example:
                    // "AB0010" gives "0010", which is 16. An empty string (NULL maximum) makes
                    // Substring(2) throw; the exception is caught and 0 is returned.
                    result = Convert.ToInt32(strCount.Substring(2), 16);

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

            SysLog.Info("SubManagerComputer_Count OUT.");

            return result;
        }

        /// <summary>
        /// 数字チェック
        /// </summary>
        /// <param name="str">チェックする文字列</param>
        /// <returns></returns>
        public static bool IsNum(string str)
        {
            // Char.IsNumber accepts any Unicode numeric character, not only 0-9. An empty string
            // returns true, and a null string throws.
            for (int i = 0; i < str.Length; i++)
            {
                if (!Char.IsNumber(str, i)) return false;
            }
            return true;
        }

        /// <summary>
        /// UIDの最大値を取得
        /// </summary>
        /// <returns>  UIDの最大値</returns>
        public static long MAXUUID_Select()
        {
            long nResult = 0;

            SysLog.Info("MAXUUID_Select IN.");

            // SUBSTRING(x, 3, 8) is 1-based, so it takes eight characters starting at the third.
            // Department and member UIDs are merged by UNION before MAX is applied. The maximum is
            // compared as text, not as a number.
            string strSql =
                "SELECT MAX(A.XX)AS MAXUUID" +
                " FROM" +
                " ( SELECT SUBSTRING(DEP_UID, 3, 8) AS XX FROM US_DEPARTMENT_M WHERE DEP_UID <> '0299999999'" +
                    " UNION" +
                    " SELECT SUBSTRING(MBR_UID, 3, 8) AS XX FROM US_MEMBER_M" +
                " ) A ";

            DataSet ds = new DataSet();

            try
            {
                ds = Comm.CAccessDB.Fill(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The eight characters are parsed as hexadecimal into an int. Example:
                    // "000000FF" gives 255. Values above 7FFFFFFF or a NULL maximum throw, are
                    // caught, and the method returns 0.
                    nResult = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString(),16);
                }
            }
            catch (Exception ex)
            {
                SysLog.Info(strSql.ToString());
                SysLog.Error(ex.Message);
            }

            SysLog.Info("MAXUUID_Select OUT.");

            return nResult;
        }
    }
}
