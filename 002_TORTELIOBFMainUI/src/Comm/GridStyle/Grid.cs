namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// グリッドクラス
	/// </summary>
	public class Grid : System.Windows.Forms.DataGrid
	{
	}
}
