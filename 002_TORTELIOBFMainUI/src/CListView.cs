/*
 * Extends ListView to report the number of selected items to subscribers of SelectionChangeEvent.
 * After each left-click, right-click and key-down message, and again on mouse-up, it asks the
 * native control for the count with LVM_GETSELECTEDCOUNT and passes that count to the handler,
 * even when it has not changed.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// ListView拡張クラス
	/// </summary>
	public class CListView : System.Windows.Forms.ListView
	{
		// 項目選択変更イベントハンドラ
		private SelectionChangeHandler m_fnSelectionChange;
		/// <summary>
		/// The add and remove accessors are Synchronized, so they lock on this instance and two
		/// threads cannot change the handler field at the same moment.
		/// </summary>
		public event SelectionChangeHandler SelectionChangeEvent
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add{ m_fnSelectionChange += value; }
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove{ m_fnSelectionChange -= value; }
		}

		/// <summary>
		/// 通知処理
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc( ref Message m )
		{
			// The base class handles the message first, so the count read below already includes
			// the selection change made by the click or key.
			base.WndProc( ref m );
			
			// イベント処理の場合
			if ( m.Msg == 0x201 /* 左クリック中 */ ||
				m.Msg == 0x204 /* 右クリック中 */ ||
				m.Msg == 0x100 /* キー入力中 */ )
			{
				// 選択している項目数を取得
				int nSelectedNum = Comm.WinAPI.SendMessage( ( int )this.Handle, 0x1000 + 50 /*  LVM_GETSELECTEDCOUNT */, 0, 0 );
				if ( m_fnSelectionChange != null ) {
					// 変更イベントの場合
					LastSelectedNum = nSelectedNum;
					m_fnSelectionChange( nSelectedNum );
				}
			}
		}

		/// <summary>
		/// 通知処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp( MouseEventArgs e )
		{
			int nSelectedNum = Comm.WinAPI.SendMessage( ( int )this.Handle, 0x1000 + 50 /*  LVM_GETSELECTEDCOUNT */, 0, 0 );
			if ( m_fnSelectionChange != null ) {
				// 変更イベントの場合
				LastSelectedNum = nSelectedNum;
				m_fnSelectionChange( nSelectedNum );
			}

			base.OnMouseUp( e );
		}

		// 最後に通知した選択項目数
		private int LastSelectedNum = 0;
	}
}
