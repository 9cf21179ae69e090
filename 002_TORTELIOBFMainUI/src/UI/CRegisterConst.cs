/*
 * Holds the main window's saved layout in public fields and moves it to and from the registry
 * through CAccessReg. The constructor stores the list view's column collection. ReadRegistry
 * overwrites every field with the stored value or its default and writes saved widths straight
 * into those columns. WriteRegistry stores the fields plus the columns' current widths. Window
 * values go under PATH, while sort settings and per-column widths go under the COLUMN subkey.
 * Callers copy the form's state into the fields before WriteRegistry and apply the fields after
 * ReadRegistry.
 */
using System;
using System.Windows.Forms;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI.UI
{
	/// <summary>
	/// メイン画面の状態(位置・サイズ、ツリー幅、列幅、ソート、最後に選択したノード)を
	/// レジストリ HKLM\SOFTWARE\TORTELIO\BarrierFrame\UI\Main に読み書きするクラス
	/// </summary>
	public class CRegisterConst
	{
		#region 定数

		public const string PATH			= @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\";
		public const string PATH_COLUMN		= @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\COLUMN\";

		public const string KEY_CURRENTPATH	= "CurrentPath";
		public const string KEY_TYPE		= "Type";
		public const string KEY_WIDTH		= "Width";
		public const string KEY_HEIGHT		= "Height";
		public const string KEY_TREEWIDTH	= "TreeWidth";
		public const string KEY_STATE		= "state";
		public const string KEY_TOP			= "Top";
		public const string KEY_LEFT		= "Left";
		public const string KEY_SORT		= "Sort";
		public const string KEY_ORDER		= "Order";

		public const string CURRENTPATH_DEFAULT	= "";
		public const int TYPE_DEFAULT		= 0;
		// 既定値は画面設計のツリー幅と、設計の配置(Mono はフォントに合わせて約1.2倍にする)で
		// 検索パネルとステータスバーの文字が収まる画面の大きさ
		public const int WIDTH_DEFAULT		= 1024;
		public const int HEIGHT_DEFAULT		= 720;
		public const int TREEWIDTH_DEFAULT	= 416;
		public const int STATE_DEFAULT		= 0;
		public const int TOP_DEFAULT		= 0;
		public const int LEFT_DEFAULT		= 0;
		public const int SORT_DEFAULT		= 0;
		public const int ORDER_DEFAULT		= 0;

		// ソート順(0:指定なし＝昇順 1:昇順 2:降順)
		private const int ORDER_ASC			= 1;
		private const int ORDER_DESC		= 2;

		#endregion

		#region メンバ

		/// <summary>
		/// Fields start at the defaults, so a WriteRegistry before any ReadRegistry stores the
		/// default layout.
		/// </summary>
		public int		TreeWidth	= TREEWIDTH_DEFAULT;	//ツリーの幅
		public int		Width		= WIDTH_DEFAULT;		//画面の幅
		public int		Height		= HEIGHT_DEFAULT;		//画面の高さ
		public int		Left		= LEFT_DEFAULT;			//画面の左位置
		public int		Top			= TOP_DEFAULT;			//画面の上位置
		public int		nState		= STATE_DEFAULT;		//画面の状態(FormWindowState)
		public int		nSortCol	= SORT_DEFAULT;			//ソート列
		public bool		bOrderASC	= true;					//昇順
		public string	strNodeUID	= CURRENTPATH_DEFAULT;	//最後に選択したノードのUID
		public int		nNodeType	= TYPE_DEFAULT;			//最後に選択したノードの種類(CGroupTree.NODE_TYPE)

		// リストビューの列
		private ListView.ColumnHeaderCollection m_columns;

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="columns">リストビューの列</param>
		public CRegisterConst(ListView.ColumnHeaderCollection columns)
		{
			// May be null; both methods then stop just before the column width loops.
			m_columns = columns;
		}

		/// <summary>
		/// レジストリから読み込み、列幅を列に設定する
		/// </summary>
		public void ReadRegistry()
		{
			TreeWidth	= CAccessReg.GetRegistryValueEx(PATH, KEY_TREEWIDTH, TREEWIDTH_DEFAULT);
			Width		= CAccessReg.GetRegistryValueEx(PATH, KEY_WIDTH, WIDTH_DEFAULT);
			Height		= CAccessReg.GetRegistryValueEx(PATH, KEY_HEIGHT, HEIGHT_DEFAULT);
			Left		= CAccessReg.GetRegistryValueEx(PATH, KEY_LEFT, LEFT_DEFAULT);
			Top			= CAccessReg.GetRegistryValueEx(PATH, KEY_TOP, TOP_DEFAULT);
			nState		= CAccessReg.GetRegistryValueEx(PATH, KEY_STATE, STATE_DEFAULT);
			strNodeUID	= CAccessReg.GetRegistryValueEx(PATH, KEY_CURRENTPATH, CURRENTPATH_DEFAULT);
			nNodeType	= CAccessReg.GetRegistryValueEx(PATH, KEY_TYPE, TYPE_DEFAULT);

			nSortCol	= CAccessReg.GetRegistryValueEx(PATH_COLUMN, KEY_SORT, SORT_DEFAULT);
			// Only a stored 2 means descending; 0 (nothing saved), 1 or any other number gives
			// ascending.
			bOrderASC	= CAccessReg.GetRegistryValueEx(PATH_COLUMN, KEY_ORDER, ORDER_DEFAULT) != ORDER_DESC;

			// 列幅(値名は列番号、未保存の列は今の幅のまま)
			if(m_columns == null) return;
			// Widths are matched by column position, so value "2" always goes to the third column,
			// whatever its header.
			for(int i = 0;i < m_columns.Count;i++)
			{
				m_columns[i].Width = CAccessReg.GetRegistryValueEx(PATH_COLUMN, i.ToString(), m_columns[i].Width);
			}
		}

		/// <summary>
		/// レジストリに書き込む(列幅は列から取得する)
		/// </summary>
		public void WriteRegistry()
		{
			CAccessReg.SetRegistryValueEx(PATH, KEY_TREEWIDTH, TreeWidth);
			CAccessReg.SetRegistryValueEx(PATH, KEY_WIDTH, Width);
			CAccessReg.SetRegistryValueEx(PATH, KEY_HEIGHT, Height);
			CAccessReg.SetRegistryValueEx(PATH, KEY_LEFT, Left);
			CAccessReg.SetRegistryValueEx(PATH, KEY_TOP, Top);
			CAccessReg.SetRegistryValueEx(PATH, KEY_STATE, nState);
			// A null UID is saved as an empty string rather than passed on.
			CAccessReg.SetRegistryValueEx(PATH, KEY_CURRENTPATH, strNodeUID == null ? CURRENTPATH_DEFAULT : strNodeUID);
			CAccessReg.SetRegistryValueEx(PATH, KEY_TYPE, nNodeType);

			CAccessReg.SetRegistryValueEx(PATH_COLUMN, KEY_SORT, nSortCol);
			// Always writes 1 or 2, never the default 0, so a saved order is explicit.
			CAccessReg.SetRegistryValueEx(PATH_COLUMN, KEY_ORDER, bOrderASC ? ORDER_ASC : ORDER_DESC);

			if(m_columns == null) return;
			for(int i = 0;i < m_columns.Count;i++)
			{
				// Widths come from the live columns, so a width the user dragged is saved without
				// first being copied into a field.
				CAccessReg.SetRegistryValueEx(PATH_COLUMN, i.ToString(), m_columns[i].Width);
			}
		}
	}
}
