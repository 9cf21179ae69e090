namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// グリッドのソートオプション
	/// 初期値(new しない状態)はソートなし
	/// </summary>
	public struct SortStyle
	{
		/// <summary>
		/// The default value is all zero: CanSort false, Column 0, AscOrDesc false.
		/// </summary>
		public bool	CanSort;	//ソート中(ソートマークを描画する)
		public int	Column;		//ソート列
		public bool	AscOrDesc;	//true:昇順 false:降順
		public int	X;			//ソートマーク描画位置X
		public int	Y;			//ソートマーク描画位置Y
	}
}
