/*
 * Builds and queries an organisation tree from department and class tables. Reload with a null
 * parent creates the root once, clears it and calls Create. Create loads the top-level
 * departments, recurses through CreateDepartment, and then re-adds the search-result node. Reload
 * with a given node rebuilds only that node's subtree. Every node is made by AddNode, which stores
 * a NODE_DATA in Tag, and FindNode, SelectNode and ReName all unbox that Tag, so each node in the
 * tree must carry one. Database exceptions propagate to the caller.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// グループツリークラス
	/// </summary>
	public class CGroupTree : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// ノードタイプ
		/// </summary>
		public enum NODE_TYPE
		{
			UNKNOWN,
			ROOT,				// ルート
			COMPANY,			// 会社
			NOTLOGIN,			// 未ログイン者
			DEPARTMENT,			// 部署
			CLASS,				// クラス
			RESULTSEARCH,		// 検索結果
			USER,				// ユーザー
			COMPUTER			// コンピュータ
		}
		/// <summary>
		/// ノードデータ
		/// </summary>
		public struct NODE_DATA
		{
			public NODE_TYPE objType;		// ノードタイプ
			/// <summary>
			/// Top-level departments get "0" here, and the root node itself gets "999999999".
			/// </summary>
			public string    strPUID;       // 親DBのUID
			public string    strUID;        // このノードのDBのUID
			public string    strName;       // 名前
		}

		// 静的データ
		private const int ICON_ROOT      = 0;
		/// <summary>
		/// These values are positions in the ImageList that Create fills, so they must follow the
		/// order of its Images.Add calls; NOTLOGIN reuses the company icon at index 2.
		/// </summary>
		private const int ICON_COMPANY   = 1;
		private const int ICON_NOTLOGIN  = 2;
		private const int ICON_DEPARTMENT = 3;
		private const int ICON_CLASS     = 4;
		private const int ICON_USER      = 5;
		private const int ICON_COMPUTER  = 6;
		private const int ICON_RESULTSEARCH = 7;

		/// <summary>
		/// This node is added at the top level beside nodeRoot, not under it, and a full reload
		/// replaces it.
		/// </summary>
		public TreeNode nodeSearchResult;	// 検索結果ノード

		public TreeNode nodeRoot     = null;	// ルートノード
		/// <summary>
		/// It is set only when a top-level row has DEP_CODE UNKNOWN; otherwise it keeps whatever
		/// value it held before.
		/// </summary>
		public TreeNode nodeNotLogin = null;	// 未ログインノード
		public TreeNode nodeLastDragOver = null;// 最後のDragOverノード
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CGroupTree()
		{
			InitializeComponent();
			// その他の初期化はここから開始する

			this.AllowDrop = true;
			this.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}


		#region コンポーネント デザイナで生成されたコード 
		private void InitializeComponent()
		{
		}
		#endregion

		#region Opration

		/// <summary>
		/// グループツリー作成
		/// <param name="bCreateClass">クラスノードを作るかどうか( false=作らない、true=つくる )</param>
		/// </summary>
		private int Create(bool bCreateClass)
		{
			// The ImageList is built only once, and any exception while loading icons is swallowed
			// so the tree is still built without images.
			if(base.ImageList == null)
			{
				// ImageList作成
				try
				{
					base.ImageList = new ImageList();
					IconHandler iconHandler = new IconHandler( IconHandler.BF_ICON_FILE );
					if(iconHandler != null)
					{
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_ROOT));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_COMPANY));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_COMPANY));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_DEPARTMENT));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_CLASS));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_USER));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_COMPUTER));
						base.ImageList.Images.Add( iconHandler.IconsFromFile((IntPtr)(int)IconHandler.BF_ICON_ID.IDI_SEARCH));
					}
				}
				catch
				{
				}
			}

			// DBからグループ図を作成する
			try
			{
				// 組織図のDB読み込み
				string strSQL = "SELECT DEP_NAME FROM US_DEPARTMENT_M WHERE DEP_UID = '0'";
				DataSet ds = null;

				// 組織ツリーの読み込み
				strSQL		= "SELECT DEP_UID,DEP_NAME,CASE WHEN DEP_CODE='UNKNOWN' THEN 99 ELSE isnull(SHOW_ORDER,98) END AS SHOW_ORDER,DEP_CODE FROM US_DEPARTMENT_M WHERE P_DEP_UID = '0' ORDER BY SHOW_ORDER";
				// Top-level rows have P_DEP_UID '0'. The UNKNOWN row sorts as 99 and rows without
				// an order as 98, so orders 1, null and UNKNOWN come out as 1, 98, 99, which puts
				// the not-logged-in group last.
				ds			= CAccessDB.Fill( strSQL );
				foreach ( DataRow dr in ds.Tables[0].Rows )
				{
					string strDepUID      = dr[ "DEP_UID" ].ToString();
					string strDepName     = dr[ "DEP_NAME" ].ToString();
					TreeNode nodeTmp = null;
					// An exact, case-sensitive match on DEP_CODE chooses between the not-logged-in
					// node and a company node, and both then get their sub-departments below them.
					if( dr[ "DEP_CODE" ].ToString().Equals("UNKNOWN") ){
						nodeTmp = AddNode( NODE_TYPE.NOTLOGIN, "0", strDepUID, strDepName, nodeRoot, null );
						nodeNotLogin = nodeTmp;
					}else{
						nodeTmp = AddNode( NODE_TYPE.COMPANY, "0", strDepUID, strDepName, nodeRoot, null );
					}
					CreateDepartment( strDepUID, nodeTmp, bCreateClass );
				}
				// ルートノードを開く
				nodeRoot.Expand();
			
				//検索結果ノード追加
				if ( nodeSearchResult != null ) nodeSearchResult.Remove();
				nodeSearchResult = null;
				// nodeSearchResult is null at this point, so AddNode places the node at the top
				// level, and its UID "88" lets FindNode locate it.
				nodeSearchResult = AddNode( NODE_TYPE.RESULTSEARCH, "0", "88", "検索結果", nodeSearchResult, null);
	
			}
			catch( Exception e )
			{
				throw e;
			}
			return 0;
		}

		/// <summary>
		/// リロード
		/// </summary>
		/// <param name="nodeParent"></param>
		/// <param name="bCreateClass">クラスノードを作るかどうか( false=作らない、true=つくる )</param>
		public void Reload( TreeNode nodeParent, bool bCreateClass )
		{
			// Create adds under nodeRoot without checking it, so the root is created here on the
			// first call and only has its children cleared on later calls.
			if ( nodeParent == null )
			{
				// ルート[０]から現場まで全て再取得
				if ( nodeRoot == null ) nodeRoot = AddNode( NODE_TYPE.ROOT, "999999999", "0", "組織ツリー", null, null );
				nodeRoot.Nodes.Clear();
				// グループツリーのデータを作成する
				try 
				{
					#region 組織ツリー作成
					Create(bCreateClass);
					#endregion
				}
				catch( Exception e )
				{
					throw e;
				}
			}
			else
			{
				// ノードタイプ取得
				NODE_DATA data = ( NODE_DATA )nodeParent.Tag;

				// クラスノード以外の場合は再取得
				if ( data.objType == NODE_TYPE.CLASS ) return;

				// CLASS nodes return before this point. For any other node, its children are
				// dropped and rebuilt with the plain department query on the node's own UID, so
				// reloading the root brings top-level rows back as DEPARTMENT nodes, not as
				// COMPANY or NOTLOGIN.
				nodeParent.Nodes.Clear();
				CreateDepartment( data.strUID, nodeParent, bCreateClass );
			}
		}

		/// <summary>
		/// 名称の変更
		/// </summary>
		/// <param name="node"></param>
		/// <param name="strName"></param>
		public void ReName( TreeNode node, string strName )
		{
			// NODE_DATA is a struct, so this is an unboxed copy; without the final assignment to
			// Tag, the stored name would keep its old value.
			NODE_DATA data = ( NODE_DATA )node.Tag;
			data.strName = strName;
			node.Text = strName;
			node.Tag = data;
		}

		/// <summary>
		/// 部署ノードを作る
		/// </summary>
		/// <param name="strUID">このノードを親とする</param>
		/// <param name="nodeParent"></param>
		/// <param name="bCreateClass">クラスノードを作るかどうか( false=作らない、true=つくる )</param>
		private void CreateDepartment( string strUID, TreeNode nodeParent, bool bCreateClass )
		{
			// SQL文字列用にエスケープ
			string strUIDSql = ( strUID == null ) ? "" : strUID.Replace( "'", "''" );

			/// 該当部署を親とする部署ノードを全て作る
			string strSQL = "SELECT DEP_UID,DEP_NAME,ISNULL(SHOW_ORDER,99) AS SHOW_ORDER FROM US_DEPARTMENT_M WHERE P_DEP_UID = '" +
				strUIDSql + "' ORDER BY SHOW_ORDER";

			// The UID is spliced into the SQL text with single quotes doubled, so a'b becomes
			// a''b, and a null UID searches for an empty P_DEP_UID. Rows with no SHOW_ORDER sort
			// as 99.
			DataSet ds = CAccessDB.Fill( strSQL );
			// Each child is added and recursed into before the next sibling, so the subtree is
			// built depth-first with one query per department, and each child's strPUID is this
			// department's UID.
			foreach ( DataRow dr in ds.Tables[0].Rows )
			{
				string strDepUID      = dr[ "DEP_UID" ].ToString();
				string strDepName     = dr[ "DEP_NAME" ].ToString();
				// 部署ノード追加
				TreeNode node = AddNode( NODE_TYPE.DEPARTMENT, strUID, strDepUID, strDepName, nodeParent, null );
				// 部署ノードを親とする部署ノードを再帰的に作る
				CreateDepartment( strDepUID, node, bCreateClass );
			}

			// クラスを作る
			if(bCreateClass)
			{
				// Classes are added after all sub-departments of this department, sorted by
				// CLASS_ID, as leaves whose strPUID is the department UID.
				strSQL = "SELECT CLASS_ID,CLASS_NAME FROM BF_CLASS_M WHERE DEP_UID = '" +
					strUIDSql + "' ORDER BY CLASS_ID";
				ds = CAccessDB.Fill( strSQL );
				foreach ( DataRow dr in ds.Tables[0].Rows )
				{
					string strClassID     = dr[ "CLASS_ID" ].ToString();
					string strClassName   = dr[ "CLASS_NAME" ].ToString();
					// クラスノード追加
					TreeNode node = AddNode( NODE_TYPE.CLASS, strUID, strClassID, strClassName, nodeParent, null );
				}
			}
		}
	
		/// <summary>
		/// ノード追加
		/// </summary>
		/// <param name="objType">ノードタイプ</param>
		/// <param name="strPUID">親DBのUID</param>
		/// <param name="strUID">このノードのDBUID</param>
		/// <param name="strName"></param>
		/// <param name="nodeParent">親ノード。null=ルート</param>
		/// <param name="nodeBefore">ノードを追加する前ノード。null=最後に追加する</param>
		/// <returns></returns>
		public TreeNode AddNode( NODE_TYPE objType, string strPUID, string strUID, string strName, TreeNode nodeParent, TreeNode nodeBefore )
		{
			// ノード項目オブジェクト作成
			TreeNode node = null;
			// データ作成
			NODE_DATA data = new NODE_DATA();
			data.objType = objType;
			data.strPUID = strPUID;
			data.strName = strName;
			data.strUID = strUID;

			// ノード追加
			if ( nodeParent == null ) node = base.Nodes.Add( strName );
			else
			{
				// With nodeBefore, the node is appended first, then a clone is inserted at
				// nodeBefore's index and the appended node is removed; for example, children [A,
				// B] with nodeBefore B end as [A, new, B]. If nodeBefore is not a child of
				// nodeParent, the node stays at the end, and nodeBefore is ignored when nodeParent
				// is null.
				node = nodeParent.Nodes.Add( strName );
				// ノードの移動
				if ( nodeBefore != null )
				{
					int nIndex = nodeParent.Nodes.IndexOf( nodeBefore );
					if ( nIndex != -1 )
					{
						// ノードをクローン
						TreeNode ctmp = ( TreeNode )node.Clone();
						// 指定ノードの前にクローンを挿入
						nodeParent.Nodes.Insert( nIndex, ctmp );
						// 作ったノードを消す
						node.Remove();
						// ノードポインタを変更
						node = ctmp;
					}
				}
			}
			// Tag is assigned after any cloning so that it lands on the node that actually stays
			// in the tree.
			node.Tag = data;
			// USER, COMPUTER and UNKNOWN have no case here, so their image indexes keep the
			// TreeNode defaults.
			switch ( objType )
			{
				case NODE_TYPE.ROOT:
					node.ImageIndex = ICON_ROOT;
					node.SelectedImageIndex = ICON_ROOT;
					break;
				case NODE_TYPE.COMPANY:
					node.ImageIndex = ICON_COMPANY;
					node.SelectedImageIndex = ICON_COMPANY;
					break;
				case NODE_TYPE.NOTLOGIN:
					node.ImageIndex = ICON_NOTLOGIN;
					node.SelectedImageIndex = ICON_NOTLOGIN;
					break;
				case NODE_TYPE.DEPARTMENT:
					node.ImageIndex = ICON_DEPARTMENT;
					node.SelectedImageIndex = ICON_DEPARTMENT;
					break;
				case NODE_TYPE.CLASS:
					node.ImageIndex = ICON_CLASS;
					node.SelectedImageIndex = ICON_CLASS;
					break;
				case NODE_TYPE.RESULTSEARCH:	//検索結果
					node.ImageIndex = ICON_RESULTSEARCH;
					node.SelectedImageIndex = ICON_RESULTSEARCH;
					break;
			}
			return node;
		}
		
		/// <summary>
		/// ノードを探す
		/// </summary>
		/// <param name="strUID"></param>
		/// <param name="objType"></param>
		/// <param name="nodeParent">null=ルートから</param>
		/// <returns></returns>
		public TreeNode FindNode( string strUID, NODE_TYPE objType, TreeNode nodeParent )
		{
			// ノードコレクションオブジェクト
			TreeNode        node = null;
			TreeNodeCollection nodes = null;
			if ( nodeParent == null ) nodes = base.Nodes;
			else nodes = nodeParent.Nodes;
			// ノードを探す
			NODE_DATA data;
			// This is a pre-order search that returns the first node whose UID and type both
			// match. It descends only into DEPARTMENT, ROOT and COMPANY nodes, so children of the
			// not-logged-in node and the search-result node are never searched.
			foreach ( TreeNode tmp in nodes )
			{
				data = ( NODE_DATA )tmp.Tag;
				if ( data.strUID == strUID && data.objType == objType ) return tmp;
				if ( data.objType == NODE_TYPE.DEPARTMENT || 
					data.objType == NODE_TYPE.ROOT ||
					data.objType == NODE_TYPE.COMPANY )
				{
					node = FindNode( strUID, objType, tmp );
					if ( node != null ) return node;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定ノードを選択なければ最初の項目を選択する
		/// </summary>
		/// <param name="strUID"></param>
		/// <param name="objType"></param>
		/// <returns></returns>
		public bool SelectNode( string strUID, NODE_TYPE objType )
		{
			// When nothing matches, the selection is cleared rather than falling back to some
			// other node.
			TreeNode node = FindNode( strUID, objType, null );
			if ( node == null )
			{
				this.SelectedNode = null;
				return false;
			}
			// 選択ノードにする
			if ( node.Parent != null ) node.Parent.Expand();
			// Only the node's direct parent and the node itself are expanded.
			node.Expand();
			this.SelectedNode = node;
			return true;
		}

		/// <summary>
		/// ノードパスを取得する
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public string GetPath( TreeNode node )
		{
			// Top-level nodes add no text, so a path starts below the root: root, then company A,
			// then department B gives "\A\B", and a top-level node gives an empty string.
			if ( node == null ) return "";
			if ( node.Parent == null ) return "";
			return GetPath( node.Parent ) + "\\" + node.Text;
		}

		#endregion

	}
}
