/*
 * Sorts ListView items for a ListView sorter by the text of one column. It compares that text
 * either as a string or as a whole number, and negates the result for descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// Implements the manual sorting of items by columns.
	/// </summary>
	internal class CListViewItemComparer :  IComparer 
	{
		public CListViewItemComparer()
		{
			bNum = false;
			col = 0;
			bAsc = true;
		}

		public CListViewItemComparer(int column)
		{
			bNum = false;
			col = column;
			bAsc = true;
		}

		public CListViewItemComparer(int column, bool bSortAsc)
		{
			bNum = false;
			col = column;
			bAsc = bSortAsc;
		}
		public CListViewItemComparer(int column, bool bSortAsc, bool bNumType)
		{
			col = column;
			bAsc = bSortAsc;
			bNum = bNumType;
		}
		public int Compare(object x, object y) 
		{
			int returnVal = 0;
			string strX = "", strY = "";
			ListViewItem lvX = (ListViewItem)x;
			ListViewItem lvY = (ListViewItem)y;

			// An item with fewer subitems than the column index counts as empty text.
			if(col < lvX.SubItems.Count)
				strX = lvX.SubItems[col].Text;
			if(col < lvY.SubItems.Count)
				strY = lvY.SubItems[col].Text;

			if (bNum)
			{
				int iX = 0, iY = 0;
				try
				{
					// Empty or non-numeric text counts as 0.
					if(strX.Length > 0)
						iX = int.Parse(strX);
				}
				catch{}
				try
				{
					if(strY.Length > 0)
						iY = int.Parse(strY);
				}
				catch{}

				// The difference gives the order: "5" against "12" gives -7, so 5 sorts first.
				returnVal = iX - iY;
			}
			else
			{
				// String.Compare uses the current culture's rules.
				returnVal = String.Compare(strX,strY);
			}

			if(bAsc)
				return returnVal;
			else
				return (-returnVal);
		}
		private int col;
		private bool bAsc = true;
		private bool bNum = false;	// sort by number or not.
	}
}
