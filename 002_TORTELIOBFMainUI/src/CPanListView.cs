/*
 * Keeps running counts of the selected rows in the list view this panel holds, split by whether
 * the row's second column reads the user label or the computer label. On the native runtime it
 * reads LVN_ITEMCHANGED notifications that arrive as WM_NOTIFY and fetches the column text with
 * LVM_GETITEMW into reused native buffers. Under Mono it uses the ItemSelectionChanged event
 * instead. Each select adds one and each deselect subtracts one, and rows with any other label are
 * ignored.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// ListView拡張Panelクラス
	/// </summary>
	public class CPanListView : System.Windows.Forms.Panel
	{
		// カウンター
		public int nComputerCount = 0;
		/// <summary>
		/// Both counters are public, and nothing in this class resets them.
		/// </summary>
		public int nUserCount     = 0;
		/// <summary>
		/// These labels are compared by exact string equality with the text of sub-item 1.
		/// </summary>
		private const string JP_USER = "ユーザ";
		private const string JP_COMPUTER = "コンピュータ";
		

		// 項目取得用バッファ
		private IntPtr pText        = Marshal.AllocCoTaskMem(256 * 2);
		/// <summary>
		/// These native buffers are reused for every notification. The text buffer holds 256 wide characters.
		/// </summary>
		private IntPtr pItem        = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(LVITEM)));

		/// <summary>
		/// Mono の ListView はマネージコントロールで WM_NOTIFY を送らないため、
		/// 選択変更イベントで同じ数え方をする
		/// </summary>
		/// <param name="e"></param>
		protected override void OnControlAdded( ControlEventArgs e )
		{
			base.OnControlAdded( e );
			// Type.GetType finds Mono.Runtime only when running under Mono, so on the native
			// runtime this hook is skipped and WndProc does the counting; hooking both paths would
			// count each change twice.
			if( e.Control is ListView && Type.GetType( "Mono.Runtime" ) != null )
				((ListView)e.Control).ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler( ListView_ItemSelectionChanged );
		}

		/// <summary>
		/// 選択・選択解除(Mono)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ListView_ItemSelectionChanged( object sender, ListViewItemSelectionChangedEventArgs e )
		{
			// A row without a second column has no type label, so it is skipped.
			if( e.Item.SubItems.Count < 2 ) return;
			string str = e.Item.SubItems[1].Text;
			int n = e.IsSelected ? 1 : -1;
			if( str.Equals( JP_COMPUTER ) ) nComputerCount += n;
			else if( str.Equals( JP_USER ) ) nUserCount += n;
		}


		/// <summary>
		/// 通知処理
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc( ref Message m )
		{

			base.WndProc( ref m );

			// WM_NOTIFY の場合
			if ( m.Msg == 0x004E )
			{
				// The WM_NOTIFY lParam is copied into NMLVODSTATECHANGE so that the code, the item
				// index and the old and new states can be tested; a change is counted only when
				// the LVIS_SELECTED bit actually flips, so notifications that change other state
				// bits leave the counters alone.
				NMLVODSTATECHANGE pOdStateChge = ( NMLVODSTATECHANGE )Marshal.PtrToStructure( m.LParam, typeof( NMLVODSTATECHANGE ) );
				// LVN_ITEMCHANGED
				if ( pOdStateChge.code == -101 )
				{
					// LVIS_SELECTED = 0x0002
					if ( (pOdStateChge.uNewState & 0x0002) != 0 && (pOdStateChge.uOldState & 0x0002) == 0 )
					{
						// 選択
						LVITEM lvItem;
						// This requests only the text (LVIF_TEXT) of sub-item 1 of the changed
						// row, written into the 256-character pText buffer.
						lvItem.mask       = 0x0001; // LVIF_TEXT
						lvItem.iItem      = pOdStateChge.iItem;
						lvItem.iSubItem   = 1;
						lvItem.iImage     = 0;
						lvItem.cchTextMax = 256;
						lvItem.lParam     = 0;
						lvItem.state      = 0;
						lvItem.stateMask  = 0;
						lvItem.pszText    = pText;
						// The struct is copied into the shared pItem buffer because LVM_GETITEMW
						// takes a pointer to it in lParam.
						Marshal.StructureToPtr( lvItem, pItem, true );
						// Controls[0] is taken to be the hosted list view; a zero result means the
						// item could not be read, and the counters stay as they are.
						if( WinAPI.SendMessage(this.Controls[0].Handle, 0x104B /* LVM_GETITEMW */, 0, ( int )pItem) != 0 )
						{
							// PtrToStringAuto reads pText up to the first null. For example, a row
							// whose column reads the computer label raises nComputerCount from 2
							// to 3.
							string str = Marshal.PtrToStringAuto( pText );
							if( str.Equals( JP_COMPUTER ) ) nComputerCount ++;
							else if( str.Equals( JP_USER ) ) nUserCount ++;
						}
					}
					else if( (pOdStateChge.uNewState & 0x0002) == 0 && (pOdStateChge.uOldState & 0x0002) != 0 )
					{
						// 選択解除
						LVITEM lvItem;
						// This mirrors the select branch with the same request, but a matching
						// label decrements its counter.
						lvItem.mask       = 0x0001; // LVIF_TEXT
						lvItem.iItem      = pOdStateChge.iItem;
						lvItem.iSubItem   = 1;
						lvItem.iImage     = 0;
						lvItem.cchTextMax = 256;
						lvItem.lParam     = 0;
						lvItem.state      = 0;
						lvItem.stateMask  = 0;
						lvItem.pszText    = pText;
						Marshal.StructureToPtr( lvItem, pItem, true );
						if( WinAPI.SendMessage(this.Controls[0].Handle, 0x104B /* LVM_GETITEMW */, 0, ( int )pItem) != 0 )
						{
							string str = Marshal.PtrToStringAuto( pText );
							if( str.Equals( JP_COMPUTER ) ) nComputerCount --;
							else if( str.Equals( JP_USER ) ) nUserCount --;
						}
					}
				}
			}
		}
	}
}
