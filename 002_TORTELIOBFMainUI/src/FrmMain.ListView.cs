/*
 * Fills the main window's list view with the contents of the group tree's selected node, read from
 * the database as TOTAL_INFO records. It also handles the menus, deletion, search, property
 * dialogs, and the key and toolbar events around the list. GetSelfInfo works out a group's
 * effective policy set from the top of the tree down and hands it to each query, so a child shows
 * either its own set or the parent's set marked with UP_POLICYSET_FLAG. Search results arrive from
 * a worker thread through AddAllItems, which forwards them in parts to the UI thread, and they
 * stay in arrComp and arrUser for redisplay. Deleting a group cascades through its
 * sub-departments, classes, users and computers in one transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
	public partial class FrmMain : System.Windows.Forms.Form
	{
		#region 定義

		/// <summary>
		/// 作成/編集画面で保存したオブジェクトのUID(会社・部署・クラス・ユーザ・コンピュータ)
		/// </summary>
		public static string strCreatedUID;

		/// <summary>
		/// Settings tool that mnuSetDataBase_Click starts from the program folder. After it ends,
		/// the connection is closed and Init runs again.
		/// </summary>
		private const string DB_CONNECT = "BFDBConnect.exe";

		// 最後にフォーカスのあったツリーまたはリスト
		private Control m_ctlLastActive = null;

		/// <summary>
		/// ツリー/リストの1行分の情報
		/// </summary>
		public struct TOTAL_INFO
		{
			/// <summary>
			/// Value 7 is the search result node. The number is also the list item's ImageIndex,
			/// and SetMenuStatus tests ranges of it, so the order must stay as in TYPE_INFO.
			/// </summary>
			public int nType;					// 0:ルート 1:未登録 2:会社 3:部署 4:クラス 5:ユーザ 6:コンピュータ
			public string strName;
			/// <summary>
			/// Holds the class UID when the object is in a class and the department UID otherwise
			/// (GetComputerRow, FillListSearchUser). The group property dialog takes it as its
			/// first argument.
			/// </summary>
			public string strPUID;				// 親のUID(部署またはクラス)
			public string strDepUID;
			public string strClassUID;
			public string strUserUID;
			public string strComputerUID;
			public string strFullPath;			// グループ名(\会社\部署\クラス)
			public string strLoginUser;
			public string strLoginAccount;
			public string strIPAddr;
			public string strMacAddr;
			public string strPower;
			public string strUpdate;
			public string strOS;
			public string strPolicySetID;		// 有効なポリシーセット(継承したものを含む)
			/// <summary>
			/// For a user found by search, this may hold several names joined by commas, one for
			/// each login registration that has its own set.
			/// </summary>
			public string strPolicySetName;		// 継承したものは UP_POLICYSET_FLAG が先頭に付く
			/// <summary>
			/// True only when SetPolicySetInfo took the parent's set. GetPolicySetBaseName strips
			/// the flag from the name only when this is set.
			/// </summary>
			public bool bPolicySetInherit;
			public string strPriorityID;
			public string strPriorityName;
			public int nChangeFlag;				// BF_COMPUTER_M.CHANGE_FLAG
			public PRODUCT_INFO[] productInfo;	// CProfile.GetAllProducts()の順

			/// <summary>
			/// 種類の表示名。ステータスバーはユーザ/コンピュータをこの文字列で数える
			/// </summary>
			public string GetTypeName()
			{
				switch(nType)
				{
					case TYPE_ROOT: return JP_ROOT;
					case TYPE_NOTLOGIN: return JP_NOTLOGIN;
					case TYPE_COMPANY: return JP_COMPANY;
					case TYPE_DEPARTMENT: return JP_DEPARTMENT;
					case TYPE_CLASS: return JP_CLASS;
					case TYPE_USER: return JP_USER;
					case TYPE_COMPUTER: return JP_COMPUTER;
					case TYPE_SEARCHRESULT: return JP_SEARCHRESULT;
				}
				// An nType outside the listed cases gives the empty string.
				return "";
			}

			public string GetPolicySetName()
			{
				// A default-built record has a null name. Returning "" lets callers such as
				// SetMenuStatus call StartsWith on the result directly.
				return (strPolicySetName == null) ? "" : strPolicySetName;
			}

			/// <summary>
			/// 一時変更の表示名(コンピュータのみ)
			/// </summary>
			public string GetPolicyChangeName()
			{
				if(nType != TYPE_COMPUTER)
					return "";
				// A CHANGE_FLAG of 1 shows as changed. Any other value shows as not set, including
				// the 0 left when the column is NULL.
				return (nChangeFlag == 1) ? JP_SETTING_HAVE : JP_SETTING_NOT;
			}
		}

		/// <summary>
		/// コンピュータの製品毎の状態
		/// </summary>
		public struct PRODUCT_INFO
		{
			public string strProductName;
			public string strEngineStatus;
			public string strPolicyInUse;
		}

		/// <summary>
		/// リストの列(strColInfoの行の順)。製品の列は COL_POLICY_CHANGE の後に3列ずつ入る
		/// </summary>
		private enum LIST_COL
		{
			COL_NAME = 0,
			COL_TYPE,
			COL_POLICYSET,
			COL_PRIORITY,
			COL_UPDATE_DATE,
			COL_GROUP,
			COL_LOGIN_USER,
			COL_LOGIN_ACCOUNT,
			COL_IP,
			COL_MAC,
			COL_POWER_STATE,
			COL_POLICY_CHANGE,
			COL_OS
		}

		/// <summary>
		/// 製品1つ分の3列(strProductColInfoの行の順)
		/// </summary>
		private enum LIST_COL_PRODUCT
		{
			COL_PRODUCT = 0,
			COL_ENGINE,
			COL_POLICY
		}

		/// <summary>
		/// TOTAL_INFO.nType の値
		/// </summary>
		private enum TYPE_INFO
		{
			/// <summary>
			/// These numbers double as small-image indexes (AddAllItems) and are compared as
			/// ranges, for example company through computer for delete, so renumbering changes
			/// both.
			/// </summary>
			TYPE_ROOT = 0,
			TYPE_NOTLOGIN = 1,
			TYPE_COMPANY = 2,
			TYPE_DEP = 3,
			TYPE_CLASS = 4,
			TYPE_USER = 5,
			TYPE_COMPUTER = 6,
			TYPE_SEARCHRESULT = 7
		}

		/// <summary>
		/// ツールバーのアイコン(BFResource.dllのアイコンID)。
		/// The toolbar uses positions 3 to 7: update, send all policies, send file, temporary (and
		/// time-limited) policy, search.
		/// </summary>
		private enum BF_ICON
		{
			BF_SYSUPDATE	= (int)IconHandler.BF_ICON_ID.IDI_BF_PRODUCT,
			BF_SECURITY		= (int)IconHandler.BF_ICON_ID.IDI_PROPERTY,
			BF_SOFTWARE		= (int)IconHandler.BF_ICON_ID.IDI_PROGRAMFILES,
			BF_SENDPOLICY	= (int)IconHandler.BF_ICON_ID.IDI_UPDATE,
			BF_CLEAR		= (int)IconHandler.BF_ICON_ID.IDI_POLICY,
			BF_PRODUCT		= (int)IconHandler.BF_ICON_ID.IDI_SENDFILE,
			BF_CONSOLE		= (int)IconHandler.BF_ICON_ID.IDI_TEMPORARYPOL,
			BF_FIND			= (int)IconHandler.BF_ICON_ID.IDI_SEARCH
		}

		// コンピュータ情報の取得(条件は呼び出し側で付ける)
		private const string SQL_COMPUTER = "SELECT C.COMPUTER_ID, C.COMPUTER_NAME, C.DEP_UID, C.CLASS_ID, C.LOGIN_ACCOUNT, C.IPADRESS, C.MACADRESS, C.OS, " +
			"C.UPDATEDATE, C.COMPUTER_STATUS_ID, C.CHANGE_FLAG, " +
			"(SELECT MAX(m.MBR_NAME) FROM BF_USER_M u INNER JOIN US_MEMBER_M m ON u.MBR_UID = m.MBR_UID WHERE u.LOGIN_ACCOUNT = C.LOGIN_ACCOUNT) AS LOGIN_USER, " +
			"S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, P.PRIORITY_NAME " +
			"FROM BF_COMPUTER_M C LEFT OUTER JOIN BF_PLICYSET_M S ON C.POLICYSET_ID = S.POLICYSET_ID " +
			"LEFT OUTER JOIN BF_PRIORITY_M P ON C.PRIORITY_ID = P.PRIORITY_ID";

		#endregion

		#region リストビューの表示

		/// <summary>
		/// 選択されているノードの中身をリストビューに表示する
		/// </summary>
		private void FillListView()
		{
			// EndUpdate sits in finally so the list repaints even when a query throws. The error
			// is shown, and sorting and the status bar still run on whatever was added.
			lsvGroupInfo.BeginUpdate();
			try
			{
				lsvGroupInfo.Items.Clear();
				if(tvwGroup.SelectedNode != null)
				{
					TreeNode node = tvwGroup.SelectedNode;
					// Every tree node carries a CGroupTree.NODE_DATA in Tag; the cast throws
					// otherwise.
					CGroupTree.NODE_DATA nd = (CGroupTree.NODE_DATA)node.Tag;
					string strPath = tvwGroup.GetPath(node);
					TOTAL_INFO tiSelf;

					switch(nd.objType)
					{
						case CGroupTree.NODE_TYPE.ROOT:
							// 会社と未登録
							AddAllItems(GetCompanyInfo(false, null));
							break;
						case CGroupTree.NODE_TYPE.COMPANY:
						case CGroupTree.NODE_TYPE.NOTLOGIN:
						case CGroupTree.NODE_TYPE.DEPARTMENT:
							// Children inherit the node's effective policy set, so it is worked out
							// first (from the company down) and handed to each query.
							tiSelf = GetSelfInfo(node, null);
							// GetPolicySetBaseName passes the name without the inherit flag, so a
							// grandchild shows one flag, not two. For example, a parent showing
							// the flag plus "Std" hands "Std" down, and the child shows the flag
							// plus "Std" again.
							AddAllItems(GetDepartmentInfo(false, strPath, nd.strUID, null, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							AddAllItems(GetClassInfo(false, strPath, nd.strUID, null, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							AddAllItems(GetUserInfo(false, strPath, nd.strUID, null, null, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							AddAllItems(GetComputerInfo(strPath, nd.strUID, null, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							break;
						case CGroupTree.NODE_TYPE.CLASS:
							// A class has no sub-groups, so only its users and computers are
							// listed. The department UID (strPUID) and the class UID together
							// select them.
							tiSelf = GetSelfInfo(node, null);
							AddAllItems(GetUserInfo(false, strPath, nd.strPUID, nd.strUID, null, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							AddAllItems(GetComputerInfo(strPath, nd.strPUID, nd.strUID, tiSelf.strPolicySetID,
								GetPolicySetBaseName(tiSelf), tiSelf.strPriorityID, tiSelf.strPriorityName));
							break;
						case CGroupTree.NODE_TYPE.RESULTSEARCH:
							// 前回の検索結果
							AddAllItems(arrComp);
							AddAllItems(arrUser);
							break;
					}
				}
			}
			catch(Exception ex)
			{
				CAccessDB.ShowErrMsg(this, ex.Message);
			}
			finally
			{
				lsvGroupInfo.EndUpdate();
			}
			SortListView();
			SetStatusBarContent(0);
		}

		/// <summary>
		/// リストビューに項目を追加する(検索スレッドからも呼ばれる)
		/// </summary>
		private void AddAllItems(TOTAL_INFO[] items)
		{
			// The getters return null when they find no rows, so null means there is nothing to
			// add.
			if(items == null)
				return;
			if(this.InvokeRequired)
			{
				// From the search thread the items go over in parts, so that 検索終了 is taken in between.
				for(int nStart = 0; nStart < items.Length; nStart += 100)
				{
					IsSearchStoped();
					// Example: 250 items go over as parts of 100, 100 and 50. Invoke waits for the
					// UI thread, which re-enters this method with InvokeRequired false and adds
					// the part.
					TOTAL_INFO[] part = new TOTAL_INFO[Math.Min(100, items.Length - nStart)];
					Array.Copy(items, nStart, part, 0, part.Length);
					// part is declared inside the loop, so each delegate gets its own array.
					this.Invoke(new MethodInvoker(delegate { AddAllItems(part); }));
				}
				return;
			}

			lsvGroupInfo.BeginUpdate();
			foreach(TOTAL_INFO ti in items)
			{
				// UpdateItem writes every column, so each item gets one sub-item per column first.
				string[] strCols = new string[lsvGroupInfo.Columns.Count];
				for(int i = 0; i < strCols.Length; i++)
					strCols[i] = "";
				ListViewItem item = new ListViewItem(strCols);
				// SmallImageList is built in type order (InitUISettings).
				item.ImageIndex = ti.nType;
				UpdateItem(item, ti);
				lsvGroupInfo.Items.Add(item);
			}
			lsvGroupInfo.EndUpdate();
			// Updating the status bar on every call keeps the count current while search parts
			// arrive.
			SetStatusBarContent(0);
		}

		/// <summary>
		/// オブジェクトのリストビュー項目を探す
		/// </summary>
		private ListViewItem FindListViewItem(TOTAL_INFO ti)
		{
			// Linear scan that first matches the type, then the UID that identifies that type.
			// That is the department UID for root, not-login, company and department rows, and the
			// class, user or computer UID otherwise. Every item's Tag must be a TOTAL_INFO. A
			// search result type never matches, and null is returned.
			foreach(ListViewItem item in lsvGroupInfo.Items)
			{
				TOTAL_INFO tiItem = (TOTAL_INFO)item.Tag;
				if(tiItem.nType != ti.nType)
					continue;
				switch(ti.nType)
				{
					case TYPE_ROOT:
					case TYPE_NOTLOGIN:
					case TYPE_COMPANY:
					case TYPE_DEPARTMENT:
						if(tiItem.strDepUID == ti.strDepUID)
							return item;
						break;
					case TYPE_CLASS:
						if(tiItem.strClassUID == ti.strClassUID)
							return item;
						break;
					case TYPE_USER:
						if(tiItem.strUserUID == ti.strUserUID)
							return item;
						break;
					case TYPE_COMPUTER:
						if(tiItem.strComputerUID == ti.strComputerUID)
							return item;
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// ポリシーセットと優先度を設定する。自分のポリシーセットがなければ親のものを継承する
		/// </summary>
		private void SetPolicySetInfo(ref TOTAL_INFO ti, DataRow row, string strPPolicySetID, string strPPolicySetName,
										string strPPriorityID, string strPPriorityName)
		{
			// DBNull's ToString is empty, so a NULL POLICYSET_ID counts as no own set. Example:
			// with no own set and a parent with ID "5" named "Std", the result is ID "5", the flag
			// plus "Std", the parent's priority, and bPolicySetInherit true.
			if(row["POLICYSET_ID"].ToString().Length > 0)
			{
				ti.strPolicySetID = row["POLICYSET_ID"].ToString();
				ti.strPolicySetName = row["POLICYSET_NAME"].ToString();
				ti.strPriorityID = row["PRIORITY_ID"].ToString();
				ti.strPriorityName = row["PRIORITY_NAME"].ToString();
				ti.bPolicySetInherit = false;
			}
			else if(strPPolicySetID != null && strPPolicySetID.Length > 0)
			{
				// 継承したポリシーセットは先頭に「*」を付けて表示する
				ti.strPolicySetID = strPPolicySetID;
				ti.strPolicySetName = UP_POLICYSET_FLAG + strPPolicySetName;
				ti.strPriorityID = strPPriorityID;
				ti.strPriorityName = strPPriorityName;
				ti.bPolicySetInherit = true;
			}
			else
			{
				// With neither an own nor a parent set, every field is empty rather than null, so
				// callers can test Length directly.
				ti.strPolicySetID = "";
				ti.strPolicySetName = "";
				ti.strPriorityID = "";
				ti.strPriorityName = "";
				ti.bPolicySetInherit = false;
			}
		}

		/// <summary>
		/// 継承の印を除いたポリシーセット名(子に渡す値)
		/// </summary>
		private string GetPolicySetBaseName(TOTAL_INFO ti)
		{
			// SetPolicySetInfo prepends UP_POLICYSET_FLAG whenever it sets bPolicySetInherit, so
			// the Substring removes exactly that prefix.
			if(ti.bPolicySetInherit)
				return ti.strPolicySetName.Substring(UP_POLICYSET_FLAG.Length);
			return ti.GetPolicySetName();
		}

		/// <summary>
		/// ツリーノード自身の情報(有効なポリシーセット)を取得する
		/// </summary>
		/// <param name="node"></param>
		/// <param name="htCache">ノード毎の結果を覚えておく表(null=覚えない)</param>
		private TOTAL_INFO GetSelfInfo(TreeNode node, Hashtable htCache)
		{
			// The defaults are empty strings, so a null node, the root, or any node type not in
			// the switch reports no policy set.
			TOTAL_INFO tiRet = new TOTAL_INFO();
			tiRet.strPolicySetID = "";
			tiRet.strPolicySetName = "";
			tiRet.strPriorityID = "";
			tiRet.strPriorityName = "";
			if(node == null)
				return tiRet;
			// The cache is keyed by TreeNode. A search run passes one table, so each ancestor is
			// queried once across all of its rows.
			if(htCache != null && htCache.ContainsKey(node))
				return (TOTAL_INFO)htCache[node];

			CGroupTree.NODE_DATA nd = (CGroupTree.NODE_DATA)node.Tag;
			TOTAL_INFO[] ti = null;
			TOTAL_INFO tiParent;
			switch(nd.objType)
			{
				case CGroupTree.NODE_TYPE.COMPANY:
				case CGroupTree.NODE_TYPE.NOTLOGIN:
					// Top-level groups have no parent to inherit from.
					ti = GetCompanyInfo(true, nd.strUID);
					break;
				case CGroupTree.NODE_TYPE.DEPARTMENT:
					// Resolution recurses to the top: a class asks its department, the department
					// asks its parent, and so on up to a company or not-login node, whose set is
					// read directly. Example: for the second computer in the same class, the
					// cached class result returns at once.
					tiParent = GetSelfInfo(node.Parent, htCache);
					ti = GetDepartmentInfo(true, tvwGroup.GetPath(node.Parent), null, nd.strUID, tiParent.strPolicySetID,
						GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
					break;
				case CGroupTree.NODE_TYPE.CLASS:
					tiParent = GetSelfInfo(node.Parent, htCache);
					ti = GetClassInfo(true, tvwGroup.GetPath(node.Parent), nd.strPUID, nd.strUID, tiParent.strPolicySetID,
						GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
					break;
			}
			// Only the first element of the getter's result is used. A null result keeps the empty
			// defaults.
			if(ti != null)
				tiRet = ti[0];
			// Defaults are cached too, so a node that yielded nothing is not queried again.
			if(htCache != null)
				htCache[node] = tiRet;
			return tiRet;
		}

		/**********************************************************
		*	コンピュータ情報を取得
		*	@return					コンピュータのリスト
		*	@exception
		***********************************************************/
		private TOTAL_INFO[] GetComputerInfo(string strPath, string strDEP_UID, string strClassID, string strPPolicySetID,
											string strPPolicySetName, string strPPriorityID, string strPPriorityName)
		{
			// strWhere and alValue are built together and reused by SetProductInfo. The product
			// query therefore filters the same computers with the same parameters, in the same ?
			// order.
			string strWhere;
			ArrayList alValue = new ArrayList();
			// A class holds its own computers; a department lists only those in none of its classes
			// (the UI stores an empty CLASS_ID, the import NULL).
			if(strClassID != null && strClassID.Length > 0)
			{
				strWhere = " WHERE C.CLASS_ID = ?";
				alValue.Add(strClassID);
			}
			else
			{
				strWhere = " WHERE C.DEP_UID = ? AND (C.CLASS_ID IS NULL OR C.CLASS_ID = '')";
				alValue.Add(strDEP_UID);
			}
			DataSet ds = CAccessDB.Fill(SQL_COMPUTER + strWhere + " ORDER BY C.COMPUTER_ID", GetParameters(alValue));
			int nCount = ds.Tables[0].Rows.Count;
			if(nCount <= 0)
				return null;
			TOTAL_INFO[] ti = new TOTAL_INFO[nCount];
			for(int i = 0; i < nCount; i++)
			{
				DataRow row = ds.Tables[0].Rows[i];
				ti[i] = GetComputerRow(row, strPath);
				// The row's own set wins; otherwise the parent's values passed in by the caller
				// are inherited.
				SetPolicySetInfo(ref ti[i], row, strPPolicySetID, strPPolicySetName, strPPriorityID, strPPriorityName);
			}
			SetProductInfo(ti, strWhere, alValue);
			return ti;
		}

		/// <summary>
		/// SQL_COMPUTERの1行からコンピュータの情報を作る(ポリシーセット以外)
		/// </summary>
		private TOTAL_INFO GetComputerRow(DataRow row, string strPath)
		{
			// NULL columns come out as empty strings through ToString rather than as null.
			TOTAL_INFO ti = new TOTAL_INFO();
			ti.nType = (int)TYPE_INFO.TYPE_COMPUTER;
			ti.strComputerUID = row["COMPUTER_ID"].ToString();
			ti.strName = row["COMPUTER_NAME"].ToString();
			ti.strDepUID = row["DEP_UID"].ToString();
			ti.strClassUID = row["CLASS_ID"].ToString();
			// MoveObj and GetParentNode take the class as the parent when there is one.
			ti.strPUID = (ti.strClassUID.Length > 0) ? ti.strClassUID : ti.strDepUID;
			ti.strFullPath = strPath;
			ti.strLoginUser = row["LOGIN_USER"].ToString();
			ti.strLoginAccount = row["LOGIN_ACCOUNT"].ToString();
			ti.strIPAddr = row["IPADRESS"].ToString();
			ti.strMacAddr = row["MACADRESS"].ToString();
			ti.strOS = row["OS"].ToString();
			// A DateTime is formatted as yyyy/MM/dd HH:mm:ss. Other values, such as text from the
			// driver or NULL (shown empty), appear as read.
			if(row["UPDATEDATE"] is DateTime)
				ti.strUpdate = ((DateTime)row["UPDATEDATE"]).ToString("yyyy/MM/dd HH:mm:ss");
			else
				ti.strUpdate = row["UPDATEDATE"].ToString();
			ti.strPower = GetPowerName(row["COMPUTER_STATUS_ID"].ToString());
			// A NULL CHANGE_FLAG leaves the default 0, which shows as not changed.
			if(row["CHANGE_FLAG"] != DBNull.Value)
				ti.nChangeFlag = Convert.ToInt32(row["CHANGE_FLAG"]);
			return ti;
		}

		/// <summary>
		/// 電源状態の表示名(BF_COMPUTER_M.COMPUTER_STATUS_ID 1:ON それ以外:OFF)
		/// </summary>
		private string GetPowerName(string strStatusID)
		{
			// Example: "1" gives ON, while "0", "2" and the empty string from a NULL status all
			// give OFF.
			return (strStatusID == "1") ? "ON" : "OFF";
		}

		/// <summary>
		/// コンピュータ毎に製品の状態(製品名、エンジン起動状態、起動ポリシー)を設定する
		/// </summary>
		/// <param name="strWhere">コンピュータを取得した条件(BF_COMPUTER_M C)</param>
		/// <param name="alValue">条件の値</param>
		private void SetProductInfo(TOTAL_INFO[] ti, string strWhere, ArrayList alValue)
		{
			// The engine reports each product's state per computer into BF_PRODUCT_STATUS.
			DataSet ds = CAccessDB.Fill("SELECT T.COMPUTER_ID, T.PRODUCT_ID, T.ENGINE_STATUS, T.POLICY_IN_USE FROM BF_PRODUCT_STATUS T " +
				"INNER JOIN BF_COMPUTER_M C ON T.COMPUTER_ID = C.COMPUTER_ID" + strWhere, GetParameters(alValue));
			Hashtable htStatus = new Hashtable();
			foreach(DataRow row in ds.Tables[0].Rows)
				htStatus[row["COMPUTER_ID"].ToString() + "," + row["PRODUCT_ID"].ToString()] = row;

			ArrayList alProducts = CProfile.theProfile.GetAllProducts();
			for(int i = 0; i < ti.Length; i++)
			{
				// Every computer gets one entry per configured product, in GetAllProducts order,
				// so the product columns line up. A product without a status row shows empty
				// engine and policy text.
				ti[i].productInfo = new PRODUCT_INFO[alProducts.Count];
				for(int j = 0; j < alProducts.Count; j++)
				{
					CProfile.PRODUCT_INFO pi = (CProfile.PRODUCT_INFO)alProducts[j];
					DataRow row = (DataRow)htStatus[ti[i].strComputerUID + "," + pi.nProductID.ToString()];
					ti[i].productInfo[j].strProductName = pi.strProductName;
					ti[i].productInfo[j].strEngineStatus = (row == null) ? "" : row["ENGINE_STATUS"].ToString();
					ti[i].productInfo[j].strPolicyInUse = (row == null) ? "" : row["POLICY_IN_USE"].ToString();
				}
			}
		}

		/// <summary>
		/// 値の並びを ? に渡すパラメータにする
		/// </summary>
		private static OdbcParameter[] GetParameters(ArrayList alValue)
		{
			// The ODBC provider binds by the position of each ?, not by name. The @P0, @P1 names
			// only label the values, so alValue's order must follow the SQL.
			OdbcParameter[] param = new OdbcParameter[alValue.Count];
			for(int i = 0; i < alValue.Count; i++)
				param[i] = new OdbcParameter("@P" + i.ToString(), alValue[i]);
			return param;
		}

		/// <summary>
		/// ユーザ/コンピュータが属するグループのノード
		/// </summary>
		private TreeNode GetGroupNode(string strDepUID, string strClassUID)
		{
			// The lookup falls back from the class to the department UID, tried as a department,
			// then a company, then the not-login node. The result is null when none of these is in
			// the tree. An empty class UID skips the class lookup.
			TreeNode node = null;
			if(strClassUID != null && strClassUID.Length > 0)
				node = tvwGroup.FindNode(strClassUID, CGroupTree.NODE_TYPE.CLASS, null);
			if(node == null)
				node = tvwGroup.FindNode(strDepUID, CGroupTree.NODE_TYPE.DEPARTMENT, null);
			if(node == null)
				node = tvwGroup.FindNode(strDepUID, CGroupTree.NODE_TYPE.COMPANY, null);
			if(node == null)
				node = tvwGroup.FindNode(strDepUID, CGroupTree.NODE_TYPE.NOTLOGIN, null);
			return node;
		}

		#endregion

		#region 選択中のコンピュータ

		/// <summary>
		/// 選択されているオブジェクトに含まれるコンピュータのIDを取得する
		/// </summary>
		/// <returns>コンピュータがなければnull</returns>
		private string[] GetSelMachineID()
		{
			// Builds the union of computer IDs covered by every selected item, in first-seen order
			// with duplicates dropped. A search-result row runs no query and adds nothing.
			ArrayList items = SelectedItems;
			if(items == null || items.Count == 0)
				return null;

			ArrayList alIDs = new ArrayList();
			foreach(TOTAL_INFO ti in items)
			{
				DataSet ds = null;
				switch(ti.nType)
				{
					case TYPE_ROOT:
						ds = CAccessDB.Fill("SELECT COMPUTER_ID FROM BF_COMPUTER_M ORDER BY COMPUTER_ID");
						break;
					case TYPE_NOTLOGIN:
					case TYPE_COMPANY:
					case TYPE_DEPARTMENT:
						// 配下の部署も含む
						ds = CAccessDB.Fill("SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE DEP_UID = ? OR DEP_UID IN " +
							"(SELECT DEP_UID FROM US_DEP_PARENT_SEARCH WHERE L_DEP_UID = ?) ORDER BY COMPUTER_ID",
							new OdbcParameter("@DEP_UID", ti.strDepUID), new OdbcParameter("@L_DEP_UID", ti.strDepUID));
						break;
					case TYPE_CLASS:
						ds = CAccessDB.Fill("SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE CLASS_ID = ? ORDER BY COMPUTER_ID",
							new OdbcParameter("@CLASS_ID", ti.strClassUID));
						break;
					case TYPE_USER:
						// ユーザがログインしているコンピュータ
						ds = CAccessDB.Fill("SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE LOGIN_ACCOUNT IN " +
							"(SELECT LOGIN_ACCOUNT FROM BF_USER_M WHERE MBR_UID = ?) ORDER BY COMPUTER_ID",
							new OdbcParameter("@MBR_UID", ti.strUserUID));
						break;
					case TYPE_COMPUTER:
						if(!alIDs.Contains(ti.strComputerUID))
							alIDs.Add(ti.strComputerUID);
						break;
				}
				if(ds == null)
					continue;
				foreach(DataRow row in ds.Tables[0].Rows)
				{
					string strID = row["COMPUTER_ID"].ToString();
					if(!alIDs.Contains(strID))
						alIDs.Add(strID);
				}
			}
			// When no computer is found, the result is null rather than an empty array.
			if(alIDs.Count == 0)
				return null;
			return (string[])alIDs.ToArray(typeof(string));
		}

		#endregion

		#region メニューの状態

		/// <summary>
		/// 選択状態に合わせてメニューとツールバーの有効/無効を設定する
		/// </summary>
		private void SetMenuStatus()
		{
			// 検索スレッドの終了時にも呼ばれる
			if(this.InvokeRequired)
			{
				// Invoke waits for the UI thread to run this method again, and then the worker
				// returns.
				this.Invoke(new MethodInvoker(SetMenuStatus));
				return;
			}
			// While a search runs, the menus btnSearch_Click disabled stay disabled; start() calls
			// this again once btnSearchStop is disabled.
			if(this.btnSearchStop.Enabled)
				return;

			bool bConnected = CAccessDB.Connected;
			// UNKNOWN when nothing is selected in the tree, which leaves every create item
			// disabled.
			CGroupTree.NODE_TYPE nodeType = CGroupTree.NODE_TYPE.UNKNOWN;
			if(tvwGroup.SelectedNode != null)
				nodeType = ((CGroupTree.NODE_DATA)tvwGroup.SelectedNode.Tag).objType;
			ArrayList items = SelectedItems;
			int nCount = (items == null) ? 0 : items.Count;

			//新規作成(選択されているノードの下に作る)
			bool bGroup = (nodeType == CGroupTree.NODE_TYPE.COMPANY || nodeType == CGroupTree.NODE_TYPE.DEPARTMENT);
			// Users and computers can be created under a company, department, class or the
			// not-login node. Classes and departments can be created only under a company or
			// department, and companies only under the root.
			bool bCreateUser = bConnected && (bGroup || nodeType == CGroupTree.NODE_TYPE.CLASS || nodeType == CGroupTree.NODE_TYPE.NOTLOGIN);
			bool bCreateClassItem = bConnected && bCreateClass && bGroup;
			bool bCreateDepartment = bConnected && bGroup;
			bool bCreateCompany = bConnected && nodeType == CGroupTree.NODE_TYPE.ROOT;
			mnuCreateUser.Enabled = mnuPOPCreateUser.Enabled = mnuTLBCreateUser.Enabled = bCreateUser;
			mnuCreateComputer.Enabled = mnuPOPCreateComputer.Enabled = mnuTLBCreateComputer.Enabled = bCreateUser;
			mnuCreateClass.Enabled = mnuPOPCreateClass.Enabled = mnuTLBCreateClass.Enabled = bCreateClassItem;
			mnuCreateDepartment.Enabled = mnuPOPCreateDepartment.Enabled = mnuTLBCreateDepartment.Enabled = bCreateDepartment;
			mnuCreateCompany.Enabled = mnuPOPCreateCompany.Enabled = mnuTLBCreateCompany.Enabled = bCreateCompany;
			mnuCreate.Enabled = mnuPopCreate.Enabled = bCreateUser || bCreateClassItem || bCreateDepartment || bCreateCompany;

			//削除(ルート、未登録、検索結果は削除できない)、プロパティ、配信
			bool bDelete = bConnected && nCount > 0;
			bool bSend = bConnected && nCount > 0;
			if(items != null)
			{
				// Delete needs every selected item to be company through computer (2 to 6). Send
				// allows root through computer (0 to 6), so only a search-result row blocks it.
				// Example: a computer plus the not-login row allows send but not delete.
				foreach(TOTAL_INFO ti in items)
				{
					if(ti.nType < TYPE_COMPANY || ti.nType > TYPE_COMPUTER)
						bDelete = false;
					if(ti.nType < TYPE_ROOT || ti.nType > TYPE_COMPUTER)
						bSend = false;
				}
			}
			// items[0] is read only when nCount is 1, after && has ruled out an empty selection.
			// The root and search results have no properties.
			bool bProperty = bConnected && nCount == 1 && ((TOTAL_INFO)items[0]).nType >= TYPE_NOTLOGIN && ((TOTAL_INFO)items[0]).nType <= TYPE_COMPUTER;
			mnuDelete.Enabled = mnuPOPDelete.Enabled = bDelete;
			mnuSetProperty.Enabled = mnuPopProperty.Enabled = bProperty;

			//ポリシー継承要素を開く(ポリシーセットを継承している時のみ)
			bool bPolSetDep = false;
			if(bProperty)
			{
				// From the tree, the state is read from the database for the selected node, and
				// any error leaves the item disabled. From the list, the inherit flag at the start
				// of the shown name decides.
				if(this.ActiveControl == this.tvwGroup)
				{
					try
					{
						bPolSetDep = GetSelfInfo(tvwGroup.SelectedNode, null).bPolicySetInherit;
					}
					catch{}
				}
				else
					bPolSetDep = ((TOTAL_INFO)items[0]).GetPolicySetName().StartsWith(UP_POLICYSET_FLAG);
			}
			mnuPolSetDep.Enabled = bPolSetDep;

			mnuSend.Enabled = bConnected;
			mnuSendPolicyAll.Enabled = tbbSendPolicyAll.Enabled = bConnected;
			mnuSendFile.Enabled = tbbSendFile.Enabled = bSend;
			mnuSendPolicyOnce.Enabled = tbbSendPolicyOnce.Enabled = bSend;
			mnuSendPolicyTimeLimit.Enabled = tbbSendPolicyTimeLimit.Enabled = bSend;
			mnuShowSendResult.Enabled = bConnected;

			mnuView.Enabled = mnuUpdate.Enabled = tbbUpdate.Enabled = bConnected;
			mnuPolicy.Enabled = mnuEditPolicySet.Enabled = mnuEditPolicy.Enabled = bConnected;
			mnuLogSearch.Enabled = mnuSetLogDelCondition.Enabled = bConnected;
			mnuSetSubManager.Enabled = mnuSubStateLog.Enabled = bConnected;

			//検索開始で無効にしたもの
			mnuFile.Enabled = mnuTool.Enabled = mnuGroup.Enabled = mnuAddin.Enabled = mnuHelp.Enabled = true;
			tbbSearch.Enabled = true;

			//組織パス
			if(this.ActiveControl == this.lsvGroupInfo && nCount == 1)
				txtFullPath.Text = ((TOTAL_INFO)items[0]).strFullPath;
			else
				txtFullPath.Text = tvwGroup.GetPath(tvwGroup.SelectedNode);
		}

		#endregion

		#region 削除

		/// <summary>
		/// オブジェクトとその配下をDBから削除する。失敗した時は例外を投げる(呼び出し側は表示を残す)
		/// </summary>
		private void DeleteObjInDB(TOTAL_INFO ti)
		{
			// All statements for one object run in one transaction. On any failure the transaction
			// is rolled back and the exception passed on. Types outside the switch (root,
			// not-login) commit an empty transaction.
			try
			{
				CAccessDB.BeginTransaction();
				switch(ti.nType)
				{
					case TYPE_COMPANY:
					case TYPE_DEPARTMENT:
						DeleteDepartment(ti.strDepUID);
						break;
					case TYPE_CLASS:
						DeleteClass(ti.strClassUID);
						break;
					case TYPE_USER:
						DeleteUser(ti.strUserUID, ti.strDepUID, ti.strClassUID);
						break;
					case TYPE_COMPUTER:
						// Status rows keyed by the computer go before the computer row, the same
						// order DeleteDepartment and DeleteClass use.
						CAccessDB.NonQuery("DELETE FROM BF_PRODUCT_STATUS WHERE COMPUTER_ID = ?", new OdbcParameter("@COMPUTER_ID", ti.strComputerUID));
						CAccessDB.NonQuery("DELETE FROM BF_COMPUTER_M WHERE COMPUTER_ID = ?", new OdbcParameter("@COMPUTER_ID", ti.strComputerUID));
						break;
				}
				CAccessDB.Commit();
			}
			catch(Exception ex)
			{
				CAccessDB.Rollback();
				throw ex;
			}
		}

		/// <summary>
		/// 部署(会社)を配下の部署、クラス、ユーザ、コンピュータと共に削除する
		/// </summary>
		private void DeleteDepartment(string strDepUID)
		{
			// Depth-first: child departments (P_DEP_UID equal to this one) are removed first, then
			// this department's classes and attached users, then its own rows. Example: for
			// company A with department B holding class C, C's members and rows are deleted first,
			// then B's, then A's.
			DataSet ds = CAccessDB.Fill("SELECT DEP_UID FROM US_DEPARTMENT_M WHERE P_DEP_UID = ?", new OdbcParameter("@P_DEP_UID", strDepUID));
			foreach(DataRow row in ds.Tables[0].Rows)
				DeleteDepartment(row["DEP_UID"].ToString());

			ds = CAccessDB.Fill("SELECT CLASS_ID FROM BF_CLASS_M WHERE DEP_UID = ?", new OdbcParameter("@DEP_UID", strDepUID));
			foreach(DataRow row in ds.Tables[0].Rows)
				DeleteClass(row["CLASS_ID"].ToString());

			ds = CAccessDB.Fill("SELECT MBR_UID FROM US_ATTACHED_M WHERE DEP_UID = ?", new OdbcParameter("@DEP_UID", strDepUID));
			foreach(DataRow row in ds.Tables[0].Rows)
				DeleteUser(row["MBR_UID"].ToString(), strDepUID, null);

			string[] strSQLs = {
				"DELETE FROM BF_PRODUCT_STATUS WHERE COMPUTER_ID IN (SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE DEP_UID = ?)",
				"DELETE FROM BF_COMPUTER_M WHERE DEP_UID = ?",
				"DELETE FROM BF_USER_M WHERE DEP_UID = ?",
				"DELETE FROM BF_DEPARTMENT_M WHERE DEP_UID = ?",
				"DELETE FROM US_DEP_PARENT_SEARCH WHERE DEP_UID = ?",
				"DELETE FROM US_COMPANY_M WHERE DEP_UID = ?",
				"DELETE FROM US_UID_M WHERE UNIQUE_IDENTITY = ?",
				"DELETE FROM US_DEPARTMENT_M WHERE DEP_UID = ?"
			};
			// Each statement has one ?, bound to the department UID. US_UID_M is matched on the
			// same UID through UNIQUE_IDENTITY.
			foreach(string strSQL in strSQLs)
				CAccessDB.NonQuery(strSQL, new OdbcParameter("@DEP_UID", strDepUID));
		}

		/// <summary>
		/// クラスを所属するユーザ、コンピュータと共に削除する
		/// </summary>
		private void DeleteClass(string strClassUID)
		{
			// The join supplies the class's department, which DeleteUser needs to decide whether
			// the member stays attached there.
			DataSet ds = CAccessDB.Fill("SELECT cu.MBR_UID, c.DEP_UID FROM BF_CLASS_USER_M cu INNER JOIN BF_CLASS_M c ON cu.CLASS_ID = c.CLASS_ID " +
				"WHERE cu.CLASS_ID = ?", new OdbcParameter("@CLASS_ID", strClassUID));
			foreach(DataRow row in ds.Tables[0].Rows)
				DeleteUser(row["MBR_UID"].ToString(), row["DEP_UID"].ToString(), strClassUID);

			CAccessDB.NonQuery("DELETE FROM BF_PRODUCT_STATUS WHERE COMPUTER_ID IN (SELECT COMPUTER_ID FROM BF_COMPUTER_M WHERE CLASS_ID = ?)",
				new OdbcParameter("@CLASS_ID", strClassUID));
			CAccessDB.NonQuery("DELETE FROM BF_COMPUTER_M WHERE CLASS_ID = ?", new OdbcParameter("@CLASS_ID", strClassUID));
			CAccessDB.NonQuery("DELETE FROM BF_CLASS_M WHERE CLASS_ID = ?", new OdbcParameter("@CLASS_ID", strClassUID));
		}

		/// <summary>
		/// ユーザを部署(クラス)から削除する。どこにも所属しなくなった社員は社員マスタからも削除する
		/// </summary>
		private void DeleteUser(string strMbrUID, string strDepUID, string strClassUID)
		{
			// Example: a member is in classes C1 and C2 of department D. Deleting C1 removes that
			// membership, the count for D is 1, and the member stays attached to D.
			if(strClassUID != null && strClassUID.Length > 0)
			{
				CAccessDB.NonQuery("DELETE FROM BF_CLASS_USER_M WHERE CLASS_ID = ? AND MBR_UID = ?",
					new OdbcParameter("@CLASS_ID", strClassUID), new OdbcParameter("@MBR_UID", strMbrUID));
				// A member of a class is attached to the class's department; that stays while another
				// class of the same department still holds the member.
				string strCount = CAccessDB.GetADataString("SELECT COUNT(*) FROM BF_CLASS_USER_M cu INNER JOIN BF_CLASS_M c ON cu.CLASS_ID = c.CLASS_ID " +
					"WHERE cu.MBR_UID = ? AND c.DEP_UID = ?", new OdbcParameter("@MBR_UID", strMbrUID), new OdbcParameter("@DEP_UID", strDepUID));
				// COUNT(*) comes back as text and is parsed. Zero means no class of this
				// department holds the member any more.
				if(int.Parse(strCount) > 0)
					return;
			}
			CAccessDB.NonQuery("DELETE FROM BF_USER_M WHERE MBR_UID = ? AND DEP_UID = ?",
				new OdbcParameter("@MBR_UID", strMbrUID), new OdbcParameter("@DEP_UID", strDepUID));
			CAccessDB.NonQuery("DELETE FROM US_ATTACHED_M WHERE MBR_UID = ? AND DEP_UID = ?",
				new OdbcParameter("@MBR_UID", strMbrUID), new OdbcParameter("@DEP_UID", strDepUID));

			// A member still attached to another department keeps the member rows. Only a member
			// with no attachment left is removed from every table below.
			if(int.Parse(CAccessDB.GetADataString("SELECT COUNT(*) FROM US_ATTACHED_M WHERE MBR_UID = ?", new OdbcParameter("@MBR_UID", strMbrUID))) > 0)
				return;
			string[] strSQLs = {
				"DELETE FROM BF_CLASS_USER_M WHERE MBR_UID = ?",
				"DELETE FROM BF_USER_M WHERE MBR_UID = ?",
				"DELETE FROM US_CO_ATTACHED_M WHERE MBR_UID = ?",
				"DELETE FROM US_UID_M WHERE UNIQUE_IDENTITY = ?",
				"DELETE FROM US_MEMBER_M WHERE MBR_UID = ?"
			};
			foreach(string strSQL in strSQLs)
				CAccessDB.NonQuery(strSQL, new OdbcParameter("@MBR_UID", strMbrUID));
		}

		#endregion

		#region 検索

		/// <summary>
		/// 検索するグループの一覧(先頭は「指定なし」)
		/// </summary>
		private void SearchGroupList_load()
		{
			// The selected department UID is remembered before the list is rebuilt. Index 0 is the
			// blank "no condition" entry, mirrored by "" in dep_id_list.
			string strSelID = (SearchGroupList.SelectedIndex > 0) ? (string)dep_id_list[SearchGroupList.SelectedIndex] : "";
			SearchGroupList.Items.Clear();
			dep_id_list.Clear();
			SearchGroupList.Items.Add("");
			dep_id_list.Add("");
			if(tvwGroup.nodeRoot != null)
				AddSearchGroup(tvwGroup.nodeRoot);
			// IndexOf gives -1 when the remembered group is gone, and Math.Max turns that into the
			// blank entry.
			SearchGroupList.SelectedIndex = Math.Max(0, dep_id_list.IndexOf(strSelID));
		}

		/// <summary>
		/// 会社、未登録、部署を組織パスで追加する
		/// </summary>
		private void AddSearchGroup(TreeNode nodeParent)
		{
			// Pre-order walk: each group is listed with its full path before its children. Classes
			// are skipped together with anything below them, since continue comes before the
			// recursive call.
			foreach(TreeNode node in nodeParent.Nodes)
			{
				CGroupTree.NODE_DATA nd = (CGroupTree.NODE_DATA)node.Tag;
				if(nd.objType == CGroupTree.NODE_TYPE.CLASS)
					continue;
				SearchGroupList.Items.Add(tvwGroup.GetPath(node));
				dep_id_list.Add(nd.strUID);
				AddSearchGroup(node);
			}
		}

		/// <summary>
		/// ポリシーセットの一覧(先頭は「指定なし」)
		/// </summary>
		private void PolSet_load()
		{
			// Uses the same remember-and-restore as SearchGroupList_load, with the ID list kept
			// parallel to the combo items.
			string strSelID = (PolSet.SelectedIndex > 0) ? (string)policyset_id_list[PolSet.SelectedIndex] : "";
			PolSet.Items.Clear();
			policyset_id_list.Clear();
			PolSet.Items.Add("");
			policyset_id_list.Add("");
			DataSet ds = CAccessDB.Fill("SELECT POLICYSET_ID, POLICYSET_NAME FROM BF_PLICYSET_M ORDER BY POLICYSET_ID");
			foreach(DataRow row in ds.Tables[0].Rows)
			{
				PolSet.Items.Add(row["POLICYSET_NAME"].ToString());
				policyset_id_list.Add(row["POLICYSET_ID"].ToString());
			}
			PolSet.SelectedIndex = Math.Max(0, policyset_id_list.IndexOf(strSelID));
		}

		/// <summary>
		/// コンピュータを検索する(検索スレッド)
		/// </summary>
		/// <param name="strDateTo">更新日時(まで) yyyy/MM/dd HH:mm</param>
		/// <param name="strDateFrom">更新日時(から) yyyy/MM/dd HH:mm</param>
		/// <returns>見つからなければnull</returns>
		private TOTAL_INFO[] FillListSearchComputer(string strComputerName, string strUserName, string strGroupID, string strPolicySetID,
													string strDateTo, string strDateFrom, bool bNoPolicy, bool bUpdateTime)
		{
			ArrayList alValue = new ArrayList();
			// The computer name is always a condition. An empty name gives "%%", which matches any
			// non-null name. Example: "PC" becomes "%PC%".
			string strWhere = " WHERE C.COMPUTER_NAME LIKE ?";
			alValue.Add("%" + strComputerName + "%");
			if(strUserName.Length > 0)
			{
				strWhere += " AND C.LOGIN_ACCOUNT LIKE ?";
				alValue.Add("%" + strUserName + "%");
			}
			if(strGroupID.Length > 0)
			{
				// Matches the group itself or any department listed under it in
				// US_DEP_PARENT_SEARCH. The same UID fills both ?.
				strWhere += " AND (C.DEP_UID = ? OR C.DEP_UID IN (SELECT DEP_UID FROM US_DEP_PARENT_SEARCH WHERE L_DEP_UID = ?))";
				alValue.Add(strGroupID);
				alValue.Add(strGroupID);
			}
			// The policy value is appended after the group values, matching the position of its ?
			// in the text.
			strWhere += GetSearchPolicyCondition("C", strPolicySetID, bNoPolicy, alValue);
			if(bUpdateTime)
			{
				strWhere += " AND C.UPDATEDATE BETWEEN ? AND ?";
				// Both dates must be exactly yyyy/MM/dd HH:mm, or ParseExact throws. BETWEEN takes
				// From first, while the parameter list takes To first.
				alValue.Add(DateTime.ParseExact(strDateFrom, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture));
				alValue.Add(DateTime.ParseExact(strDateTo, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture));
			}

			// The stop request is checked before the query and again for each row.
			IsSearchStoped();
			DataSet ds = CAccessDB.Fill(SQL_COMPUTER + strWhere + " ORDER BY C.COMPUTER_NAME", GetParameters(alValue));
			int nCount = ds.Tables[0].Rows.Count;
			if(nCount <= 0)
				return null;
			// One cache serves the whole search, so computers in the same group share one walk up
			// the tree.
			Hashtable htSelf = new Hashtable();
			TOTAL_INFO[] ti = new TOTAL_INFO[nCount];
			for(int i = 0; i < nCount; i++)
			{
				IsSearchStoped();
				DataRow row = ds.Tables[0].Rows[i];
				TreeNode node = GetGroupNode(row["DEP_UID"].ToString(), row["CLASS_ID"].ToString());
				TOTAL_INFO tiParent = GetSelfInfo(node, htSelf);
				ti[i] = GetComputerRow(row, tvwGroup.GetPath(node));
				SetPolicySetInfo(ref ti[i], row, tiParent.strPolicySetID, GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
			}
			// The product query reuses the search condition, written against alias C, and its
			// parameter values.
			SetProductInfo(ti, strWhere, alValue);
			return ti;
		}

		/// <summary>
		/// ユーザを検索する(検索スレッド)
		/// </summary>
		/// <returns>見つからなければnull</returns>
		private TOTAL_INFO[] FillListSearchUser(string strComputerName, string strUserName, string strGroupID, string strPolicySetID,
												string strDateFrom, string strDateTo, bool bNoPolicy)
		{
			// Users have no update time; the caller skips this search when the time is a condition.
			ArrayList alValue = new ArrayList();
			// Returns one row per department attachment of a member. The class comes from a class
			// in that same department, and the policy set from the BF_USER_M row for that member
			// and department. WHERE 1 = 1 lets every optional condition start with AND.
			string strSQL = "SELECT m.MBR_UID, m.MBR_NAME, a.DEP_UID, cu.CLASS_ID, S.POLICYSET_ID, S.POLICYSET_NAME, P.PRIORITY_ID, P.PRIORITY_NAME " +
				"FROM US_ATTACHED_M a INNER JOIN US_MEMBER_M m ON a.MBR_UID = m.MBR_UID " +
				"LEFT OUTER JOIN (BF_CLASS_USER_M cu INNER JOIN BF_CLASS_M c ON cu.CLASS_ID = c.CLASS_ID) ON cu.MBR_UID = a.MBR_UID AND c.DEP_UID = a.DEP_UID " +
				"LEFT OUTER JOIN BF_USER_M u ON u.MBR_UID = a.MBR_UID AND u.DEP_UID = a.DEP_UID " +
				"LEFT OUTER JOIN BF_PLICYSET_M S ON u.POLICYSET_ID = S.POLICYSET_ID " +
				"LEFT OUTER JOIN BF_PRIORITY_M P ON u.PRIORITY_ID = P.PRIORITY_ID WHERE 1 = 1";
			if(strUserName.Length > 0)
			{
				// The name and the login account are both matched against the same pattern, so the
				// pattern is added twice.
				strSQL += " AND (m.MBR_NAME LIKE ? OR u.LOGIN_ACCOUNT LIKE ?)";
				alValue.Add("%" + strUserName + "%");
				alValue.Add("%" + strUserName + "%");
			}
			if(strComputerName.Length > 0)
			{
				// When no BF_USER_M row joins, u.COMPUTER_NAME is NULL and the LIKE is not true,
				// so such members drop out once a computer name is given.
				strSQL += " AND u.COMPUTER_NAME LIKE ?";
				alValue.Add("%" + strComputerName + "%");
			}
			if(strGroupID.Length > 0)
			{
				strSQL += " AND (a.DEP_UID = ? OR a.DEP_UID IN (SELECT DEP_UID FROM US_DEP_PARENT_SEARCH WHERE L_DEP_UID = ?))";
				alValue.Add(strGroupID);
				alValue.Add(strGroupID);
			}
			strSQL += GetSearchPolicyCondition("u", strPolicySetID, bNoPolicy, alValue);
			// Ordering by member and department keeps all rows of one member in one department
			// adjacent, which the grouping loop below relies on.
			strSQL += " ORDER BY m.MBR_NAME, m.MBR_UID, a.DEP_UID";

			IsSearchStoped();
			DataSet ds = CAccessDB.Fill(strSQL, GetParameters(alValue));
			if(ds.Tables[0].Rows.Count <= 0)
				return null;
			Hashtable htSelf = new Hashtable();
			ArrayList ar = new ArrayList();
			DataRowCollection rows = ds.Tables[0].Rows;
			// The loop advances by whole groups (i = j at the end), not by one row.
			for(int i = 0; i < rows.Count; )
			{
				IsSearchStoped();
				DataRow row = rows[i];
				TOTAL_INFO ti = new TOTAL_INFO();
				ti.nType = (int)TYPE_INFO.TYPE_USER;
				ti.strUserUID = row["MBR_UID"].ToString();
				ti.strName = row["MBR_NAME"].ToString();
				ti.strDepUID = row["DEP_UID"].ToString();
				ti.strClassUID = row["CLASS_ID"].ToString();
				ti.strPUID = (ti.strClassUID.Length > 0) ? ti.strClassUID : ti.strDepUID;
				TreeNode node = GetGroupNode(ti.strDepUID, ti.strClassUID);
				ti.strFullPath = tvwGroup.GetPath(node);

				// A member with several login registrations in the department comes in several
				// adjacent rows; their own policy sets are joined with commas, as GetUserInfo does,
				// and the parent's is inherited only when none of the rows has one.
				int j = i + 1;
				while(j < rows.Count && rows[j]["MBR_UID"].ToString() == ti.strUserUID && rows[j]["DEP_UID"].ToString() == ti.strDepUID)
					j++;
				// Example: three rows for one member in a department have sets none, A and B.
				// rowOwn is the second row, SetPolicySetInfo takes A, and the loop below appends B
				// to give "A,B", with the priorities joined the same way. When no row has a set,
				// the parent's set is inherited and nothing is appended.
				DataRow rowOwn = row;
				for(int k = i; k < j; k++)
				{
					if(rows[k]["POLICYSET_ID"].ToString().Length > 0)
					{
						rowOwn = rows[k];
						break;
					}
				}
				TOTAL_INFO tiParent = GetSelfInfo(node, htSelf);
				SetPolicySetInfo(ref ti, rowOwn, tiParent.strPolicySetID, GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
				// bPolicySetInherit is true only when no row had a set, so inherited names are
				// never joined.
				for(int k = i; k < j && !ti.bPolicySetInherit; k++)
				{
					if(rows[k] != rowOwn && rows[k]["POLICYSET_ID"].ToString().Length > 0)
					{
						ti.strPolicySetName += ("," + rows[k]["POLICYSET_NAME"].ToString());
						ti.strPriorityID += ("," + rows[k]["PRIORITY_ID"].ToString());
						ti.strPriorityName += ("," + rows[k]["PRIORITY_NAME"].ToString());
					}
				}
				ar.Add(ti);
				i = j;
			}
			return (TOTAL_INFO[])ar.ToArray(typeof(TOTAL_INFO));
		}

		/// <summary>
		/// 検索条件のポリシーセット(「未構成を含む」の時は未構成のものも対象にする)
		/// </summary>
		private string GetSearchPolicyCondition(string strAlias, string strPolicySetID, bool bNoPolicy, ArrayList alValue)
		{
			// An empty ID adds no condition and no value, and a non-numeric ID makes int.Parse
			// throw. Example: alias "C", ID "3" and bNoPolicy false give " AND C.POLICYSET_ID = ?"
			// with value 3. With bNoPolicy, the one value fills the only ?, and NULL or 0 also
			// match.
			if(strPolicySetID.Length <= 0)
				return "";
			alValue.Add(int.Parse(strPolicySetID));
			if(bNoPolicy)
				return String.Format(" AND ({0}.POLICYSET_ID = ? OR {0}.POLICYSET_ID IS NULL OR {0}.POLICYSET_ID = 0)", strAlias);
			return String.Format(" AND {0}.POLICYSET_ID = ?", strAlias);
		}

		private void PolSet_DropDown(object sender, EventArgs e)
		{
			try
			{
				// The list is read from the database each time it opens, and a failure is shown
				// instead of being thrown into the event.
				PolSet_load();
			}
			catch(Exception ex)
			{
				CAccessDB.ShowErrMsg(this, ex.Message);
			}
		}

		private void SearchGroupList_DropDown(object sender, EventArgs e)
		{
			// Built from the tree only, with no database access.
			SearchGroupList_load();
		}

		/// <summary>
		/// 検索パネルでEnterキーを押したら検索を開始する
		/// </summary>
		private void InputComputerName_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter starts a search only while the search button is enabled, so it follows the
			// same state as a click.
			if(e.KeyCode == Keys.Enter && this.btnSearch.Enabled)
				btnSearch_Click(sender, e);
		}

		#endregion

		#region プロパティ

		private void mnuSetProperty_Click(object sender, EventArgs e)
		{
			// Only the first selected item is used. The root and the search result (default case)
			// open no dialog.
			TOTAL_INFO[] tis = SelectedItem;
			if(tis == null)
				return;
			TOTAL_INFO ti = tis[0];
			Form frmProp = null;
			switch(ti.nType)
			{
				case TYPE_NOTLOGIN:
				case TYPE_COMPANY:
				case TYPE_DEPARTMENT:
					// Groups open FrmSetGroup with the parent UID and their own UID: the
					// department UID for not-login, company and department, and the class UID for
					// a class.
					frmProp = new FrmSetGroup(ti.strPUID, ti.strDepUID, false, ti.nType);
					break;
				case TYPE_CLASS:
					frmProp = new FrmSetGroup(ti.strPUID, ti.strClassUID, false, ti.nType);
					break;
				case TYPE_USER:
					frmProp = new FrmSetUser(ti.strDepUID, ti.strClassUID, ti.strUserUID, ti.nType, false);
					break;
				case TYPE_COMPUTER:
					frmProp = new FrmSetComputer(ti.strDepUID, ti.strClassUID, ti.strComputerUID, ti.nType, false);
					break;
				default:
					return;
			}
			// Cancelling the dialog leaves the tree and the list as they are.
			if(DialogResult.OK != frmProp.ShowDialog(this))
				return;

			try
			{
				// グループの名前はツリーにも反映する
				TreeNode node = FindNode(ti);
				if(node != null)
				{
					string strName;
					// A class's name is in BF_CLASS_M. Not-login, company and department names all
					// come from US_DEPARTMENT_M by DEP_UID.
					if(ti.nType == TYPE_CLASS)
						strName = CAccessDB.GetADataString("SELECT CLASS_NAME FROM BF_CLASS_M WHERE CLASS_ID = ?", new OdbcParameter("@CLASS_ID", ti.strClassUID));
					else
						strName = CAccessDB.GetADataString("SELECT DEP_NAME FROM US_DEPARTMENT_M WHERE DEP_UID = ?", new OdbcParameter("@DEP_UID", ti.strDepUID));
					tvwGroup.ReName(node, strName);
				}
				// 検索結果は検索した時の内容なので、変更したものを読み直す
				if(tvwGroup.SelectedNode == tvwGroup.nodeSearchResult)
					ReloadSearchResult(ti);
			}
			catch(Exception exc)
			{
				CAccessDB.ShowErrMsg(this, exc.Message);
			}
			// The list is refilled and the object reselected even when renaming or reloading
			// failed.
			FillListView();
			SelectObj(ti);
		}

		/// <summary>
		/// 検索結果のユーザまたはコンピュータをDBから読み直す
		/// </summary>
		private void ReloadSearchResult(TOTAL_INFO ti)
		{
			// The cached search array of the object's type is updated in place, so FillListView's
			// search-result case shows the new values.
			TOTAL_INFO[] tiResults = (ti.nType == (int)TYPE_INFO.TYPE_COMPUTER) ? arrComp : arrUser;
			if(tiResults == null)
				return;
			TreeNode node = GetGroupNode(ti.strDepUID, ti.strClassUID);
			// The parent group's effective set is passed down, so inheritance matches what the
			// search computed.
			TOTAL_INFO tiParent = GetSelfInfo(node, null);
			TOTAL_INFO[] tiNew;
			if(ti.nType == (int)TYPE_INFO.TYPE_COMPUTER)
				tiNew = GetComputerInfo(tvwGroup.GetPath(node), ti.strDepUID, ti.strClassUID, tiParent.strPolicySetID,
					GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
			else
				tiNew = GetUserInfo(true, tvwGroup.GetPath(node), ti.strDepUID, ti.strClassUID, ti.strUserUID, tiParent.strPolicySetID,
					GetPolicySetBaseName(tiParent), tiParent.strPriorityID, tiParent.strPriorityName);
			if(tiNew == null)
				return;
			foreach(TOTAL_INFO tiItem in tiNew)
			{
				// For computers, which GetComputerRow gives no user UID, only the computer UID
				// decides which records pass.
				if(tiItem.strComputerUID != ti.strComputerUID || tiItem.strUserUID != ti.strUserUID)
					continue;
				for(int i = 0; i < tiResults.Length; i++)
				{
					// The department is compared too, since search lists a member once per
					// department attachment.
					if(tiResults[i].nType == ti.nType && tiResults[i].strComputerUID == ti.strComputerUID
						&& tiResults[i].strUserUID == ti.strUserUID && tiResults[i].strDepUID == ti.strDepUID)
						tiResults[i] = tiItem;
				}
			}
		}

		private void mnuPopProperty_Click(object sender, EventArgs e)
		{
			mnuSetProperty_Click(sender, e);
		}

		/// <summary>
		/// ポリシーセットの継承元のグループを選択する
		/// </summary>
		private void mnuPolSetDep_Click(object sender, EventArgs e)
		{
			TOTAL_INFO[] tis = SelectedItem;
			if(tis == null)
				return;
			TOTAL_INFO ti = tis[0];
			TreeNode node;
			// The policy comes from the nearest group above the object that has its own set.
			if(ti.nType >= TYPE_NOTLOGIN && ti.nType <= TYPE_CLASS)
			{
				node = FindNode(ti);
				node = (node == null) ? null : node.Parent;
			}
			else
				node = GetParentNode(ti);
			try
			{
				// Walks up until a group has its own, not inherited, set. Reaching the root means
				// nothing is inherited, and nothing is selected. Example: a class inheriting
				// through its department from the company ends on the company node.
				while(node != null)
				{
					CGroupTree.NODE_TYPE nodeType = ((CGroupTree.NODE_DATA)node.Tag).objType;
					if(nodeType == CGroupTree.NODE_TYPE.ROOT)
						return;
					TOTAL_INFO tiNode = GetSelfInfo(node, null);
					if(tiNode.strPolicySetID.Length > 0 && !tiNode.bPolicySetInherit)
						break;
					node = node.Parent;
				}
			}
			catch(Exception exc)
			{
				CAccessDB.ShowErrMsg(this, exc.Message);
				return;
			}
			if(node == null)
				return;
			// 検索中はツリー表示に戻す
			if(this.tbbSearch.Pushed)
			{
				this.tbbSearch.Pushed = false;
				mnuSeach_Click(sender, e);
			}
			node.EnsureVisible();
			tvwGroup.SelectedNode = node;
			this.ActiveControl = tvwGroup;
		}

		#endregion

		#region データベースの設定、組織エクスポート

		/// <summary>
		/// データベースの設定ツールを実行し、終了後に接続し直す
		/// </summary>
		private void mnuSetDataBase_Click(object sender, EventArgs e)
		{
			try
			{
				// The program's own folder (where it finds its assemblies) comes from this path, so it is
				// joined with the system's separator.
				FrmWaitProc frmWaitProc = new FrmWaitProc(System.IO.Path.Combine(Application.StartupPath, DB_CONNECT));
				// The modal dialog holds this method until it closes.
				frmWaitProc.ShowDialog(this);
				// The old connection is closed so that Init connects again with the new settings.
				// On an error, Init is skipped and the list is left as it is.
				if(CAccessDB.connection != null)
					CAccessDB.Close();
			}
			catch(Exception exp)
			{
				ShowErrorMsg(exp.Message);
				return;
			}
			lsvGroupInfo.Items.Clear();
			Init();
		}

		/// <summary>
		/// 組織エクスポートを起動する(起動中ならその画面を前に出す)
		/// </summary>
		private void mnuOutputGroup_Click(object sender, EventArgs e)
		{
			try
			{
				// An export tool that is already running is brought to the front instead of
				// starting a second copy.
				Process[] procs = Process.GetProcessesByName(ORG_EXPORT_PROC);
				if(procs.Length > 0)
				{
					WinAPI.SwitchToThisWindow(procs[0].MainWindowHandle, true);
					return;
				}
				Process.Start(System.IO.Path.Combine(Application.StartupPath, ORG_EXPORT));
			}
			catch(Exception exp)
			{
				ShowErrorMsg(exp.Message);
			}
		}

		#endregion

		#region ツールバー、ポップアップメニュー

		private void tlbMain_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Mono's toolbar takes the focus when clicked (Windows' does not), and the commands act
			// on the selection of the tree or list that had it.
			if(this.ActiveControl == tlbMain && m_ctlLastActive != null)
				this.ActiveControl = m_ctlLastActive;
			// Buttons are told apart by reference, and a button not listed does nothing.
			if(e.Button == tbbUpdate)
				mnuUpdate_Click(sender, e);
			else if(e.Button == tbbSendPolicyAll)
				mnuSendPolicyAll_Click(sender, e);
			else if(e.Button == tbbSendFile)
				mnuSendFile_Click(sender, e);
			else if(e.Button == tbbSendPolicyOnce)
				mnuSendPolicyOnce_Click(sender, e);
			else if(e.Button == tbbSendPolicyTimeLimit)
				mnuSendPolicyTimeLimit_Click(sender, e);
			else if(e.Button == tbbSearch)
				mnuSeach_Click(sender, e);		// Pushed is already toggled
		}

		/// <summary>
		/// The pop-up items call the main menu handlers, so each command's logic sits in one place.
		/// </summary>
		private void mnuPOPCreateUser_Click(object sender, EventArgs e)
		{
			mnuCreateUser_Click(sender, e);
		}
		private void mnuPOPCreateComputer_Click(object sender, EventArgs e)
		{
			mnuCreateComputer_Click(sender, e);
		}
		private void mnuPOPCreateClass_Click(object sender, EventArgs e)
		{
			mnuCreateClass_Click(sender, e);
		}
		private void mnuPOPCreateDepartment_Click(object sender, EventArgs e)
		{
			mnuCreateDepartment_Click(sender, e);
		}
		private void mnuPOPCreateCompany_Click(object sender, EventArgs e)
		{
			mnuCreateCompany_Click(sender, e);
		}
		private void mnuPOPDelete_Click(object sender, EventArgs e)
		{
			mnuDelete_Click(sender, e);
		}

		#endregion

		#region ツリー、リストビューのイベント

		private void tvwGroup_Enter(object sender, EventArgs e)
		{
			// Remembered for the toolbar, and the menus are refreshed for the tree's selection.
			m_ctlLastActive = tvwGroup;
			SetMenuStatus();
		}

		private void tvwGroup_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete and F5 act like the menu items, on the tree's selection.
			if(e.KeyCode == Keys.Delete)
				mnuDelete_Click(sender, e);
			else if(e.KeyCode == Keys.F5)
				mnuUpdate_Click(sender, e);
		}

		private void lsvGroupInfo_Enter(object sender, EventArgs e)
		{
			m_ctlLastActive = lsvGroupInfo;
			SetMenuStatus();
		}

		private void lsvGroupInfo_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetMenuStatus();
		}

		private void lsvGroupInfo_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
				mnuDelete_Click(sender, e);
			else if(e.KeyCode == Keys.Enter)
				lsvGroupInfo_DoubleClick(sender, e);
			else if(e.KeyCode == Keys.F5)
				mnuUpdate_Click(sender, e);
		}

		/// <summary>
		/// グループは開き、ユーザとコンピュータはプロパティを表示する
		/// </summary>
		private void lsvGroupInfo_DoubleClick(object sender, EventArgs e)
		{
			TOTAL_INFO[] tis = SelectedItem;
			if(tis == null)
				return;
			// Groups (not-login through class) are selected in the tree. Users and computers open
			// properties only when the menu item is enabled, so the same checks apply as for the
			// menu.
			if(tis[0].nType >= TYPE_NOTLOGIN && tis[0].nType <= TYPE_CLASS)
			{
				TreeNode node = FindNode(tis[0]);
				if(node == null)
					return;
				node.EnsureVisible();
				tvwGroup.SelectedNode = node;
			}
			else if(mnuSetProperty.Enabled)
				mnuSetProperty_Click(sender, e);
		}

		/// <summary>
		/// 同じ列なら昇順/降順を切り替える
		/// </summary>
		private void lsvGroupInfo_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Example: a first click on column 2 sorts ascending, a second click sorts descending,
			// and a click on column 3 starts again ascending.
			if(e.Column == nLastSortCol)
				bOrderASC = !bOrderASC;
			else
			{
				nLastSortCol = e.Column;
				bOrderASC = true;
			}
			SortListView();
		}

		#endregion
	}
}
