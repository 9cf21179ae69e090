/*
 * Lays out, clears and reads back a small organisation in the product's database over ODBC, for
 * tests that compare the database before and after an operation. Reset first lets
 * TestDatabase.Created set up the settings and tables and closes the CAccessDB connection, then
 * writes on a connection of its own: it clears the organisation, sets the numbering counters and
 * inserts the policy set, departments, companies, member, class, computer and login account.
 * Organisation reads the same tables back as text, so a test can compare whole lists. Exec and
 * Rows give tests the same access for their own statements and queries.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text;
using TORTELIO.BFMainUI.Comm;

namespace BarrierFrame.Tests
{
	// The database the OrgExport and OrgImport tests work on: the DSN in the registry as the database settings
	// program saves it, the product's tables as the console creates them and a small organisation laid out as the
	// console creates one: two companies, a department, a person in a class, a computer DOM\PC1, a login account.
	static class OrgDb
	{
		/// <summary>
		/// Every public member opens a fresh connection on this string and closes it before
		/// returning; the private overloads reuse the caller's open connection.
		/// </summary>
		const string CONNECT = "DSN=BarrierFrame;uid=bf;pwd=bf";

		public static void Reset()
		{
			// The settings and the product's objects as the database settings program and the console create them.
			TestDatabase.Created();
			CAccessDB.Close();

			using (OdbcConnection db = new OdbcConnection(CONNECT))
			{
				db.Open();
				Clear(db);
				// The counters match the highest numbers the rows below use: UID 6 for member
				// 0300000006, CLASS_ID 2 for 5100000002 and COMPUTER_ID 2 for 5200000002.
				Exec(db, "UPDATE US_NUMBERING SET LAST_NUMBER = ? WHERE NUMBERING_KEY = ?", 6, "UID");
				Exec(db, "UPDATE BF_NUMBERING SET LAST_NUMBER = ? WHERE NUMBERING_KEY = ?", 2, "CLASS_ID");
				Exec(db, "UPDATE BF_NUMBERING SET LAST_NUMBER = ? WHERE NUMBERING_KEY = ?", 2, "COMPUTER_ID");

				Exec(db, "INSERT INTO BF_PLICYSET_M (POLICYSET_NAME) VALUES (?)", "標準");
				// The set's ID is not given on insert, so it is read back. MAX finds the new row
				// because Clear has just emptied BF_PLICYSET_M.
				int policy = Convert.ToInt32(new OdbcCommand("SELECT MAX(POLICYSET_ID) FROM BF_PLICYSET_M", db).ExecuteScalar());
				Exec(db, "INSERT INTO BF_PLICY_M (POLICYSET_ID, PRODUCT_ID, FILE_NAME) VALUES (?, ?, ?)", policy, 1, "standard.pol");

				// the root (class 98, DEP_UID '0', the parent of the companies), two companies (class 99: the company code is
				// their department code) and a department of the first
				Exec(db, "INSERT INTO US_DEPARTMENT_M (DEP_UID, P_DEP_UID, DEP_CODE, DEP_NAME, DEP_CLASS_CODE, CO_UID, CO_CODE, SHOW_ORDER) "
					+ "VALUES (?, ?, ?, ?, ?, ?, ?, ?)", "0", "9999999999", "0", "全社", 98, "0", "0", 0);
				// Companies take parent "0", the root row just inserted, and kind 99. Order
				// matters: 営業部 copies the ancestor rows of 0200000002, so its parent must already
				// be in place.
				Department(db, "0200000002", "0", "100000001", "本社", 99, "0100000001", "100000001", "本社", 1, policy);
				Department(db, "0200000004", "0", "100000003", "支社", 99, "0100000003", "100000003", "支社", 2, policy);
				Department(db, "0200000005", "0200000002", "200000005", "営業部", 5, "0100000001", "100000001", "本社", 1, policy);
				Exec(db, "INSERT INTO US_COMPANY_M (CO_UID, CO_CODE, DEP_UID) VALUES (?, ?, ?)", "0100000001", "100000001", "0200000002");
				Exec(db, "INSERT INTO US_COMPANY_M (CO_UID, CO_CODE, DEP_UID) VALUES (?, ?, ?)", "0100000003", "100000003", "0200000004");

				Exec(db, "INSERT INTO US_MEMBER_M (MBR_UID, REVERT_CO_UID, MBR_CODE, MBR_NAME) VALUES (?, ?, ?, ?)",
					"0300000006", "0100000001", "300000006", "山田太郎");
				Exec(db, "INSERT INTO US_ATTACHED_M (DEP_UID, MBR_UID, CO_CODE, CO_UID, DEP_CODE, MBR_NAME, DEP_NAME, CO_NAME, MBR_CODE) "
					+ "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
					"0200000005", "0300000006", "100000001", "0100000001", "200000005", "山田太郎", "営業部", "本社", "300000006");
				Exec(db, "INSERT INTO US_CO_ATTACHED_M (CO_UID, MBR_UID, MBR_CODE) VALUES (?, ?, ?)", "0100000001", "0300000006", "300000006");

				Exec(db, "INSERT INTO BF_CLASS_M (CLASS_ID, DEP_UID, CLASS_NAME, POLICYSET_ID, PRIORITY_ID) VALUES (?, ?, ?, ?, ?)",
					"5100000002", "0200000005", "開発クラス", policy, 2);
				Exec(db, "INSERT INTO BF_CLASS_USER_M (CLASS_ID, MBR_UID) VALUES (?, ?)", "5100000002", "0300000006");
				Exec(db, "INSERT INTO BF_COMPUTER_M (COMPUTER_ID, COMPUTER_NAME, DEP_UID, IPADRESS, CLASS_ID, UPDATEDATE, "
					+ "COMPUTER_STATUS_ID, CHANGE_FLAG, POLICYSET_ID, PRIORITY_ID) VALUES (?, ?, ?, ?, ?, localtimestamp, 0, 0, ?, ?)",
					"5200000002", @"DOM\PC1", "0200000005", "192.168.10.21", "5100000002", policy, 3);
				Exec(db, "INSERT INTO BF_USER_M (DEP_UID, MBR_UID, LOGIN_ACCOUNT, COMPUTER_NAME, POLICYSET_ID, PRIORITY_ID) "
					+ "VALUES (?, ?, ?, ?, ?, ?)", "0200000005", "0300000006", "yamada", "*", policy, 1);
			}
		}

		// Deletes the organisation (the not-registered department and the manager machines stay).
		public static void Clear()
		{
			using (OdbcConnection db = new OdbcConnection(CONNECT))
			{
				db.Open();
				Clear(db);
			}
		}

		static void Clear(OdbcConnection db)
		{
			foreach (string table in new[] { "US_COMPANY_M", "US_MEMBER_M", "US_ATTACHED_M", "US_CO_ATTACHED_M", "US_UID_M",
				"BF_DEPARTMENT_M", "BF_CLASS_M", "BF_CLASS_USER_M", "BF_USER_M", "BF_PLICY_M", "BF_PLICYSET_M" })
				Exec(db, "DELETE FROM " + table);
			// Department 0299999999 and its ancestor rows are the ones kept.
			Exec(db, "DELETE FROM US_DEPARTMENT_M WHERE DEP_UID <> ?", "0299999999");
			Exec(db, "DELETE FROM US_DEP_PARENT_SEARCH WHERE DEP_UID <> ?", "0299999999");
			// Only computers with an empty DEP_UID survive, and Organisation's computer query
			// leaves the same rows out.
			Exec(db, "DELETE FROM BF_COMPUTER_M WHERE DEP_UID <> ?", "");
		}

		// The organisation as the console sees it: its tables' rows, policy sets by name (their IDs are the database's).
		public static List<string> Organisation()
		{
			var rows = new List<string>();
			foreach (string sql in new[] {
				"SELECT DEP_UID, P_DEP_UID, DEP_CODE, DEP_NAME, DEP_CLASS_CODE, CO_UID, CO_CODE, CO_NAME, SHOW_ORDER FROM US_DEPARTMENT_M ORDER BY DEP_UID",
				"SELECT DEP_UID, LEVEL_NO, L_DEP_UID FROM US_DEP_PARENT_SEARCH ORDER BY DEP_UID, LEVEL_NO",
				"SELECT CO_UID, CO_CODE, DEP_UID FROM US_COMPANY_M ORDER BY CO_UID",
				"SELECT MBR_UID, REVERT_CO_UID, MBR_CODE, MBR_NAME FROM US_MEMBER_M ORDER BY MBR_UID",
				"SELECT DEP_UID, MBR_UID, CO_UID FROM US_ATTACHED_M ORDER BY DEP_UID, MBR_UID",
				"SELECT CO_UID, MBR_UID, MBR_CODE FROM US_CO_ATTACHED_M ORDER BY CO_UID, MBR_UID",
				"SELECT s.POLICYSET_NAME, p.PRODUCT_ID, p.FILE_NAME FROM BF_PLICY_M p JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = p.POLICYSET_ID",
				"SELECT d.DEP_UID, s.POLICYSET_NAME, d.PRIORITY_ID FROM BF_DEPARTMENT_M d LEFT JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = d.POLICYSET_ID ORDER BY d.DEP_UID",
				"SELECT c.CLASS_ID, c.DEP_UID, c.CLASS_NAME, s.POLICYSET_NAME, c.PRIORITY_ID FROM BF_CLASS_M c LEFT JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = c.POLICYSET_ID ORDER BY c.CLASS_ID",
				"SELECT CLASS_ID, MBR_UID FROM BF_CLASS_USER_M ORDER BY CLASS_ID, MBR_UID",
				"SELECT c.COMPUTER_ID, c.COMPUTER_NAME, c.DEP_UID, c.IPADRESS, c.CLASS_ID, s.POLICYSET_NAME, c.PRIORITY_ID FROM BF_COMPUTER_M c "
					+ "LEFT JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = c.POLICYSET_ID WHERE c.DEP_UID <> '' ORDER BY c.COMPUTER_ID",
				"SELECT u.DEP_UID, u.MBR_UID, u.LOGIN_ACCOUNT, u.COMPUTER_NAME, s.POLICYSET_NAME, u.PRIORITY_ID FROM BF_USER_M u "
					+ "LEFT JOIN BF_PLICYSET_M s ON s.POLICYSET_ID = u.POLICYSET_ID ORDER BY u.LOGIN_ACCOUNT" })
			{
				// Each table's rows follow a line holding its name, taken as the word after " FROM
				// ". "... FROM BF_PLICY_M p JOIN ..." gives "BF_PLICY_M", so a difference points
				// to its table.
				rows.Add(sql.Substring(sql.IndexOf(" FROM ") + 6).Split(' ')[0]);
				rows.AddRange(Rows(sql));
			}
			return rows;
		}

		/// <summary>
		/// Writes a department's rows: US_DEPARTMENT_M, BF_DEPARTMENT_M with priority 2, and
		/// US_DEP_PARENT_SEARCH ancestors. Level 0 is the department itself. A company (kind 99)
		/// adds level 1 as "0". Any other department copies its parent's rows one level deeper. So
		/// 営業部 0200000005 gets (0, itself), (1, 0200000002) and (2, "0").
		/// </summary>
		static void Department(OdbcConnection db, string uid, string parent, string code, string name, int kind,
			string company, string companyCode, string companyName, int order, int policy)
		{
			Exec(db, "INSERT INTO US_DEPARTMENT_M (DEP_UID, P_DEP_UID, DEP_CODE, DEP_NAME, DEP_CLASS_CODE, CO_UID, CO_CODE, CO_NAME, SHOW_ORDER) "
				+ "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", uid, parent, code, name, kind, company, companyCode, companyName, order);
			Exec(db, "INSERT INTO BF_DEPARTMENT_M (DEP_UID, POLICYSET_ID, PRIORITY_ID) VALUES (?, ?, ?)", uid, policy, 2);
			Exec(db, "INSERT INTO US_DEP_PARENT_SEARCH (DEP_UID, LEVEL_NO, L_DEP_UID) VALUES (?, 0, ?)", uid, uid);
			if (kind == 99)
				Exec(db, "INSERT INTO US_DEP_PARENT_SEARCH (DEP_UID, LEVEL_NO, L_DEP_UID) VALUES (?, 1, ?)", uid, "0");
			else
				Exec(db, "INSERT INTO US_DEP_PARENT_SEARCH (DEP_UID, LEVEL_NO, L_DEP_UID) SELECT ?, LEVEL_NO + 1, L_DEP_UID "
					+ "FROM US_DEP_PARENT_SEARCH WHERE DEP_UID = ?", uid, parent);
		}

		/// <summary>
		/// For statements a test runs outside Reset, on a connection that lasts only this call.
		/// </summary>
		public static void Exec(string sql, params object[] values)
		{
			using (OdbcConnection db = new OdbcConnection(CONNECT))
			{
				db.Open();
				Exec(db, sql, values);
			}
		}

		static void Exec(OdbcConnection db, string sql, params object[] values)
		{
			OdbcCommand cmd = new OdbcCommand(sql, db);
			foreach (object value in values)
				cmd.Parameters.Add(new OdbcParameter("", value));
			cmd.ExecuteNonQuery();
		}

		// The rows of a query, each as its values joined by commas.
		public static List<string> Rows(string sql, params object[] values)
		{
			var rows = new List<string>();
			using (OdbcConnection db = new OdbcConnection(CONNECT))
			{
				db.Open();
				OdbcCommand cmd = new OdbcCommand(sql, db);
				foreach (object value in values)
					cmd.Parameters.Add(new OdbcParameter("", value));
				using (OdbcDataReader reader = cmd.ExecuteReader())
					while (reader.Read())
					{
						var row = new StringBuilder();
						for (int i = 0; i < reader.FieldCount; i++)
							row.Append(i == 0 ? "" : ",").Append(reader[i]);
						rows.Add(row.ToString());
					}
			}
			return rows;
		}
	}
}
