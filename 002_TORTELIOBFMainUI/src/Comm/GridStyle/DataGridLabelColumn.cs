using System.Drawing;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// ラベル列スタイル(表示のみ、編集状態にならない)
	/// </summary>
	public class DataGridLabelColumn : DataGridTextBoxColumn
	{
		/// <summary>
		/// セルの編集開始(何もしない)
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
		}
	}
}
