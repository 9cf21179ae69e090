/*
 * A text column whose edit box can be switched off and limited to IP-style input. Both flags are
 * read when the event happens, so they may be changed after the column is built. The KeyPress
 * handler is attached once, in the constructor, to the column's TextBox.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// テキストボックス列スタイル
	/// CanEdit が false の間はセルを編集状態にしない
	/// </summary>
	public class TextColumnStyle : DataGridTextBoxColumn
	{
		private bool m_bCanEdit		= true;		//編集可否
		private bool m_bIsIPAddress	= false;	//IPアドレス列

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TextColumnStyle()
		{
			this.TextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
		}

		/// <summary>
		/// 編集可否
		/// </summary>
		public bool CanEdit
		{
			get { return m_bCanEdit; }
			set { m_bCanEdit = value; }
		}

		/// <summary>
		/// IPアドレス列(数字と「.」だけ入力できる)
		/// </summary>
		public bool IsIPAddress
		{
			get { return m_bIsIPAddress; }
			set { m_bIsIPAddress = value; }
		}

		/// <summary>
		/// セルの編集開始
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// 編集不可の場合はテキストボックスを出さない
			if(!m_bCanEdit) return;

			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
		}

		/// <summary>
		/// テキストボックスの入力制限
		/// </summary>
		private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(!m_bIsIPAddress) return;

			// 数字、「.」、制御キー(BackSpace等)以外は入力させない
			if(char.IsControl(e.KeyChar) || e.KeyChar == '.' ||
				(e.KeyChar >= '0' && e.KeyChar <= '9'))
				return;

			// Setting Handled drops the key. For example, 'a' is refused, while '1', '.' and
			// Backspace go through.
			e.Handled = true;
		}
	}
}
