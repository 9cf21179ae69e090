/*
 * Drives drag-and-drop moves and copies between items of the group list view, plus form startup
 * and shutdown. A drag starts in lsvGroupInfo_ItemDrag with Move for the left button or Copy for
 * the right. lsvGroupInfo_DragOver highlights the hovered item when a selected object may go
 * there. lsvGroupInfo_DragDrop stores the selection in m_tiSrces and either calls MoveObjs at once
 * or saves m_tiDest and shows cmCopy, whose handlers call MoveObjs later. MoveObjs confirms with
 * the user, runs MoveObj per object against a stored procedure, and refreshes the tree and list.
 * Init calls InitDB, then syncs products and reloads the tree only on success, then restores UI
 * settings saved by SaveUISettings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;
using System.Data;
using TORTELIO.BFMainUI.UI;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// 主界面窗体的代码
	/// </summary>
	public partial class FrmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// 拖放ListViewItem
		/// </summary>
		private void lsvGroupInfo_DragDrop(object sender, DragEventArgs e)
		{
			// Drop coordinates arrive in screen space; converting them to list client space lets
			// GetItemAt hit-test and lets the popup menu appear at the same spot.
			Point point = lsvGroupInfo.PointToClient(new Point(e.X,e.Y));
			ListViewItem item = lsvGroupInfo.GetItemAt(point.X,point.Y);
			// The data object holds the ListViewItem passed to DoDragDrop in
			// lsvGroupInfo_ItemDrag.
			ListViewItem targetItem = (ListViewItem)e.Data.GetData(typeof(ListViewItem));

			// Relies on DragOver having set the effect to None over empty space, so a drop
			// normally lands on an item whose Tag is a TOTAL_INFO.
			TOTAL_INFO tiTarget = (TOTAL_INFO)item.Tag;//目标节点
			TOTAL_INFO tiSrc = (TOTAL_INFO)targetItem.Tag;

			//去掉可移动项高亮显示
			if(itemLastDragOver != null)
			{
				// Clears the highlight that DragOver put on the last hovered item so nothing stays
				// marked after the drop.
				itemLastDragOver.SubItems[0].BackColor = Color.White;
				itemLastDragOver.SubItems[0].ForeColor = Color.Black;
				itemLastDragOver = null;
			}

			//保存数据用于弹出菜单
			m_tiSrces = new TOTAL_INFO[this.lsvGroupInfo.SelectedItems.Count];//ListView的选中项
			// Every selected item is a source, not only the one that started the drag; the array
			// is kept in a field because the right-button path acts on it later from the menu
			// handlers.
			for(int i=0;i< this.lsvGroupInfo.SelectedItems.Count;i++)
			{
				this.m_tiSrces[i] = (TOTAL_INFO)(lsvGroupInfo.SelectedItems[i].Tag);
			}

			//判断左键或右键拖动
			if (e.Effect == DragDropEffects.Move)
				//左键：默认执行移动操作
				MoveObjs(m_tiSrces,tiTarget,false);
			else
			{
				//右键：弹出菜单，选择"开放权限、拷贝、移动"操作
				this.m_tiDest = tiTarget;
				// Right-button drag: the choice is deferred to cmCopy, and m_tiDest and m_tiSrces
				// stay set until mnuCopy_Click or mnuMove_Click consumes them.
				this.cmCopy.Show(this.lsvGroupInfo,point);
			}

		}

		/// <summary>
		/// 复制或移动对象（可多个）
		/// </summary>
		/// <param name="tiSrces"></param>
		/// <param name="tiTarget"></param>
		/// <param name="bCopy"></param>
		/// <returns></returns>
		private bool MoveObjs(TOTAL_INFO[] tiSrces,TOTAL_INFO tiTarget,bool bCopy)
		{
			string strConfirm = "";
			// For a copy, the group wording is used as soon as any source has type 3, 4 or 6
			// (DEPARTMENT, CLASS, COMPUTER per GetMapTypeID); otherwise the user wording is used.
			if(bCopy)
			{
				strConfirm = string.Format(Common.GetResourceString("MES_FRMMAIN_COPYUSER"),tiTarget.strName);

				foreach(TOTAL_INFO ti in tiSrces)
				{
					if(ti.nType == 4 ||
						ti.nType == 3 ||
						ti.nType == 6)
					{
						strConfirm = string.Format(Common.GetResourceString("MES_FRMMAIN_COPYGROUP"),tiTarget.strName);
						break;
					}
				}
			}
			else
				strConfirm = string.Format(Common.GetResourceString("MES_FRMMAIN_MOVESEL"),tiTarget.strName);

			//with confirmation----------
			if( !ShowQuestionMsg(strConfirm) )
				return false;
			//----------

			Cursor.Current = Cursors.WaitCursor;//Wait Start
			//把原父Node找出来，有多个的话才取第一个
			TreeNode nodeOldParent = null;
			// Expects at least one source. Example: users dragged inside department A's list give
			// FindNode null for type 5, which differs from the selected node, so GetParentNode
			// finds A by strPUID before any move changes the tree.
			if(this.FindNode(tiSrces[0]) != tvwGroup.SelectedNode)
				nodeOldParent = this.GetParentNode(tiSrces[0]);  //分多个时Move后找不到原Node所以先取一下，原Node的父结点肯定不变(都在同一个父结点下)。

			TreeNode nodeTarget = this.FindNode(tiTarget);
			string strAlertDisallowed = "";
			// Each object is handled on its own; a false return or any exception from MoveObj only
			// appends that name to the failure list, so the remaining objects are still processed.
			foreach(TOTAL_INFO ti in tiSrces)//loop每个对象
			{
				try
				{
					//复制终端到非部门节点，安静忽略(可以多选全选发送)
					if((ti.nType == 6)&&(bCopy))
					{
						// Computers are skipped in copy mode without being listed as failures, so
						// a mixed selection can be copied without warnings for them.
						continue;
					}

					if( !MoveObj(ti,tiTarget,bCopy) ) 
						strAlertDisallowed +=ti.strName + "\r\n";
				}
				catch//any exception
				{
					strAlertDisallowed +=ti.strName + "\r\n";//获取信息有问题。
				}
			}

			//--- alert summary
			if(strAlertDisallowed!="")
				if( bCopy )
					ShowWarningMsg(Common.GetResourceString("MES_FRMMAIN_COPYFAIL") + "\r\n" + strAlertDisallowed);//禁止复制或无权限访问
				else
					ShowWarningMsg(Common.GetResourceString("MES_FRMMAIN_MOVEFAIL") + "\r\n" +strAlertDisallowed);//禁止移动或无权限访问

			// Falls back to the first source's own node when no parent was captured, for example
			// when that source was the selected tree node.
			if( nodeOldParent == null )
				nodeOldParent = this.FindNode(tiSrces[0]);

			// Reselecting the node and refilling the list redraws the right pane after the tree
			// changed.
			this.tvwGroup.SelectedNode = nodeOldParent;//重新点击原始节点，显示org信息。
			this.FillListView();

			Cursor.Current = Cursors.Default;//Wait End
			// True whenever the user confirmed, even if some or all objects failed; false only
			// means the question was declined.
			return true;
		}

		/// <summary>
		///		移动或复制对象单个
		/// </summary>
		///<remarks>
		///	更新数据库中对象的关系后，重新加载。
		///</remarks>
		/// <param name="tiSrc"></param>
		/// <param name="tiTarget"></param>
		/// <returns>False if failed.</returns>
		private bool MoveObj(TOTAL_INFO tiSrc,TOTAL_INFO tiTarget,bool bCopy)
		{
			Cursor.Current = Cursors.WaitCursor;
			// nodeTarget.Tag is cast below, so the target must be in the tree; DragOver only
			// accepts targets FindNode can resolve.
			TreeNode nodeTarget = this.FindNode(tiTarget);
			// nodeDrag is null for users and computers because FindNode has no case for them; the
			// database is then still updated, but no tree node is added or removed here.
			TreeNode nodeDrag = this.FindNode(tiSrc);

			//若是移动操作，判断拖动和目标节点的父子关系，禁止move
			if(!IsMoveAllowed(tiSrc, (CGroupTree.NODE_DATA)nodeTarget.Tag,bCopy))
				return false;

			string strSql;
			string strMove = null;
			int nMove = -1;
			string strTarget = null;
			int nTarget = -1;
			string strMoveParent = null;
			int nMoveParent = -1;

			nTarget = tiTarget.nType;
			// Only COMPANY or DEPARTMENT (key strDepUID) and CLASS (key strClassUID) can receive
			// objects; any other target type fails the object.
			switch(tiTarget.nType)
			{
				case 2:
				case 3:
					strTarget = tiTarget.strDepUID;
					break;
				case 4:
					strTarget = tiTarget.strClassUID;
					break;
				default:
					return false;
			}

			nMove = tiSrc.nType;
			// Picks the source key and old parent type: departments and classes report parent type
			// 3, while users and computers report 4 when strClassUID is non-empty and 3 otherwise.
			// Example: a user with empty strClassUID and strPUID p is sent as moving out of (p,
			// 3).
			switch(tiSrc.nType)
			{
				case 3:
					strMove = tiSrc.strDepUID;
					nMoveParent = 3;
					strMoveParent = tiSrc.strPUID;
					break;
				case 4:
					strMove = tiSrc.strClassUID;
					nMoveParent = 3;
					strMoveParent = tiSrc.strPUID;
					break;
				case 5:
					strMove = tiSrc.strUserUID;
					if(tiSrc.strClassUID != null && tiSrc.strClassUID != "")
						nMoveParent = 4;
					else
						nMoveParent = 3;
					strMoveParent = tiSrc.strPUID;
					break;
				case 6:
					if(bCopy)
					{//computer doesn't support copy
						return false;
					}
					strMove = tiSrc.strComputerUID;
					if(tiSrc.strClassUID != null && tiSrc.strClassUID != "")
						nMoveParent = 4;
					else
						nMoveParent = 3;
					strMoveParent = tiSrc.strPUID;
					break;
				default:
					return false;
			}

			try
			{
				if(!bCopy)
				{
					// Arguments go in order: source UID, source type, target UID, target type, old
					// parent UID, old parent type, each string passed through SqlText. A non-empty
					// result is an error text and is thrown, so MoveObjs lists the object as
					// failed.
					strSql = "exec prdTreeNodeMove  '" + SqlText(strMove) +"'," + nMove + ",'" + SqlText(strTarget)  +"'," + nTarget + ",'" + SqlText(strMoveParent)  +"'," + nMoveParent + "" ;
					string strErrDesc = Comm.CAccessDB.GetADataString(strSql);
					if(strErrDesc.Length>0)
						throw new Exception(strErrDesc);
					if( nodeDrag!= null)
					{
						// The new node is added under nodeTarget and reloaded before the old node
						// is removed.
						this.tvwGroup.Reload(this.tvwGroup.AddNode(GetMapTypeID(tiSrc.nType),strTarget,strMove,tiSrc.strName,nodeTarget,null),true);
						nodeDrag.Remove();
					}
				}
				else
				{
					strSql = "exec prdTreeNodeCopy  '" + SqlText(strMove) +"'," + nMove + ",'" + SqlText(strTarget)  +"'," + nTarget + ",'" + SqlText(strMoveParent)  +"'," + nMoveParent + "" ;
					string strErrDesc = Comm.CAccessDB.GetADataString(strSql);
					if(strErrDesc.Length>0)
						throw new Exception(strErrDesc);
					if( nodeDrag!= null)
						this.tvwGroup.Reload(nodeTarget,true);//Nodes of subtree may related to the copy, so need reloading.
				}
			}
			catch(Exception ex)
			{
				// Exceptions reach MoveObjs, which records the object's name as failed.
				throw ex;
			}

			return true;
		}

		/// <summary>
		/// SQL字符串转义
		/// </summary>
		private static string SqlText(string strValue)
		{
			// Null becomes an empty literal; single quotes are doubled so the value stays inside
			// its quoted SQL string, e.g. a'b becomes a''b.
			if(strValue == null)
				return "";
			return strValue.Replace("'", "''");
		}

		/// <summary>
		/// 能否Move的判断
		/// </summary>
		private void lsvGroupInfo_DragOver(object sender, DragEventArgs e)
		{
			//高亮显示可拖动项
			Point point = lsvGroupInfo.PointToClient(new Point(e.X,e.Y));
			// Over empty space, or over an item with no tree node (users and computers), the
			// effect is None, so only container items can be drop targets.
			ListViewItem item = this.lsvGroupInfo.GetItemAt(point.X,point.Y);//当前ListView项
			if(item == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			TOTAL_INFO tiTarget = (TOTAL_INFO)item.Tag;//当前ListView项
			TreeNode nodeTarget = this.FindNode(tiTarget);
			if(nodeTarget == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			CGroupTree.NODE_DATA dataTarget = (CGroupTree.NODE_DATA)nodeTarget.Tag;//目标树节点

			//清除上一个拖动目标的高亮显示
			if(item != itemLastDragOver && itemLastDragOver != null)
			{
				// Only the previous highlight is cleared, and only when the cursor has moved to
				// another item, so hovering the same item keeps its highlight.
				itemLastDragOver.SubItems[0].BackColor = Color.White;
				itemLastDragOver.SubItems[0].ForeColor = Color.Black;
				itemLastDragOver = null;
			}
			
			//判断当前ListView的项可否拖动	
			for(int i=0;i< lsvGroupInfo.SelectedItems.Count;i++)
			{
				// The drop is allowed as soon as any one selected item passes the move rules
				// (bCopy false), even on a right-button drag; MoveObj later rechecks each object
				// with the real mode.
				if(IsMoveAllowed((TOTAL_INFO)lsvGroupInfo.SelectedItems[i].Tag,dataTarget,false))
				{
					// Subitem colors only show when the item style is not applied to its subitems.
					item.UseItemStyleForSubItems = false; 
					item.SubItems[0].BackColor = SystemColors.Highlight;
					item.SubItems[0].ForeColor = SystemColors.HighlightText;

					itemLastDragOver = item;
					// AllowedEffect is Move or Copy as chosen in ItemDrag, and DragDrop uses it to
					// choose between a direct move and the popup menu.
					e.Effect = e.AllowedEffect;
					return;
				}
			}
			//cannot move
			e.Effect = DragDropEffects.None;
		}


		/// <summary>
		/// Two tree nodes count as the same object when type, UID and parent UID all match.
		/// </summary>
		private bool ObjEquals(CGroupTree.NODE_DATA node1,CGroupTree.NODE_DATA node2)
		{
			if(node1.objType == node2.objType &&
				node1.strUID == node2.strUID &&
				node1.strPUID == node2.strPUID)
				return true;

			return false;
		}

		/// <summary>
		/// Matches by mapped type and UID only, without the parent; only types 2, 3 and 4 can ever
		/// match.
		/// </summary>
		private bool ObjEquals(TOTAL_INFO ti,CGroupTree.NODE_DATA dataNode)
		{
			if(GetMapTypeID(ti.nType) == dataNode.objType)
			{
				switch(ti.nType)
				{
					case 2:
					case 3:
						if(ti.strDepUID == dataNode.strUID)
							return true;
						break;
					case 4:
						if(ti.strClassUID == dataNode.strUID)
							return true;
						break;
				}
			}

			return false;
		}

		private System.Windows.Forms.TreeNode FindNode(TOTAL_INFO ti)
		{
			System.Windows.Forms.TreeNode node = null;
			// For types 0, 2 and 3 the department UID is tried as DEPARTMENT, then COMPANY, then
			// ROOT, and the first hit wins; types 5, 6 and unknown codes return null.
			switch(ti.nType)
			{
				case 0:
				case 2:
				case 3:	
					node = this.tvwGroup.FindNode(ti.strDepUID,CGroupTree.NODE_TYPE.DEPARTMENT,null);
					if(node == null)
						node = this.tvwGroup.FindNode(ti.strDepUID,CGroupTree.NODE_TYPE.COMPANY,null);
					if(node == null)
						node = this.tvwGroup.FindNode(ti.strDepUID,CGroupTree.NODE_TYPE.ROOT,null);
					break;
				case 4:
					node = this.tvwGroup.FindNode(ti.strClassUID,CGroupTree.NODE_TYPE.CLASS,null);
					break;
				case 1:
					node = this.tvwGroup.FindNode(ti.strDepUID,CGroupTree.NODE_TYPE.NOTLOGIN,null);
					break;
			}

			return node;
		}

		//---------------------------------Tree Operation END--------------------------------

		/// <summary>
		/// 取得父节点
		/// </summary>
		private System.Windows.Forms.TreeNode GetParentNode(TOTAL_INFO ti)
		{
			System.Windows.Forms.TreeNode noderet = null;
			System.Windows.Forms.TreeNode nodecur = null;

			// Containers use their own tree node's Parent; users and computers look up strPUID as
			// CLASS when they belong to a class, else as DEPARTMENT, COMPANY, then NOTLOGIN. Any
			// other type returns null.
			switch(ti.nType)
			{
				case 1://未登录类型
				case 2: //GeneralGroup
				case 3: //Department
				case 4: //Class					
					nodecur = FindNode(ti);
					if (nodecur == null)
						return null;
					return nodecur.Parent;
				case 5:	//用户
				case 6: //终端
					if(ti.strClassUID != null && ti.strClassUID != "")
						noderet = this.tvwGroup.FindNode(ti.strPUID,CGroupTree.NODE_TYPE.CLASS,null);
					else
					{
						noderet = this.tvwGroup.FindNode(ti.strPUID,CGroupTree.NODE_TYPE.DEPARTMENT,null);
						if(noderet == null)
							noderet = this.tvwGroup.FindNode(ti.strPUID,CGroupTree.NODE_TYPE.COMPANY,null);
						if(noderet == null)
							noderet = this.tvwGroup.FindNode(ti.strPUID,CGroupTree.NODE_TYPE.NOTLOGIN,null);
					}
					break;
			}

			return noderet;
		}

		/// <summary>
		/// Walks up from nodeChild's parent, so it is true only for a strict ancestor; a node does
		/// not contain itself, and reaching the root returns false.
		/// </summary>
		private bool ContainsNode(System.Windows.Forms.TreeNode nodeParent,System.Windows.Forms.TreeNode nodeChild)
		{
			if(nodeChild.Parent == null)
				return false;

			if(nodeChild.Parent.Equals(nodeParent))
				return true;

			return ContainsNode(nodeParent,nodeChild.Parent);
		}

		private void lsvGroupInfo_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Left drags allow only Move and right drags only Copy; other buttons start no drag.
			// This effect decides what DragOver passes on and how DragDrop acts.
			if(e.Button == System.Windows.Forms.MouseButtons.Left )//if left button
				base.DoDragDrop(e.Item, DragDropEffects.Move);
			else if(e.Button == System.Windows.Forms.MouseButtons.Right )
				base.DoDragDrop(e.Item, DragDropEffects.Copy);
		}
		
		private void txtFullPath_Enter(object sender, System.EventArgs e)
		{
			// Recomputes menu enablement when the path box gains focus.
			this.SetMenuStatus();
		}
		

		/// <summary>
		/// CGroupTree节点类型到旧区分的int转换
		/// </summary>
		public int GetMapTypeID(Comm.CGroupTree.NODE_TYPE nodeType)
		{
			// Returns the integer codes stored in TOTAL_INFO.nType; unmapped node types give -1.
			switch(nodeType)
			{
				case CGroupTree.NODE_TYPE.NOTLOGIN:
					return 1;
				case CGroupTree.NODE_TYPE.ROOT:
					return 0;
				case CGroupTree.NODE_TYPE.COMPANY:
					return 2;
				case CGroupTree.NODE_TYPE.DEPARTMENT:
					return 3;
				case CGroupTree.NODE_TYPE.CLASS:
					return 4;
				case CGroupTree.NODE_TYPE.USER:
					return 5;
				case CGroupTree.NODE_TYPE.COMPUTER:
					return 6;
				default:
					return -1;
			}
		}

		/// <summary>
		/// 旧区分的int到CGroupTree节点类型转换
		/// </summary>
		public Comm.CGroupTree.NODE_TYPE GetMapTypeID(int nType)
		{
			// Inverse of the overload above, e.g. 3 maps to DEPARTMENT, which maps back to 3;
			// codes outside 0 to 6 give UNKNOWN.
			switch(nType)
			{
				case 0:
					return CGroupTree.NODE_TYPE.ROOT;
				case 2:
					return CGroupTree.NODE_TYPE.COMPANY;
				case 3:
					return CGroupTree.NODE_TYPE.DEPARTMENT;
				case 4:
					return CGroupTree.NODE_TYPE.CLASS;
				case 1:
					return CGroupTree.NODE_TYPE.NOTLOGIN;
				case 5:
					return CGroupTree.NODE_TYPE.USER;
				case 6:
					return CGroupTree.NODE_TYPE.COMPUTER;
				default:
					return CGroupTree.NODE_TYPE.UNKNOWN;
			}
		}
		


		/// <summary>
		/// 弹出菜单"拷贝"操作
		/// </summary>
		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			// Nothing to copy until a drop has filled m_tiSrces.
			if(this.m_tiSrces == null)
				return;

			MoveObjs(m_tiSrces,this.m_tiDest,true);
		}

		/// <summary>
		/// 弹出菜单前判断拖动对象和目标对象
		/// </summary>
		private void cmCopy_Popup(object sender, System.EventArgs e)
		{
			//能移动到目标，则菜单有效
			foreach(TOTAL_INFO ti in this.m_tiSrces)
				if (IsMoveAllowed(ti,(CGroupTree.NODE_DATA)FindNode(m_tiDest).Tag,true) )
				{
					// Copy is enabled as soon as one source passes the copy rules against the
					// stored target.
					this.mnuCopy.Enabled = true;
					return;
				}
		
			this.mnuCopy.Enabled = false;//菜单无效
		}

		/// <summary>
		/// 弹出菜单"移动"操作
		/// </summary>
		private void mnuMove_Click(object sender, System.EventArgs e)
		{
			if(this.m_tiSrces == null)
				return;

			// Same as the left-button path, but runs only after the user picked Move from the
			// popup.
			MoveObjs(m_tiSrces,this.m_tiDest,false);
		}

		/// <summary>
		/// 树界面右键选择节点
		/// </summary>
		private void tvwGroup_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != System.Windows.Forms.MouseButtons.Right)
				return;
			// Reads the current cursor position instead of the event coordinates; selecting the
			// node on right click makes context actions apply to the clicked node.
			Point point = tvwGroup.PointToClient(Cursor.Position);
			TreeNode node = tvwGroup.GetNodeAt(point);
			if(node != null)
				tvwGroup.SelectedNode = node;
		}

		/// <summary>
		/// 初始化
		/// </summary>
		private int Init()
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// Product sync and tree reload run only when InitDB returns 0, but InitUISettings
				// runs either way. Exceptions become a warning, and the method returns 0 in every
				// case.
				if(this.InitDB() == 0)
				{
					this.UpdateProductInfoToDB();
					this.tvwGroup.Reload(null, true);
				}
				this.InitUISettings();
			}
			catch(Exception ex)
			{
				ShowWarningMsg(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return 0;
		}

		/// <summary>
		/// 連接資料庫
		/// </summary>
		/// <returns>成功則傳回0，失敗則傳回-1。</returns>
		public int InitDB() 
		{
			//連接資料庫
			if(Comm.CAccessDB.connection == null) 
			{
				// Connection settings come from the registry; DSN name and user ID are required,
				// while the password may be empty.
				string strDSNName = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\","DSNName","");
				string strDBUserID= CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\","DBUserID","");
				string strDBPWD	= CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\","DBPWD","");

				if(strDSNName.Length == 0 || strDBUserID.Length ==0 )
				{
					ShowErrorMsg(Common.GetResourceString("MES_COMM_DBINFONULL"));
					return -1;
				}

				try
				{
					Comm.CAccessDB.ConnectDS(strDSNName,strDBUserID,strDBPWD);
				}
				catch 
				{
					ShowErrorMsg(Common.GetResourceString("MES_COMM_DBCONNECTFAIL"));
					return -1;
				}
			}//end if

			// Runs even when a connection already existed. If the tables are missing, the user may
			// create them; declining goes straight to the data check. An ODBC failure closes the
			// connection and returns -1, while other errors are shown and startup continues.
			if(!Comm.CAccessDB.isTableOK())
			{
				if(ShowQuestionMsg(Common.GetResourceString("MES_COMM_CREATEDB")))
				{
					try
					{
						Comm.CAccessDB.CreateDBObjects();
					}
					catch(System.Data.Odbc.OdbcException ex)
					{
						TORTELIO.BFMainUI.Comm.CAccessDB.ShowErrMsg(this,ex.Message);
						TORTELIO.BFMainUI.Comm.CAccessDB.Close();
						return -1;
					}
					catch(Exception ex)
					{
						ShowErrorMsg(ex.Message);
					}
				}
			}

			// A failed initial-data check also counts as a failed database init, which skips the
			// product sync and tree reload in Init.
			if(!TORTELIO.BFMainUI.Comm.CAccessDB.CheckIntailDBData())
				return -1;

			return 0;
		}


		/// <summary>
		/// Update product info to DB
		/// </summary>
		public int UpdateProductInfoToDB()
		{
			string strSql="";
			string strSelect ="";
			try
			{
				// Everything runs in one transaction: each product gets a BF_PRODUCT_M row with
				// its current name, missing rows are inserted, renamed ones updated, and any row
				// not listed is deleted. Example: main product 1 and products 2 and 5 give
				// strSelect "1,2,5" and DELETE ... NOT IN (1,2,5). Any error rolls back all of it.
				CAccessDB.BeginTransaction();

				//------------- add BF Product
				CProfile.BF_PRODUCT_INFO bfProduct= CProfile.theProfile.GetBFProduct_Info();
				strSql="Select PRODUCT_ID,PRODUCT_NAME From BF_PRODUCT_M WHERE PRODUCT_ID = " + 
					bfProduct.nProductID.ToString(); 
				DataSet ds = Comm.CAccessDB.Fill(strSql);
				if(ds.Tables[0].Rows.Count == 0)
				{
					strSql = "Insert Into BF_PRODUCT_M(PRODUCT_ID,PRODUCT_NAME) VALUES (" +
						bfProduct.nProductID.ToString() + ",'" + CAccessDB.SQL_STR(bfProduct.strProductName) + "')";
					CAccessDB.NonQuery(strSql);
				}
				else if(ds.Tables[0].Rows[0]["PRODUCT_NAME"].ToString() != bfProduct.strProductName)
				{
					strSql = "Update BF_PRODUCT_M Set PRODUCT_NAME = '" + CAccessDB.SQL_STR(bfProduct.strProductName)
						+ "' WHERE PRODUCT_ID = " + bfProduct.nProductID.ToString();
					CAccessDB.NonQuery(strSql);
				}
				strSelect = bfProduct.nProductID.ToString();

				foreach(CProfile.PRODUCT_INFO pi in CProfile.theProfile.GetAllProducts())
				{
					strSql="Select PRODUCT_ID,PRODUCT_NAME From BF_PRODUCT_M WHERE PRODUCT_ID = " + 
						pi.nProductID.ToString(); 
					ds = Comm.CAccessDB.Fill(strSql);
					if(ds.Tables[0].Rows.Count == 0)
					{
						strSql = "Insert Into BF_PRODUCT_M(PRODUCT_ID,PRODUCT_NAME) VALUES (" +
							pi.nProductID.ToString() + ",'" + CAccessDB.SQL_STR(pi.strProductName) + "')";
						CAccessDB.NonQuery(strSql);
					}
					else if(ds.Tables[0].Rows[0]["PRODUCT_NAME"].ToString() != pi.strProductName)
					{
						strSql = "Update BF_PRODUCT_M Set PRODUCT_NAME = '" + CAccessDB.SQL_STR(pi.strProductName)
							+ "' WHERE PRODUCT_ID = " + pi.nProductID.ToString();
						CAccessDB.NonQuery(strSql);
					}

					strSelect += "," + pi.nProductID.ToString();
				}

				if(strSelect!="")
					strSql = "DELETE FROM BF_PRODUCT_M WHERE PRODUCT_ID NOT IN (" + strSelect + ")";
				else
					strSql = "DELETE FROM BF_PRODUCT_M";
				CAccessDB.NonQuery(strSql);
				CAccessDB.Commit();
			}
			catch(Exception ex)
			{
				CAccessDB.Rollback();
				TORTELIO.BFMainUI.Comm.CAccessDB.ShowErrMsg(this,ex.Message);
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// 读取Client Setting设定、列表的状态
		/// </summary>
		private int InitUISettings()
		{
			//产品菜单
			this.mnuEditPolicy.MenuItems.Clear();
			// Menus and their parallel lists are cleared first, so a second call does not
			// duplicate entries.
			this.mnuAddin.MenuItems.Clear();
			this.mnuClientModule.MenuItems.Clear();
			this.strProducts.Clear();
			this.strPolicies.Clear();
			foreach(CProfile.PRODUCT_INFO pi in Comm.CProfile.theProfile.GetAllProducts())
			{
				//插入插件
				if(this.mnuAddin.MenuItems.Count > 0 && pi.alAddins.Count >0)
					this.mnuAddin.MenuItems.Add("-");
				// A separator goes in before a product's add-ins only when the menu already has
				// entries; hsAddins maps each created MenuItem to its tool name.
				foreach(CProfile.PRODUCT_INFO.PRODUCT_ADDIN pa in pi.alAddins)
				{
					this.hsAddins[this.mnuAddin.MenuItems.Add(pa.strToolDispName,new System.EventHandler(this.mnuAddin_Click))] = pa.strToolName;
				}

				this.mnuEditPolicy.MenuItems.Add(pi.strProductName + "...", 
					new System.EventHandler(this.mnuEditPolicy_Click));
				// strProducts and strPolicies are filled in the same order as the mnuEditPolicy
				// items, so index i of each list goes with the i-th menu item.
				this.strProducts.Add(pi.strPolicyEdit);
				this.strPolicies.Add(pi.strProductDefinePath);
			}

			//客户端
			string strSql="SELECT PRODUCT_ID,PRODUCT_NAME FROM BF_PRODUCT_M ORDER BY PRODUCT_ID";
			DataSet ds = TORTELIO.BFMainUI.Comm.CAccessDB.Fill(strSql);
			ds = TORTELIO.BFMainUI.Comm.CAccessDB.Fill(strSql);
			this.m_strProductsID.Clear();
			foreach(DataRow row in ds.Tables[0].Rows)
			{
				string strName = row["PRODUCT_NAME"].ToString();
				string strUID = row["PRODUCT_ID"].ToString();
				// m_strProductsID stays parallel to the mnuClientModule items, both in PRODUCT_ID
				// order.
				this.m_strProductsID.Add(strUID);
				this.mnuClientModule.MenuItems.Add(strName+"...",new System.EventHandler(mnuClientModule_Click));
			}

			//图标
			if(this.lsvGroupInfo.SmallImageList == null)
			{
				try
				{
					// The image list is built only once; the order of the adds fixes each image
					// index, and any loading error is ignored, leaving the list as far as it got.
					this.lsvGroupInfo.SmallImageList = new ImageList();
					Comm.IconHandler IconHand = new Comm.IconHandler(Comm.IconHandler.BF_ICON_FILE);//Image files from exe.
					if(IconHand != null)
					{
						//要插入到SmallImageList.Image的Icon图
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)124) );//CUSTOMER_ICON,site
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)106) );//DEP_ICON
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)106) );//GENERALGROUP_ICON
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)111) );//USER_ICON
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)105) );//CLASS_ICON
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)101) );//COMPUTER_ICON
						this.lsvGroupInfo.SmallImageList.Images.Add( IconHand.IconsFromFile((IntPtr)108) );//UNKNOWN_ICON
					}
				}
				catch{}
			}

			//列表 栏目名、顺序、大小
			lsvGroupInfo.Columns.Clear();
			// strColInfo holds text and width pairs, so Length/2 is the row count. After the
			// COL_POLICY_CHANGE column, three columns (product, engine, policy) are added per
			// product, e.g. six extra columns for two products, shifting every later column by
			// six.
			for (int i=0;i<this.strColInfo.Length/2;i++)
			{
				ColumnHeader colHeader = new ColumnHeader();
				colHeader.Text = strColInfo[i,0];
				colHeader.Width = Convert.ToInt32(strColInfo[i,1]);
				this.lsvGroupInfo.Columns.Add(colHeader);
				if (i == (int)LIST_COL.COL_POLICY_CHANGE)//加入代理信息
				{
					for (int j = 0;j<CProfile.theProfile.GetAllProducts().Count;j++)//通過不同代理加入欄位信息
					{
						//產品名稱
						colHeader = new ColumnHeader();
						colHeader.Text = strProductColInfo[(int)LIST_COL_PRODUCT.COL_PRODUCT,0];
						colHeader.Width = Convert.ToInt32(strProductColInfo[(int)LIST_COL_PRODUCT.COL_PRODUCT,1]);
						this.lsvGroupInfo.Columns.Add(colHeader);
						//引擎
						colHeader = new ColumnHeader();
						colHeader.Text = strProductColInfo[(int)LIST_COL_PRODUCT.COL_ENGINE,0];
						colHeader.Width = Convert.ToInt32(strProductColInfo[(int)LIST_COL_PRODUCT.COL_ENGINE,1]);
						this.lsvGroupInfo.Columns.Add(colHeader);
						//政策
						colHeader = new ColumnHeader();
						colHeader.Text = strProductColInfo[(int)LIST_COL_PRODUCT.COL_POLICY,0];
						colHeader.Width = Convert.ToInt32(strProductColInfo[(int)LIST_COL_PRODUCT.COL_POLICY,1]);
						this.lsvGroupInfo.Columns.Add(colHeader);
					}//end for
				}
			}//end for
			
			//使用过的对象的状态
			CRegisterConst regConst = new CRegisterConst(this.lsvGroupInfo.Columns);
			regConst.ReadRegistry();

			this.spltTreeList.SplitPosition = regConst.TreeWidth;
			this.Width = regConst.Width;
			this.Height= regConst.Height;
			this.Left= regConst.Left;
			this.Top= regConst.Top;
			this.bOrderASC=regConst.bOrderASC;
			this.nLastSortCol = regConst.nSortCol;
			
			// Only Minimized and Maximized are restored; any other saved state leaves the default
			// window state.
			if(regConst.nState == (int)FormWindowState.Minimized)
				this.WindowState = FormWindowState.Minimized;
			else if (regConst.nState == (int)FormWindowState.Maximized)
				this.WindowState = FormWindowState.Maximized;
			
			//sorting for Listview columns
			this.lsvGroupInfo.ListViewItemSorter = new  CListViewItemComparer(nLastSortCol,bOrderASC);

			//select the node saved, and show them
			if(!tvwGroup.SelectNode(regConst.strNodeUID,(CGroupTree.NODE_TYPE)regConst.nNodeType))
			{
				// When the saved node cannot be selected, the root is used and menu status is
				// updated explicitly.
				tvwGroup.SelectedNode = tvwGroup.nodeRoot;
				SetMenuStatus();
			}

			//focus to the tree list
			this.ActiveControl = this.tvwGroup;

			//更新管理WKFlow功能

			if(existWKFlowReg())
			{
				// The time-limited send commands are shown only when existWKFlowReg finds its
				// registry entry.
				this.tbbSendPolicyTimeLimit.Visible = true;
				this.mnuSendPolicyTimeLimit.Visible = true;
			}
			else
			{
				this.tbbSendPolicyTimeLimit.Visible = false;
				this.mnuSendPolicyTimeLimit.Visible = false;
			}
			return 0;
		}

		/// <summary>
		/// True only when the registry key opens and holds an INSTALLPATH value; any exception
		/// counts as false.
		/// </summary>
		private bool existWKFlowReg()
		{
			try
			{
				//open the Main Reg
				Microsoft.Win32.RegistryKey ck = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\TORTELIO\\WKFlow\\MainManager");
				if(ck == null)
					return false;
				//read the install Path
				object oRet = ck.GetValue("INSTALLPATH");
				if( oRet == null)
				{
					ck.Close();
					return false;
				}
				else
				{
					ck.Close();
				}
			}
			catch(Exception)//Any exception caught in this function
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 保存Client Setting设定、列表的状态
		/// </summary>
		private int SaveUISettings()
		{
			// Stores what InitUISettings reads back: splitter position, one of three window
			// states, bounds, sort state, and the selected node's UID and type so that node can be
			// reselected.
			CRegisterConst regConst = new CRegisterConst(this.lsvGroupInfo.Columns);
			regConst.TreeWidth = this.spltTreeList.SplitPosition;

			if(this.WindowState.Equals(FormWindowState.Minimized))
				regConst.nState = (int)FormWindowState.Minimized;
			else if(this.WindowState.Equals(FormWindowState.Maximized))
				regConst.nState = (int)FormWindowState.Maximized;
			else
				regConst.nState = (int)FormWindowState.Normal;

			regConst.Width= this.Width;
			regConst.Height= this.Height;
			regConst.Left= this.Left;
			regConst.Top= this.Top;
			regConst.bOrderASC=this.bOrderASC;
			regConst.nSortCol = nLastSortCol;
			if(this.tvwGroup.SelectedNode != null)
			{
				CGroupTree.NODE_DATA nodeData =  (CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag;
				regConst.strNodeUID = nodeData.strUID;
				regConst.nNodeType = (int)nodeData.objType;
			}

			regConst.WriteRegistry();
			return 0;
		}

		/// <summary>
		///	关闭退出
		/// </summary>
		private void mnuExit_Click(object sender,System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		///	选择的Item：TOTAL_INFO，不包含权限
		/// </summary>
		public FrmMain.TOTAL_INFO[] SelectedItem
		{
			get
			{
				// Null when neither the tree nor the list is active, or nothing qualifies;
				// otherwise a one-element array. In the list, the focused item must also be
				// selected.
				TOTAL_INFO[] tiRets = null;
				if(this.ActiveControl == this.tvwGroup)
				{
					if(this.tvwGroup.SelectedNode != null)
					{
						tiRets = new TOTAL_INFO[1];
						tiRets[0] = this.GetTotalInfo((CGroupTree.NODE_DATA)this.tvwGroup.SelectedNode.Tag);
					}
				}
				else if(this.ActiveControl == this.lsvGroupInfo)
				{
					if(this.lsvGroupInfo.FocusedItem != null && this.lsvGroupInfo.FocusedItem.Selected)
					{
						tiRets = new TOTAL_INFO[1];
						tiRets[0] = (TOTAL_INFO)this.lsvGroupInfo.FocusedItem.Tag;
					}
				}

				return tiRets;
			}
		}
	}
}
