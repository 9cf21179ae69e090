/*
 * A DataGrid whose header clicks turn a sorted IBindingList column from ascending to descending.
 * The sort before the click is captured, the base click runs, and if the same column is still
 * ascending afterwards, descending is applied.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// グリッドクラス
	/// </summary>
	public class Grid : System.Windows.Forms.DataGrid
	{
		/// <summary>
		/// 列ヘッダのクリックでソートする(昇順で並んでいる列をもう一度クリックした場合は降順)
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			IBindingList list = (ListManager == null) ? null : ListManager.List as IBindingList;
			PropertyDescriptor prop = (list != null && list.IsSorted) ? list.SortProperty : null;
			// With no list or no sort, direction is Descending, so the later check fails before it
			// can touch a null list.
			ListSortDirection direction = (prop != null) ? list.SortDirection : ListSortDirection.Descending;

			base.OnMouseDown(e);

			// Monoのグリッドは並び替え中の列と同じ列かを参照で比べるため、いつも昇順で並べる
			if (direction == ListSortDirection.Ascending && list.IsSorted && list.SortDirection == ListSortDirection.Ascending &&
				prop.Equals(list.SortProperty) && HitTest(e.X, e.Y).Type == HitTestType.ColumnHeader)
			{
				list.ApplySort(list.SortProperty, ListSortDirection.Descending);
			}
		}
	}
}
