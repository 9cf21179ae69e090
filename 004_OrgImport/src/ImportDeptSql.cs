/*
 * Loads department rows parsed from a CSV into the static tbl_Dept list, resolves each row's
 * company, parent and UID values against cached company data and the database, then writes them to
 * US_DEPARTMENT_M and the related hierarchy, UID and BF tables. A full import runs Dept_Truncate
 * and inserts every row; an update import deletes, inserts or updates row by row according to the
 * import flag. Dept_Import_Step_2 then fills in policy-set and priority values and pushes each row
 * through ImportComSql.BF_DEPARTMENT_M_Update. The static lists, counters, maxUID and
 * ImportComSql.nUID carry state between these calls, so Dept_Clean is what resets a run. Loops
 * over tbl_Dept and DeptList start at index 1, so row 0 is never imported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using OrgImport.Comm;
using System.Windows.Forms;
using OrgImport;


namespace OrgImport
{
	public class ImportDeptSql
	{
		
        /// <summary>
        /// Maps each CSV row by column position: 1 import flag, 2 company code, 3 department code,
        /// 4 parent code, 5 name, 6 alias, 7 class code, 8 show order, 9 policy-set name, 10
        /// priority. Each row needs at least 11 entries, and an index error is not caught here.
        /// Rows are appended to the existing lists, so calling this twice without Dept_Clean
        /// doubles tbl_Dept.
        /// </summary>
        public static bool Dept_SetData(List<List<string>> deptList)
		{
            SysLog.Info("Dept_SetData IN.");
			int i;
		    for (i = 0; i < deptList.Count; i++)
			{
				TBL_US_DEPTMENT_M tbl_briderix_dept;
                tbl_briderix_dept = new TBL_US_DEPTMENT_M();
				// A null or empty flag becomes "A". Dept_Update_Import_Step_1 and
				// Dept_Import_Step_2 act only on "2" or on flags that ImportComSql.IsNum accepts.
				tbl_briderix_dept.IMPORT_FLAG = (!(deptList[i][1] != null && deptList[i][1] != "")) ? "A" : deptList[i][1];
				tbl_briderix_dept.CO_CODE = deptList[i][2];
				tbl_briderix_dept.DEP_CODE = deptList[i][3];
				tbl_briderix_dept.P_DEP_CODE = deptList[i][4];
				// P_DEP_UID, DEP_UID and CO_UID start out as the raw codes, and Dept_UpdateData or
				// the update import may replace them later.
				tbl_briderix_dept.P_DEP_UID = deptList[i][4];
				tbl_briderix_dept.DEP_NAME = deptList[i][5];
				tbl_briderix_dept.DEP_ALIAS = deptList[i][6];
				tbl_briderix_dept.DEP_CLASS_CODE = deptList[i][7];
				tbl_briderix_dept.SHOW_ORDER = deptList[i][8];
				tbl_briderix_dept.POLICYSET_NAME = deptList[i][9];
				tbl_briderix_dept.PRIORITY_ID = deptList[i][10];
				tbl_briderix_dept.DEP_UID = deptList[i][3];
				tbl_briderix_dept.CO_UID = deptList[i][2];
                // Class "99" rows also supply the company name that Dept_UpdateData copies into
                // CO_NAME for every department with the same CO_CODE.
                if (tbl_briderix_dept.DEP_CLASS_CODE== "99")
                {
                    TBL_US_COMPANY_M tbl_co_name;
                    tbl_co_name = new TBL_US_COMPANY_M();
                    tbl_co_name.CO_NAME = tbl_briderix_dept.DEP_NAME;
                    tbl_co_name.CO_CODE = tbl_briderix_dept.CO_CODE;
                    ImportDeptSql.tbl_CO_NAME.Add(tbl_co_name);
                }
				ImportDeptSql.tbl_Dept.Add(tbl_briderix_dept);
			}
			SysLog.Info("Dept_SetData OUT.");
            return true;
		}
		
		
		/// <summary>
		/// Resolves CO_NAME, CO_UID and P_DEP_UID for tbl_Dept[nNum] before it is inserted. A
		/// missing company is inserted into US_COMPANY_M, and ImportComSql.tbl_Company is then
		/// reloaded. A hex parse error in the class "99" branch is not caught here and propagates
		/// to the caller.
		/// </summary>
		public static bool Dept_UpdateData(int nNum)
		{
            SysLog.Info("Dept_UpdateData IN.");
			bool bFlag;
            bFlag = false;
			int i;
            // There is no break, so if tbl_CO_NAME holds several entries for the same CO_CODE, the
            // last one wins.
            if (tbl_Dept[nNum].DEP_CLASS_CODE != "98")
            {
            for (i = 0; i < tbl_CO_NAME.Count; i++)
			{
                if (tbl_Dept[nNum].CO_CODE == tbl_CO_NAME[i].CO_CODE)
				{
                    tbl_Dept[nNum].CO_NAME = tbl_CO_NAME[i].CO_NAME;
				}
            }
            }
            // Company codes are compared both raw and left-padded to ten zeros, so "12" matches a
            // cached "0000000012".
            for (i = 0; i < ImportComSql.tbl_Company.Count; i++)
			{
                if (ImportComSql.tbl_Company[i].CO_CODE == tbl_Dept[nNum].CO_CODE.PadLeft(10,'0') || ImportComSql.tbl_Company[i].CO_CODE == tbl_Dept[nNum].CO_CODE)
				{
                    tbl_Dept[nNum].CO_UID = ImportComSql.tbl_Company[i].CO_UID;
					bFlag = true;
					break;
				}
			}
			// A CO_CODE of "0" never creates a company row, and CO_UID then keeps the raw code.
			if (!bFlag && tbl_Dept[nNum].CO_CODE != "0")
			{
				TBL_US_COMPANY_M tbl_company;
                tbl_company = new TBL_US_COMPANY_M();
				tbl_company.CO_UID = tbl_Dept[nNum].CO_CODE;
				tbl_company.CO_CODE = tbl_Dept[nNum].CO_CODE;
				StringBuilder strDep;
                strDep = new StringBuilder();
				// A DEP_CODE of "0" stays "0"; any other code is zero-padded to ten characters.
				strDep.Append((tbl_Dept[nNum].DEP_CODE == "0") ? tbl_Dept[nNum].DEP_CODE : tbl_Dept[nNum].DEP_CODE.PadLeft(10,'0'));
				// For a class "99" code longer than two characters, the part after the first two
				// characters is read as hex and incremented. For example, "0200000005" gives 5,
				// then 6, then "0200000006". That value becomes both the row's DEP_UID and the
				// company's DEP_UID.
				if (tbl_Dept[nNum].DEP_CLASS_CODE == "99" && tbl_Dept[nNum].DEP_CODE.Length > 2)
				{
					int UID_Value;
					UID_Value = Convert.ToInt32(tbl_Dept[nNum].DEP_CODE.Substring(2), 16);
					UID_Value++;
                    strDep = new StringBuilder();
                    strDep.AppendFormat("02{0:X8}", UID_Value);
                    tbl_Dept[nNum].DEP_UID = strDep.ToString();
				}
                tbl_company.DEP_UID = strDep.ToString();
				ImportComSql.US_COMPANY_M_Insert(tbl_company);
				ImportComSql.tbl_Company = ImportComSql.US_COMPANY_M_Select();

                // This retries the lookup against the freshly reloaded company list, so CO_UID
                // becomes whatever US_COMPANY_M stored for the inserted row.
                for (i = 0; i < ImportComSql.tbl_Company.Count; i++)
				{
                    if (ImportComSql.tbl_Company[i].CO_CODE == tbl_Dept[nNum].CO_CODE.PadLeft(10,'0') || ImportComSql.tbl_Company[i].CO_CODE == tbl_Dept[nNum].CO_CODE)
					{
                        tbl_Dept[nNum].CO_UID = ImportComSql.tbl_Company[i].CO_UID;
						bFlag = true;
						break;
					}
				}
			}
			// An ordinary department's parent is a class "99" row whose CO_CODE equals this row's
			// P_DEP_CODE. The loop does not break, so the last such row wins.
			if (tbl_Dept[nNum].DEP_CLASS_CODE != "99" && tbl_Dept[nNum].DEP_CLASS_CODE != "98")
			{
				for (i = 0; i < tbl_Dept.Count; i++)
				{
					TBL_US_DEPTMENT_M briderix_dept;
                    briderix_dept = tbl_Dept[i];
					if (briderix_dept.DEP_CLASS_CODE == "99")
					{
                        if (briderix_dept.CO_CODE == tbl_Dept[nNum].P_DEP_CODE)
						{
							string strDEP_UID;
							strDEP_UID = "";
							// The DEP_UID already stored in the database is preferred; the
							// in-memory DEP_UID of the class "99" row is used only when the lookup
							// finds nothing.
							Dept_UID_By_DEP_CODE(briderix_dept.DEP_CODE, ref strDEP_UID);
							if (strDEP_UID != "")
							{
                                tbl_Dept[nNum].P_DEP_UID = strDEP_UID;
							}
							else
							{
                                tbl_Dept[nNum].P_DEP_UID = briderix_dept.DEP_UID;
							}
						}
					}
				}
			}
			SysLog.Info("Dept_UpdateData OUT.");
            return true;
		}
		
		
		/// <summary>
		/// Builds the US_DEPARTMENT_M INSERT text for tbl_Dept[nNum]. Text values are
		/// quote-escaped, and an empty name, alias, class code or show order becomes SQL NULL. Any
		/// exception, such as SqlNumber rejecting a non-numeric value, is logged and an empty
		/// string is returned, because the builder is appended to only after every argument has
		/// been evaluated.
		/// </summary>
		public static string Dept_MakeInsertSql(int nNum)
		{
            SysLog.Info("Dept_MakeInsertSql IN.");
			StringBuilder strQuery;
            strQuery = new StringBuilder();
			try
			{
                string strDEP_NAME = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_NAME)) ? "NULL" : "'" + EscapeSql(tbl_Dept[nNum].DEP_NAME) + "'";
                string strDEP_ALIAS = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_ALIAS)) ? "NULL" : "'" + EscapeSql(tbl_Dept[nNum].DEP_ALIAS) + "'";
                string strDEP_CLASS_CODE = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_CLASS_CODE)) ? "NULL" : SqlNumber(tbl_Dept[nNum].DEP_CLASS_CODE);
                string strSHOW_ORDER = (string.IsNullOrEmpty(tbl_Dept[nNum].SHOW_ORDER)) ? "NULL" : SqlNumber(tbl_Dept[nNum].SHOW_ORDER);
                // The UIDs are padded to ten zeros unless they are exactly "0". A null CO_NAME
                // passes through EscapeSql as null, and string formatting writes it as an empty
                // string, so the last column becomes ''.
                strQuery.AppendFormat("INSERT INTO US_DEPARTMENT_M (DEP_UID,CO_CODE,DEP_CODE,P_DEP_UID," +
                 "DEP_NAME,DEP_ALIAS,DEP_CLASS_CODE,SHOW_ORDER,CO_UID,"+
                  "ADDRESS,PHNE_NO,FAX_NO,DOMAIN_NAME,HOME_SERVER_NAME,CUSTOM_ATTRIBUTE1,CUSTOM_ATTRIBUTE2,CUSTOM_ATTRIBUTE3,CUSTOM_ATTRIBUTE4,CUSTOM_ATTRIBUTE5,CUSTOM_ATTRIBUTE6,CO_NAME) " +
                 "VALUES ('{0}','{1}','{2}','{3}',{4},{5},{6},{7},'{8}',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,'{9}')",
                 EscapeSql(tbl_Dept[nNum].DEP_UID == "0" ? tbl_Dept[nNum].DEP_UID : tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')),
                 EscapeSql(tbl_Dept[nNum].CO_CODE),
                 EscapeSql(tbl_Dept[nNum].DEP_CODE),
                 EscapeSql(tbl_Dept[nNum].P_DEP_UID == "0" ? tbl_Dept[nNum].P_DEP_UID : tbl_Dept[nNum].P_DEP_UID.PadLeft(10, '0')),
                 strDEP_NAME,
                 strDEP_ALIAS,
                 strDEP_CLASS_CODE,
                 strSHOW_ORDER,
                 EscapeSql(tbl_Dept[nNum].CO_UID == "0" ? tbl_Dept[nNum].CO_UID : tbl_Dept[nNum].CO_UID.PadLeft(10, '0')),
                 EscapeSql(tbl_Dept[nNum].CO_NAME));
            }
			catch (Exception ex)
			{
				SysLog.Error(Properties.Resources.MSG_DEPARTMENT_CSV_MAKE_SQL_FAILED + ex.Message);
			}
			SysLog.Info("Dept_MakeInsertSql OUT.");
            return strQuery.ToString();
		}
		
		
		/// <summary>
		/// Produces the same INSERT text as Dept_MakeInsertSql. It is used by
		/// Dept_Redo_ExecInsertSql after that method has assigned a new DEP_UID.
		/// </summary>
		public static string Dept_Redo_MakeInsertSql(int nNum)
		{
            SysLog.Info("Dept_Redo_MakeInsertSql IN.");
			StringBuilder strQuery;
            strQuery = new StringBuilder();
			try
			{
                string strDEP_NAME = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_NAME)) ? "NULL" : "'" + EscapeSql(tbl_Dept[nNum].DEP_NAME) + "'";
                string strDEP_ALIAS = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_ALIAS)) ? "NULL" : "'" + EscapeSql(tbl_Dept[nNum].DEP_ALIAS) + "'";
                string strDEP_CLASS_CODE = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_CLASS_CODE)) ? "NULL" : SqlNumber(tbl_Dept[nNum].DEP_CLASS_CODE);
                string strSHOW_ORDER = (string.IsNullOrEmpty(tbl_Dept[nNum].SHOW_ORDER)) ? "NULL" : SqlNumber(tbl_Dept[nNum].SHOW_ORDER);
                strQuery.AppendFormat("INSERT INTO US_DEPARTMENT_M (DEP_UID,CO_CODE,DEP_CODE,P_DEP_UID," +
                 "DEP_NAME,DEP_ALIAS,DEP_CLASS_CODE,SHOW_ORDER,CO_UID," +
                  "ADDRESS,PHNE_NO,FAX_NO,DOMAIN_NAME,HOME_SERVER_NAME,CUSTOM_ATTRIBUTE1,CUSTOM_ATTRIBUTE2,CUSTOM_ATTRIBUTE3,CUSTOM_ATTRIBUTE4,CUSTOM_ATTRIBUTE5,CUSTOM_ATTRIBUTE6,CO_NAME) " +
                 "VALUES ('{0}','{1}','{2}','{3}',{4},{5},{6},{7},'{8}',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,'{9}')",
                 EscapeSql(tbl_Dept[nNum].DEP_UID == "0" ? tbl_Dept[nNum].DEP_UID : tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')),
                 EscapeSql(tbl_Dept[nNum].CO_CODE),
                 EscapeSql(tbl_Dept[nNum].DEP_CODE),
                 EscapeSql(tbl_Dept[nNum].P_DEP_UID == "0" ? tbl_Dept[nNum].P_DEP_UID : tbl_Dept[nNum].P_DEP_UID.PadLeft(10, '0')),
                 strDEP_NAME,
                 strDEP_ALIAS,
                 strDEP_CLASS_CODE,
                 strSHOW_ORDER,
                 EscapeSql(tbl_Dept[nNum].CO_UID == "0" ? tbl_Dept[nNum].CO_UID : tbl_Dept[nNum].CO_UID.PadLeft(10, '0')),
                 EscapeSql(tbl_Dept[nNum].CO_NAME));
            }
			catch (Exception ex)
			{
				SysLog.Error(Properties.Resources.MSG_DEPARTMENT_CSV_MAKE_SQL_FAILED + ex.Message);
			}
			SysLog.Info("Dept_Redo_MakeInsertSql OUT.");
            return strQuery.ToString();
		}
		
		
		/// <summary>
		/// Inserts one department and, when exactly one row was written, its US_DEP_PARENT_SEARCH
		/// rows and US_UID_M entries. It returns 1 on success, -1 when the exception message names
		/// US_DEPARTMENT_M_PK, and 0 for any other failure, for an empty query, or for an affected
		/// count other than 1.
		/// </summary>
		public static int Dept_ExecInsertSql(int nNum)
		{
            SysLog.Info("Dept_ExecInsertSql IN.");
			int	iRet;
            iRet = 0;
			string strQuery;
            strQuery = "";
			try
			{
				StringBuilder sb;
				sb = new StringBuilder();
				strQuery = Dept_MakeInsertSql(nNum);
				// An empty query means Dept_MakeInsertSql failed, and the method then returns 0
				// without touching the database.
				if (!string.IsNullOrEmpty(strQuery))
				{
                    string strDEP_NAME = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_NAME)) ? "NULL" : "'" + tbl_Dept[nNum].DEP_NAME + "'";
					var result = CAccessDB.NonQuery(strQuery);
					SysLog.Info(string.Format("[US_DEPARTMENT_M] INSERT 件数:" + result.ToString()));
                    if (result == 1)
					{
                        // A class "99" row gets two hierarchy rows: itself at level 0 and '0' at
                        // level 1.
                        if (tbl_Dept[nNum].DEP_CLASS_CODE == "99")
						{
                            strQuery = "insert into US_DEP_PARENT_SEARCH(DEP_UID,LEVEL_NO,L_DEP_UID) VALUES('" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "',0,'" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "')";
						    result = CAccessDB.NonQuery(strQuery);
						    SysLog.Info(string.Format("[US_DEP_PARENT_SEARCH] INSERT 件数:" + result.ToString()));
							strQuery = "insert US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID)VALUES( '" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "', 1,'0')";
						    result = CAccessDB.NonQuery(strQuery);
						    SysLog.Info(string.Format("[US_DEP_PARENT_SEARCH] INSERT 件数:" + result.ToString()));
                        }
                        else if (tbl_Dept[nNum].DEP_CLASS_CODE != "98")
						{
                            // This INSERT gives no column list, so it depends on the table's
                            // column order being DEP_UID, LEVEL_NO, L_DEP_UID.
                            strQuery = "insert into US_DEP_PARENT_SEARCH VALUES('" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "',0,'" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "')";
							result = CAccessDB.NonQuery(strQuery);
							SysLog.Info(string.Format("[US_DEP_PARENT_SEARCH] INSERT 件数:" + result.ToString()));
                            // The parent's ancestor rows are copied with LEVEL_NO+1, so the parent
                            // must already be inserted. For example, if the parent has rows at
                            // levels 0 and 1, this row gains levels 1 and 2. A parent inserted
                            // later contributes nothing. Class "98" rows get no hierarchy rows at
                            // all.
                            strQuery = "insert US_DEP_PARENT_SEARCH select '" + EscapeSql(tbl_Dept[nNum].DEP_UID.PadLeft(10, '0')) + "', A.LEVEL_NO+1,A.L_DEP_UID from US_DEP_PARENT_SEARCH as A where DEP_UID='" + EscapeSql(tbl_Dept[nNum].P_DEP_UID.PadLeft(10, '0')) + "'";
							result = CAccessDB.NonQuery(strQuery);
							SysLog.Info(string.Format("[US_DEP_PARENT_SEARCH] INSERT 件数:" + result.ToString()));
						}
						string cUID;
                        cUID = tbl_Dept[nNum].DEP_UID.PadLeft(10, '0');
						string cOUID;
                        cOUID = tbl_Dept[nNum].CO_CODE.PadLeft(10, '0');
                        if (tbl_Dept[nNum].DEP_CLASS_CODE == "99")
						{
                            ImportComSql.US_UID_M_update(tbl_Dept[nNum].CO_CODE, tbl_Dept[nNum].CO_CODE, "01", cOUID);
							string cCOmUID;
							// The first character is dropped: "0200000006" becomes "200000006".
							cCOmUID = cUID.Substring(1);
                            ImportComSql.US_UID_M_update(tbl_Dept[nNum].CO_CODE, cCOmUID, "02", cUID);
						}
                        else if (tbl_Dept[nNum].DEP_CLASS_CODE != "98")
						{
                            ImportComSql.US_UID_M_update(tbl_Dept[nNum].CO_CODE, tbl_Dept[nNum].DEP_CODE, "02", cUID);
						}
                        // Success is reported even if the hierarchy or UID steps wrote zero rows,
                        // because their counts are only logged.
                        iRet = 1;
                    }
                }
            }
            catch (Exception ex)
			{
				// The error is classified by searching the exception text for the constraint name,
				// so a key violation reported under a different name returns 0 instead of -1.
				if (ex.Message.IndexOf("US_DEPARTMENT_M_PK") != -1)
				{
					SysLog.Error("DEP_CODE:[" + tbl_Dept[nNum].DEP_CODE + "]" + Properties.Resources.MSG_DEPARTMENT_CSV_INSERT_FAILED);
					SysLog.Error(strQuery);
					SysLog.Error(ex.Message);
					iRet = -1;
				}
				else
				{
					SysLog.Error(strQuery);
					SysLog.Error(ex.Message);
					iRet = 0;
				}
			}
			SysLog.Info("Dept_ExecInsertSql OUT.");
            return iRet;
		}
		
		
		/// <summary>
		/// Re-inserts tbl_Dept[nNum] with a DEP_UID built from ImportComSql.nUID: "0" for class
		/// "98", "01" plus eight hex digits for class "99", and "02" plus eight hex digits
		/// otherwise. For example, nUID 26 gives "010000001A". This method does not advance nUID
		/// itself.
		/// </summary>
		public static int Dept_Redo_ExecInsertSql(int nNum)
		{
            SysLog.Info("Dept_Redo_ExecInsertSql IN.");
            int iRet;
            iRet = 0;
			string strQuery;
            strQuery = "";
			try
			{
				StringBuilder sb;
				sb = new StringBuilder();
				StringBuilder uid;
				uid = new StringBuilder();
                if (tbl_Dept[nNum].DEP_CLASS_CODE == "98")
				{
					uid.AppendFormat("0", new object[0]);
				}
                else if (tbl_Dept[nNum].DEP_CLASS_CODE == "99")
				{
					uid.AppendFormat("01{0:X8}", ImportComSql.nUID);
				}
				else
				{
					uid.AppendFormat("02{0:X8}", ImportComSql.nUID);
				}
                // The new UID overwrites the row's DEP_UID in memory before the INSERT is built.
                tbl_Dept[nNum].DEP_UID = uid.ToString();
				strQuery = Dept_Redo_MakeInsertSql(nNum);
				if (!string.IsNullOrEmpty(strQuery))
				{
					iRet = CAccessDB.NonQuery(strQuery);
					// The affected count is only logged here.
					if (iRet >= 0)
					{
                        string strDEP_NAME = (string.IsNullOrEmpty(tbl_Dept[nNum].DEP_NAME)) ? "NULL" : "'" + tbl_Dept[nNum].DEP_NAME + "'";
                        SysLog.Info("[BF_COMPUTER_M] INSERT 件数:" + iRet.ToString());
					}
					// The method returns 1 whenever a query was built and executed without an
					// exception, whatever count it reported.
					iRet = 1;
				}
			}
			catch (Exception ex)
			{
				SysLog.Error(strQuery);
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_Redo_ExecInsertSql OUT.");
            return iRet;
		}
		
		
		/// <summary>
		/// Clears the department data before a full import, then clears the related tables through
		/// ImportComSql. The return value comes only from the last call, US_COMPANY_M_Truncate, and
		/// is false after an exception or a negative delete count.
		/// </summary>
		public static bool Dept_Truncate()
		{
			SysLog.Info("Dept_Truncate IN.");
			bool	ret;
			ret = false;
			string strQuery;
			strQuery = "";
			try
			{
				// Every department row is deleted except the one whose DEP_UID equals this
				// literal.
				strQuery = "DELETE FROM US_DEPARTMENT_M WHERE DEP_UID <> '0299999999'";
				if (!string.IsNullOrEmpty(strQuery))
				{
					int iRet;
					iRet = CAccessDB.NonQuery(strQuery);
					if (iRet >= 0)
					{
						SysLog.Info("[US_DEPARTMENT_M] TRUNCATE 件数:" + iRet.ToString());
						ret = ImportComSql.Dept_Parent_Search_Truncate();
						ret = ImportComSql.US_UID_M_Truncate();
                        ret = ImportComSql.BF_DEPARTMENT_M_Truncate();
						ret = ImportComSql.US_COMPANY_M_Truncate();
						// Emptying the company cache means Dept_UpdateData will not find any
						// company and will insert each one again.
						ImportComSql.tbl_Company.Clear();
					}
				}
			}
			catch (Exception ex)
			{
				SysLog.Error(strQuery);
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_Truncate OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Looks up the DEP_UID for a department code. It returns the number of matching rows and
		/// sets DEP_UID from the first row. When nothing matches or the query throws, it returns 0
		/// and leaves DEP_UID unchanged, so callers pre-set it to "".
		/// </summary>
		public static int Dept_UID_By_DEP_CODE(string DEP_CODE, ref string DEP_UID)
		{
			SysLog.Info("Dept_UID_By_DEP_CODE IN.");
			DataSet ds;
			ds = new DataSet();
			int ret;
            ret = 0;
			StringBuilder sb;
			sb = new StringBuilder();
			sb.AppendFormat("SELECT DEP_UID FROM US_DEPARTMENT_M WHERE DEP_CODE='{0}'", EscapeSql(DEP_CODE));
			try
			{
				ds = CAccessDB.Fill(sb.ToString());
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					ret = ds.Tables[0].Rows.Count;
					// With several matches, only the first row's value is returned, in whatever
					// order the database produced the rows.
					DEP_UID = ds.Tables[0].Rows[0]["DEP_UID"].ToString();
					SysLog.Info("[US_DEPARTMENT_M] SELECT 件数:" + ret.ToString());
				}
				else
				{
					SysLog.Info("[US_DEPARTMENT_M] SELECT 件数:0");
				}
			}
			catch (Exception ex)
			{
				SysLog.Info(sb.ToString());
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_UID_By_DEP_CODE OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Works like Dept_UID_By_DEP_CODE but also returns the name and alias of the first
		/// matching row. The ref values are untouched when there is no match.
		/// </summary>
		public static int Dept_Info_By_DEP_CODE(string DEP_CODE, ref string DEP_UID, ref string DEP_NAME, ref string DEP_ALIAS)
		{
			SysLog.Info("Dept_UID_By_DEP_CODE IN.");
			DataSet ds;
			ds = new DataSet();
			int ret;
            ret = 0;
			StringBuilder sb;
			sb = new StringBuilder();
			sb.AppendFormat("SELECT DEP_UID, DEP_NAME, DEP_ALIAS FROM US_DEPARTMENT_M WHERE DEP_CODE='{0}'", EscapeSql(DEP_CODE));
			try
			{
				ds = CAccessDB.Fill(sb.ToString());
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					ret = ds.Tables[0].Rows.Count;
					DEP_UID = ds.Tables[0].Rows[0]["DEP_UID"].ToString();
					DEP_NAME = ds.Tables[0].Rows[0]["DEP_NAME"].ToString();
					DEP_ALIAS = ds.Tables[0].Rows[0]["DEP_ALIAS"].ToString();
					SysLog.Info("[US_DEPARTMENT_M] SELECT 件数:" + ret.ToString());
				}
				else
				{
					SysLog.Info("[US_DEPARTMENT_M] SELECT 件数:0");
				}
			}
			catch (Exception ex)
			{
				SysLog.Info(sb.ToString());
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_UID_By_DEP_CODE OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Updates the department matched by DEP_CODE, then rebuilds its US_DEP_PARENT_SEARCH rows
		/// using the same rules as the insert path. The result is true once the UPDATE has affected
		/// at least one row, even if the later hierarchy steps throw.
		/// </summary>
		public static bool Dept_Update(TBL_US_DEPTMENT_M tblDept)
		{
			SysLog.Info("Dept_Update IN.");
			bool ret;
            ret = false;
			StringBuilder sb;
			sb = new StringBuilder();
			try
			{
				// Unlike the insert path, empty class code or show order values are not turned
				// into NULL. SqlNumber throws on them, the exception is caught, and the method
				// returns false.
				sb.AppendFormat("UPDATE US_DEPARTMENT_M SET  P_DEP_UID='{0}'" + 
                                        ",DEP_NAME='{1}',DEP_ALIAS='{2}',DEP_CLASS_CODE={3},SHOW_ORDER={4},CO_UID='{5}',CO_CODE='{6}',CO_NAME='{7}' WHERE DEP_CODE='{8}'", 
					EscapeSql(tblDept.P_DEP_UID == "0" ? tblDept.P_DEP_UID : tblDept.P_DEP_UID.PadLeft(10, '0')),
					EscapeSql(tblDept.DEP_NAME),
					EscapeSql(tblDept.DEP_ALIAS),
					SqlNumber(tblDept.DEP_CLASS_CODE),
					SqlNumber(tblDept.SHOW_ORDER),
					EscapeSql(tblDept.CO_UID =="0" ? tblDept.CO_UID : tblDept.CO_UID.PadLeft(10, '0')),
                    EscapeSql(tblDept.CO_CODE),
                    EscapeSql(tblDept.CO_NAME),
					EscapeSql(tblDept.DEP_CODE));
				int iRet;
				iRet = CAccessDB.NonQuery(sb.ToString());
				// No matching DEP_CODE means zero rows are affected, and the method returns false
				// without touching the hierarchy.
				if (iRet > 0)
				{
					ret = true;
					SysLog.Info("[US_DEPARTMENT_M] UPDATE 件数:" + iRet.ToString());
					sb = new StringBuilder();
					// Old hierarchy rows are removed first so that re-inserting levels does not
					// duplicate them when the parent has changed.
					sb.AppendFormat("DELETE FROM US_DEP_PARENT_SEARCH WHERE DEP_UID = '{0}'", EscapeSql(tblDept.DEP_UID=="0" ? tblDept.DEP_UID : tblDept.DEP_UID.PadLeft(10, '0')));
					if (!string.IsNullOrEmpty(sb.ToString()))
					{
						iRet = CAccessDB.NonQuery(sb.ToString());
						if (iRet >= 0)
						{
							ret = true;
							SysLog.Info("[US_DEP_PARENT_SEARCH] TRUNCATE 件数:" + iRet.ToString());
                            string sqlInsertUS_DEP_PARENT_SEARCH;
                            sqlInsertUS_DEP_PARENT_SEARCH = "";
							if (tblDept.DEP_CLASS_CODE == "99")
							{
								sqlInsertUS_DEP_PARENT_SEARCH = "insert into US_DEP_PARENT_SEARCH(DEP_UID,LEVEL_NO,L_DEP_UID) VALUES('" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "',0,'" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "')";
								iRet = CAccessDB.NonQuery(sqlInsertUS_DEP_PARENT_SEARCH);
								SysLog.Info("[US_DEP_PARENT_SEARCH] INSERT 件数:" + iRet.ToString());
                                sqlInsertUS_DEP_PARENT_SEARCH = "insert US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID)VALUES( '" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "', 1,'0')";
								iRet = CAccessDB.NonQuery(sqlInsertUS_DEP_PARENT_SEARCH);
								SysLog.Info("[US_DEP_PARENT_SEARCH] INSERT 件数:" + iRet.ToString());
							}
							else if (tblDept.DEP_CLASS_CODE != "98")
							{
								sqlInsertUS_DEP_PARENT_SEARCH = "insert into US_DEP_PARENT_SEARCH VALUES('" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "',0,'" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "')";
								iRet = CAccessDB.NonQuery(sqlInsertUS_DEP_PARENT_SEARCH);
								SysLog.Info("[US_DEP_PARENT_SEARCH] INSERT 件数:" + iRet.ToString());
								sqlInsertUS_DEP_PARENT_SEARCH = "insert US_DEP_PARENT_SEARCH select '" + EscapeSql(tblDept.DEP_UID.PadLeft(10, '0')) + "', A.LEVEL_NO+1,A.L_DEP_UID from US_DEP_PARENT_SEARCH as A where DEP_UID='" + EscapeSql(tblDept.P_DEP_UID.PadLeft(10, '0')) + "'";
								iRet = CAccessDB.NonQuery(sqlInsertUS_DEP_PARENT_SEARCH);
								SysLog.Info("[US_DEP_PARENT_SEARCH] INSERT 件数:" + iRet.ToString());
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				SysLog.Info(sb.ToString());
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_Update OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Deletes a department and its hierarchy, BF_DEPARTMENT_M and US_UID_M rows. The UID is
		/// looked up first, because the other tables are keyed by the stored DEP_UID. It returns
		/// false if the code is unknown or the first DELETE fails.
		/// </summary>
		public static bool Dept_Delete(TBL_US_DEPTMENT_M tblDept)
		{
			SysLog.Info("Dept_Delete IN.");
			bool ret;
            ret = false;
			StringBuilder sb;
			sb = new StringBuilder();
			try
			{
				string uid;
                uid = "";
				int iRet = Dept_UID_By_DEP_CODE(tblDept.DEP_CODE, ref uid);
				if (iRet > 0)
				{
					// The department row is matched on both DEP_CODE and CO_CODE, while the UID
					// lookup used DEP_CODE alone. A company mismatch therefore deletes no
					// department row but still removes the dependent rows.
					sb.AppendFormat("DELETE FROM US_DEPARTMENT_M  WHERE DEP_CODE='{0}' AND CO_CODE='{1}' ", EscapeSql(tblDept.DEP_CODE), EscapeSql(tblDept.CO_CODE));
					iRet = CAccessDB.NonQuery(sb.ToString());
					if (iRet >= 0)
					{
						ret = true;
						SysLog.Info("[US_DEPARTMENT_M] DELETE 件数:" + iRet.ToString());
						sb = new StringBuilder();
						sb.AppendFormat("DELETE FROM US_DEP_PARENT_SEARCH  WHERE DEP_UID='{0}' ", EscapeSql(uid));
						iRet = CAccessDB.NonQuery(sb.ToString());
						if (iRet >= 0)
						{
							ret = true;
							SysLog.Info("[US_DEP_PARENT_SEARCH] DELETE 件数:" + iRet.ToString());
							sb = new StringBuilder();
							sb.AppendFormat("DELETE FROM BF_DEPARTMENT_M WHERE DEP_UID='{0}' ", EscapeSql(uid));
							iRet = CAccessDB.NonQuery(sb.ToString());
							if (iRet >= 0)
							{
								ret = true;
								SysLog.Info("[BF_DEPARTMENT_M] DELETE 件数:" + iRet.ToString());
							}
							sb = new StringBuilder();
							sb.AppendFormat("DELETE FROM US_UID_M WHERE UNIQUE_IDENTITY='{0}'", EscapeSql(uid));
							iRet = CAccessDB.NonQuery(sb.ToString());
							if (iRet >= 0)
							{
								ret = true;
								SysLog.Info("[US_UID_M] DELETE 件数:" + iRet.ToString());
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				SysLog.Info(sb.ToString());
				SysLog.Error(ex.Message);
			}
			SysLog.Info("Dept_Delete OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Runs a full import. It truncates, then resolves and inserts every row from index 1
		/// onward. It returns 1 if all rows succeed, -2 if any insert fails, and -1 if the truncate
		/// fails or an exception triggers a rollback.
		/// </summary>
		public static int Dept_New_Import_Step_1()
		{
            SysLog.Info("Dept_New_Import_Step_1 IN.");
            int ret;
            ret = 1;
			try
			{
				if (Dept_Truncate())
				{
					int i;
                    // Rows are processed in list order, so a parent must come before its children
                    // for Dept_ExecInsertSql to copy the parent's hierarchy.
                    for (i = 1; i < tbl_Dept.Count; i++)
					{
                        Dept_UpdateData(i);
						if (Dept_ExecInsertSql(i) != 1)
						{
							SysLog.Error("DEP_CODE:[" + tbl_Dept[i].DEP_CODE + "]" + Properties.Resources.MSG_DEPARTMENT_CSV_INSERT_FAILED);
							ret = -2;
                            DEPT_INSERT_FailedCount++;
						}
                        else 
						{
                            SysLog.Info("ImportComSql.nUID=" + ImportComSql.nUID.ToString());

                            // A class "99" row passes both checks and advances nUID by 2, any
                            // other non-"98" row by 1, and a class "98" row not at all.
                            if (tbl_Dept[i].DEP_CLASS_CODE == "99")
							{
								ImportComSql.nUID++;
							}
                            if (tbl_Dept[i].DEP_CLASS_CODE != "98")
							{
								ImportComSql.nUID++;
							}
							DEPT_INSERT_SuccessCount++;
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
				CAccessDB.Rollback();
				SysLog.Error(ex.Message);
				ret = -1;
			}
			// maxUID is incremented on every exit path, including failures.
			maxUID++;
			SysLog.Info("Dept_New_Import_Step_1 OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Runs an update import. Flag "2" deletes the row; a numeric flag inserts it when its
		/// DEP_CODE is new, updates it when exactly one row matches, and logs a data error when
		/// several match. Any other flag, including the default "A", is skipped. The return value
		/// reflects the last failure: -2 for an insert and 0 for an update.
		/// </summary>
		public static int Dept_Update_Import_Step_1()
		{
            SysLog.Info("Dept_Update_Import_Step_1 IN.");
            int ret;
            ret = 1;
			int i;
            for (i = 1; i < tbl_Dept.Count; i++)
			{
                if (tbl_Dept[i].IMPORT_FLAG == "2")
				{
                    bool bRet = Dept_Delete(tbl_Dept[i]);
					if (bRet)
					{
                        DEPT_DELETE_SuccessCount++;
					}
					else
					{
                        DEPT_DELETE_FailedCount++;
					}
				}
                else if (ImportComSql.IsNum(tbl_Dept[i].IMPORT_FLAG))
				{
					string uid;
                    uid = "";
                    // The row count decides the branch, so duplicate DEP_CODE rows in the database
                    // are never updated.
                    int iRet = Dept_UID_By_DEP_CODE(tbl_Dept[i].DEP_CODE, ref uid);
                    if (iRet == 0)
					{
                        Dept_UpdateData(i);
                        if (Dept_ExecInsertSql(i) != 1)
						{
							SysLog.Error("DEP_CODE:[" + tbl_Dept[i].DEP_CODE + "]" + Properties.Resources.MSG_DEPARTMENT_CSV_INSERT_FAILED);
							ret = -2;
                            DEPT_INSERT_FailedCount++;
						}
						else
						{
                            if (tbl_Dept[i].DEP_CLASS_CODE == "99")
							{
								ImportComSql.nUID++;
							}
                            if (tbl_Dept[i].DEP_CLASS_CODE != "98")
							{
								ImportComSql.nUID++;
							}
							DEPT_INSERT_SuccessCount++;
						}
					}
                    else if (iRet == 1)
					{
                        // Keeps the stored UID, so the UPDATE's hierarchy rebuild uses the key
                        // already in US_DEP_PARENT_SEARCH.
                        if (uid != "")
						{
                            tbl_Dept[i].DEP_UID = uid;
						}
						string p_uid;
						p_uid = "";
						string co_uid;
						co_uid = "";
						// The parent UID comes from the department whose DEP_CODE equals this
						// row's P_DEP_CODE, and the raw code is kept if none is found.
						int iRet2 = Dept_UID_By_DEP_CODE(tbl_Dept[i].P_DEP_CODE, ref p_uid);
						if (iRet2 > 0 && p_uid != "")
						{
                            tbl_Dept[i].P_DEP_UID = p_uid;
						}
                        int	j;
                        for (j = 0; j < tbl_CO_NAME.Count; j++)
						{
                            if (tbl_Dept[i].CO_CODE == tbl_CO_NAME[j].CO_CODE)
							{
                                tbl_Dept[i].CO_NAME = tbl_CO_NAME[j].CO_NAME;
								break;
							}
						}
                        // CO_UID is taken from a department whose DEP_CODE equals this row's
                        // company code, when one exists.
                        int iRet3 = Dept_UID_By_DEP_CODE(tbl_Dept[i].CO_CODE, ref co_uid);
						if (iRet3 > 0 && co_uid != "")
						{
                            tbl_Dept[i].CO_UID = co_uid;
						}
                        bool bRet = Dept_Update(tbl_Dept[i]);
						if (!bRet)
						{
							SysLog.Error("DEP_CODE:[" + tbl_Dept[i].DEP_CODE + "]" + Properties.Resources.MSG_DEPARTMENT_CSV_UPDATE_FAILED);
							// bRet is always false here, so ret becomes 0.
							ret = (bRet ? 1 : 0);
                            DEPT_UPDATE_FailedCount++;
						}
						else
						{
                            DEPT_UPDATE_SuccessCount++;
						}
					}
					else
					{
						SysLog.Error("DEP_CODE:[" + tbl_Dept[i].DEP_CODE + "] " + Properties.Resources.MSG_DEPARTMENT_DB_DATA_ERROR);
					}
				}
			}
			SysLog.Info("Dept_Update_Import_Step_1 OUT.");
            return ret;
		}
	
		
		/// <summary>
		/// Fills POLICYSET_ID and PRIORITY_ID for each row and writes it with
		/// ImportComSql.BF_DEPARTMENT_M_Update. With New_Updata_Flag true, every row is written;
		/// otherwise flag "2" rows are skipped and only rows with numeric flags are written. It
		/// returns 1 when no exception occurs, since ret stays 9 inside the try block, and returns
		/// -1 after a rollback.
		/// </summary>
		public static int Dept_Import_Step_2(bool New_Updata_Flag)
		{
            SysLog.Info("Dept_Import_Step_2 IN.");
            int ret;
            ret = 9;
			try
			{
				int i;

                // The policy sets are reloaded on every call so that names resolve against the
                // current table.
                ImportComSql.tbl_POLSET = ImportComSql.BF_PLICYSET_M_Select();
                for (i = 1; i < tbl_Dept.Count; i++)
				{
                    // An empty name maps to ID "0". A name with no match leaves POLICYSET_ID as it
                    // was.
                    if (tbl_Dept[i].POLICYSET_NAME == "")
					{
                        tbl_Dept[i].POLICYSET_ID = "0";
					}
					else
					{
                        int j;
                        for (j = 0; j < ImportComSql.tbl_POLSET.Count; j++)
						{
                            if (tbl_Dept[i].POLICYSET_NAME == ImportComSql.tbl_POLSET[j].POLICYSET_NAME)
							{
                                tbl_Dept[i].POLICYSET_ID = ImportComSql.tbl_POLSET[j].POLICYSET_ID;
								break;
							}
						}
					}
                    // The three labels map to "3", "2" and "1". Anything else, including a value
                    // that is already numeric, becomes "1", so running this twice on a row set to
                    // "3" would reset it to "1".
                    if (tbl_Dept[i].PRIORITY_ID == "高")
                        tbl_Dept[i].PRIORITY_ID = "3";
                    else if (tbl_Dept[i].PRIORITY_ID == "中")
                        tbl_Dept[i].PRIORITY_ID = "2";
                    else if (tbl_Dept[i].PRIORITY_ID == "低")
                        tbl_Dept[i].PRIORITY_ID = "1";
                    else
                        tbl_Dept[i].PRIORITY_ID = "1";
					if (New_Updata_Flag)
					{
                        ImportComSql.BF_DEPARTMENT_M_Update(tbl_Dept[i]);
					}
                    else if (tbl_Dept[i].IMPORT_FLAG == "2")
					{
						continue;
					}
                    else if (ImportComSql.IsNum(tbl_Dept[i].IMPORT_FLAG))
					{
                        ImportComSql.BF_DEPARTMENT_M_Update(tbl_Dept[i]);
					}
				}
                ret = ((ret == 9) ? 1 : 0);
			}
			catch (Exception ex)
			{
				CAccessDB.Rollback();
				SysLog.Error(ex.Message);
				ret = -1;
			}
			SysLog.Info("Dept_Import_Step_2 OUT.");
            return ret;
		}
		
		
		/// <summary>
		/// Resets the six counters and empties tbl_Dept and tbl_Dept_Res. tbl_CO_NAME and maxUID
		/// are not reset here.
		/// </summary>
		public static void Dept_Clean()
		{
			DEPT_INSERT_SuccessCount = 0;
			DEPT_INSERT_FailedCount = 0;
			DEPT_UPDATE_SuccessCount = 0;
			DEPT_UPDATE_FailedCount = 0;
			DEPT_DELETE_SuccessCount = 0;
			DEPT_DELETE_FailedCount = 0;
            tbl_Dept.Clear();
            tbl_Dept_Res.Clear();
		}
		
		
		/// <summary>
		/// Looks for an importable row whose DEP_CODE is not in the database and whose hex value
		/// after the first character is not above ImportComSql.nUID. It reports the first such row
		/// through nLine and depCode, puts a suggested code in depCodeWant, and returns false.
		/// Parse errors also return false, with the ref values unchanged.
		/// </summary>
		public static bool Dept_CheckUIDEnable(ref int nLine, ref string depCode, ref string depCodeWant)
		{
			SysLog.Info("Dept_CheckUIDEnable IN.");
			long nTemp;
			nTemp = 0;
			bool	bSucc;
			bSucc = true;
			string tmpDepUID;
			tmpDepUID = "";
			string tmpDepCode;
			tmpDepCode = "";
			try
			{
				if (OrgImport.DeptList != null && OrgImport.DeptList.Count>1)
				{
					for (int i = 1; i < OrgImport.DeptList.Count; i++)
					{
						// Rows with an empty, "2" or non-numeric flag, or class code "98", are
						// skipped.
						if (OrgImport.DeptList[i][1] == "" || OrgImport.DeptList[i][1] == "2" ||OrgImport.DeptList[i][7] == "98" || !ImportComSql.IsNum(OrgImport.DeptList[i][1]))
						{
							continue;
						}
						tmpDepCode = OrgImport.DeptList[i][3];
						int iRet;
						iRet = Dept_UID_By_DEP_CODE(tmpDepCode, ref tmpDepUID);
						if (iRet > 0)
						{
							bSucc = true;
						}
						else
						{
							if (tmpDepCode.Length <= 2)
							{
								continue;
							}
							// Here only the first character is dropped before hex parsing. Codes
							// of two characters or fewer were skipped just above.
							nTemp = Convert.ToInt32(tmpDepCode.Substring(1),16);
                            SysLog.Info("DEP_CODE:" + nTemp.ToString() + "    ImportComSql.nUID:" + ImportComSql.nUID.ToString());
                            // A code above nUID is accepted. For example, "20000000A" with nUID 5
                            // parses to 10 and is accepted.
                            if (nTemp > 0 && nTemp < Int32.MaxValue && nTemp > ImportComSql.nUID)
							{
								continue;
							}
							nLine = i;

							// The suggestion is "1" for class "99" or "2" otherwise, followed by
							// nUID+1 in eight hex digits. For example, nUID 15 with class "99"
							// gives "100000010".
							if (OrgImport.DeptList[i][7] == "99")
							{
								StringBuilder strDep;
									strDep = new StringBuilder();
								strDep.AppendFormat("1{0:X8}", ImportComSql.nUID + 1);
								depCodeWant = strDep.ToString();
								depCode = tmpDepCode;
							}
							else
							{
								StringBuilder strDep;
								strDep = new StringBuilder();
								strDep.AppendFormat("2{0:X8}", ImportComSql.nUID + 1);
								depCodeWant = strDep.ToString();
								depCode = tmpDepCode;
							}
							bSucc = false;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SysLog.Error("Dept_CheckUIDEnable Error:" + ex.Message+ tmpDepCode);
				bSucc = false;
			}
			SysLog.Info("Dept_CheckUIDEnable OUT.");
            return bSucc;
		}
		
		
		/// <summary>
		/// Raises maxUID to the largest hex value found after the first two characters of each
		/// DEP_CODE. For example, "02000000FF" gives 255. It returns false if any code fails to
		/// parse, keeping whatever maximum was reached before the failure.
		/// </summary>
		public static bool Dept_GetMaxCODE(bool bNewFlag)
		{
			SysLog.Info("Dept_GetMaxCODE IN.");
			bool bSucc;
            bSucc = true;
			string tmpDepCode;
			tmpDepCode = "";
			try
			{
				if (OrgImport.DeptList != null && OrgImport.DeptList.Count>1)
				{
					for (int i = 1; i < OrgImport.DeptList.Count; i++)
					{
						// A new import considers every row. An update import considers only rows
						// with a numeric flag other than "2".
						if (bNewFlag)
						{
							tmpDepCode = OrgImport.DeptList[i][3];
							if (tmpDepCode.Length > 2)
							{
								maxUID = Math.Max(maxUID, Convert.ToInt32(tmpDepCode.Substring(2),16));
							}
						}
						else
						{
							if (OrgImport.DeptList[i][1] == "" || OrgImport.DeptList[i][1] == "2" || ! ImportComSql.IsNum(OrgImport.DeptList[i][1]))
							{
								continue;
							}
							tmpDepCode = OrgImport.DeptList[i][3];
							if (tmpDepCode.Length > 2)
							{
								maxUID = Math.Max(maxUID, Convert.ToInt32(tmpDepCode.Substring(2),16));
							}
						}
					}
                    SysLog.Info("maxUID:" + maxUID.ToString() + "    ImportComSql.nUID:" + ImportComSql.nUID.ToString());
                }
			}
			catch (Exception ex)
			{
				SysLog.Error("Dept_GetMaxCODE Error:" + ex.Message + tmpDepCode);
				bSucc = false;
			}
			SysLog.Info("Dept_GetMaxCODE OUT.");
            return bSucc;
		}
		
		
		/// <summary>
		/// A flag of 1 logs only the insert counts; any other value logs all six counters.
		/// </summary>
		public static void Dept_ResultLog(int NewUpdataFlag)
		{
            if (NewUpdataFlag == 1)
			{
				SysLog.Info("「部署Master」新規成功件数：" + DEPT_INSERT_SuccessCount.ToString());
				SysLog.Info("「部署Master」新規失敗件数：" + DEPT_INSERT_FailedCount.ToString());
			}
            else
			{
				SysLog.Info("「部署Master」新規成功件数：" + DEPT_INSERT_SuccessCount.ToString());
				SysLog.Info("「部署Master」更新成功件数：" + DEPT_UPDATE_SuccessCount.ToString());
				SysLog.Info("「部署Master」削除成功件数：" + DEPT_DELETE_SuccessCount.ToString());
				SysLog.Info("「部署Master」新規失敗件数：" + DEPT_INSERT_FailedCount.ToString());
				SysLog.Info("「部署Master」更新失敗件数：" + DEPT_UPDATE_FailedCount.ToString());
				SysLog.Info("「部署Master」削除失敗件数：" + DEPT_DELETE_FailedCount.ToString());
			}
		}
		
		
		/// <summary>
		/// Doubles single quotes for embedding in a quoted SQL literal. For example, O'Neil becomes
		/// O''Neil. A null input returns null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		
		
		/// <summary>
		/// Parses with invariant culture and writes the number back in invariant form, so "3" stays
		/// "3" and "1.50" stays "1.50". Null or non-numeric text throws.
		/// </summary>
		private static string SqlNumber(string value)
		{
			return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
		}
		
		
		/// <summary>
		/// Rows of the current import in CSV order, filled by Dept_SetData and updated in place by
		/// the other methods.
		/// </summary>
		public static List<TBL_US_DEPTMENT_M> tbl_Dept = new List<TBL_US_DEPTMENT_M>();
		
		
		/// <summary>
		/// Cleared by Dept_Clean.
		/// </summary>
		public static List<TBL_US_DEPTMENT_M> tbl_Dept_Res = new List<TBL_US_DEPTMENT_M>();
		
		
		/// <summary>
		/// Company code and name pairs taken from class "99" rows, used to fill CO_NAME.
		/// </summary>
		public static List<TBL_US_COMPANY_M> tbl_CO_NAME = new List<TBL_US_COMPANY_M>();
		
		
		/// <summary>
		/// These six counters are incremented by the two Step_1 methods, reported by Dept_ResultLog
		/// and reset by Dept_Clean.
		/// </summary>
		public static int DEPT_INSERT_SuccessCount;
		
		
		public static int DEPT_INSERT_FailedCount;
		
		
		public static int DEPT_UPDATE_SuccessCount;
		
		
		public static int DEPT_UPDATE_FailedCount;
		
		
		public static int DEPT_DELETE_SuccessCount;
		
		
		public static int DEPT_DELETE_FailedCount;
		
		
		/// <summary>
		/// The highest hex value seen in DEP_CODE, raised by Dept_GetMaxCODE and incremented by
		/// Dept_New_Import_Step_1.
		/// </summary>
		public static long maxUID;
	}
}
