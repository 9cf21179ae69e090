namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// 項目選択変更イベントハンドラ
	/// </summary>
	/// <param name="nSelectedCount">選択している項目数</param>
	public delegate void SelectionChangeHandler( int nSelectedCount );
}
