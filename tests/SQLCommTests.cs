/*
 * Checks the product's database objects through CAccessDB and Common: the integrity check before
 * and after creation, UID numbering, and the procedure that moves a department in the tree. Each
 * fact begins with TestDatabase.Fresh or TestDatabase.Created, so no fact depends on rows another
 * one left. The helpers AddDepartment, Ancestors and Param write and read US_DEPARTMENT_M and its
 * ancestor table US_DEP_PARENT_SEARCH directly, through statements with positional "?" parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using TORTELIO.BFMainUI.Comm;
using Xunit;

namespace BarrierFrame.Tests
{
	// The product's database objects (SQLComm\): checked and created by CAccessDB as BFDBConnect and the console do,
	// and the stored procedures called as their callers call them.
	public class SQLCommTests
	{
		[Fact]
		public void CheckFailsOnAnEmptyDatabaseAndPassesOnceTheObjectsAreCreated()
		{
			TestDatabase.Fresh();
			// An empty database has none of the objects, so isTableOK must return false here.
			Assert.False(CAccessDB.isTableOK());
			CAccessDB.CreateDBObjects();
			Assert.True(CAccessDB.isTableOK());

			// One procedure missing fails the check too; creating again over the objects that exist puts it back.
			CAccessDB.NonQuery("DROP FUNCTION prdTreeNodeCopy");
			// Dropping a single function is enough to fail the check; the second CreateDBObjects
			// must not fail on the objects that already exist.
			Assert.False(CAccessDB.isTableOK());
			CAccessDB.CreateDBObjects();
			Assert.True(CAccessDB.isTableOK());
		}

		[Fact]
		public void GetUIDGivesSuccessiveUIDs()
		{
			TestDatabase.Created();
			string strReturn;

			// FrmSetGroup: a company, then its department, both numbered from US_NUMBERING.
			string strCompany = Common.CreateUID("01", "", "", out strReturn);
			// A null strReturn is how CreateUID reports that no error occurred.
			Assert.Null(strReturn);
			string strDepartment = Common.CreateUID("02", Common.FormatCodeStr(strCompany), "", out strReturn);
			Assert.Matches("^01[0-9A-F]{8}$", strCompany);
			// The assertion requires the 01 and 02 prefixes to take successive values from one
			// counter, for example company 0100000005 and then department 0200000006.
			Assert.Equal("02" + (Convert.ToInt32(strCompany.Substring(2), 16) + 1).ToString("X8"), strDepartment);

			// Classes from BF_NUMBERING.
			string strClass = Common.CreateUID("51", "", "", out strReturn);
			// Two class UIDs in a row differ by one in the eight hex digits after 51, for example
			// 510000000A and then 510000000B.
			Assert.Equal("51" + (Convert.ToInt32(strClass.Substring(2), 16) + 1).ToString("X8"), Common.CreateUID("51", "", "", out strReturn));
		}

		[Fact]
		public void TreeMoveChangesTheParentAndTheAncestors()
		{
			TestDatabase.Created();
			// Builds two companies, a department under the first and a child under that
			// department; the order matters because each child copies rows its parent already has.
			string strCompany1 = AddDepartment("0", "本社");
			string strCompany2 = AddDepartment("0", "支社");
			string strDepartment = AddDepartment(strCompany1, "営業部");
			string strChild = AddDepartment(strDepartment, "第一課");

			// FrmMain.MoveObj dropping the department (3) on the second company (2), from its parent (3).
			string strSql = "exec prdTreeNodeMove  '" + strDepartment + "'," + 3 + ",'" + strCompany2 + "'," + 2 + ",'" + strCompany1 + "'," + 3 + "";
			// The assertion requires the procedure to return an empty string.
			Assert.Equal("", CAccessDB.GetADataString(strSql));

			// The child is never moved itself, yet its CO_UID must follow the new company, so the
			// move has to rewrite the descendants as well.
			DataRow row = CAccessDB.Fill("select P_DEP_UID, CO_UID from US_DEPARTMENT_M where DEP_UID = ?", Param(strChild)).Tables[0].Rows[0];
			Assert.Equal(strDepartment, row["P_DEP_UID"].ToString());
			Assert.Equal(CAccessDB.GetADataString("select CO_UID from US_DEPARTMENT_M where DEP_UID = ?", Param(strCompany2)), row["CO_UID"].ToString());
			Assert.Equal(strCompany2, CAccessDB.GetADataString("select P_DEP_UID from US_DEPARTMENT_M where DEP_UID = ?", Param(strDepartment)));
			// Ordered by LEVEL_NO: the node itself, its parent, the new company and the root "0".
			// Before the move, the third entry was the first company.
			Assert.Equal(new[] { strChild, strDepartment, strCompany2, "0" }, Ancestors(strChild));
		}

		// A company (under "0") or a department with the rows FrmSetGroup writes for it; returns its DEP_UID.
		static string AddDepartment(string strParent, string strName)
		{
			string strReturn;
			// Every node, companies included, gets a 02 UID as its DEP_UID; a company also gets an
			// 01 UID, which is stored as CO_UID.
			string strUID = Common.CreateUID("02", "", "", out strReturn);
			if (strParent == "0")
			{
				string strCompany = Common.CreateUID("01", "", "", out strReturn);
				// A company row has parent '0' and class code 99, and uses its own code and name
				// as the company code and name.
				CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER)"
					+ " VALUES (?, '0', ?, ?, 99, ?, ?, ?, 1)", Param(strUID), Param(Common.FormatCodeStr(strCompany)), Param(strName),
					Param(strCompany), Param(Common.FormatCodeStr(strCompany)), Param(strName));
				// Above itself, a company's only ancestor is the root "0" at level 1.
				CAccessDB.NonQuery("insert into US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID) VALUES (?, 1, '0')", Param(strUID));
			}
			else
			{
				// Copies CO_UID, CO_CODE and CO_NAME from the parent row; if strParent has no row,
				// nothing is inserted.
				CAccessDB.NonQuery("insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER)"
					+ " select ?, DEP_UID, ?, ?, 5, CO_UID, CO_CODE, CO_NAME, 1 from US_DEPARTMENT_M where DEP_UID = ?",
					Param(strUID), Param(Common.FormatCodeStr(strUID)), Param(strName), Param(strParent));
				// Copies each of the parent's ancestor rows one level deeper, including the
				// parent's own level-0 row, which becomes this node's level 1.
				CAccessDB.NonQuery("insert into US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID)"
					+ " select ?, LEVEL_NO + 1, L_DEP_UID from US_DEP_PARENT_SEARCH where DEP_UID = ?", Param(strUID), Param(strParent));
			}
			// Each node's chain starts with itself at level 0, which is the row its own children
			// copy.
			CAccessDB.NonQuery("insert into US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID) VALUES (?, 0, ?)", Param(strUID), Param(strUID));
			return strUID;
		}

		static string[] Ancestors(string strDepUID)
		{
			List<string> list = new List<string>();
			// Ordering by LEVEL_NO returns the node first and the root last.
			foreach (DataRow row in CAccessDB.Fill("select L_DEP_UID from US_DEP_PARENT_SEARCH where DEP_UID = ? order by LEVEL_NO", Param(strDepUID)).Tables[0].Rows)
				list.Add(row[0].ToString());
			return list.ToArray();
		}

		static OdbcParameter Param(string strValue)
		{
			// The empty name is enough because ODBC binds parameters by the position of the "?"
			// marks.
			return new OdbcParameter("", strValue);
		}
	}
}
