using System;
using System.Runtime.InteropServices;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// Windows API定義
	/// </summary>
	public class WinAPI
	{
		#region 定数

		// CapsLock
		public const int VK_CAPITAL = 0x14;

		// Windows message
		public const int WM_USER = 0x0400;

		// User windows message
		public const int EM_LIMITTEXT = 0x00C5;
		/// <summary>
		/// These message and style codes match the Windows header values and must not be changed.
		/// </summary>
		public const int WM_INITDIALOG = 0x0110;
		public const int WM_COMMAND = 0x0111;
		public const int CB_FINDSTRING = 0x014C;
		/// <summary>
		/// CB_FINDSTRING returns this value when no item matches.
		/// </summary>
		public const int CB_ERR = -1;
		public const int CB_INSERTSTRING = 0x014A;
		public const int CB_SETITEMDATA = 0x0151;
		public const int WM_CLOSE = 0x0010;
		/// <summary>
		/// These negative indexes select the style and extended style words for GetWindowLong and
		/// SetWindowLong.
		/// </summary>
		public const int GWL_STYLE = -16;
		public const int GWL_EXSTYLE = -20;
		public const int PBS_SMOOTH = 1;
		public const int PBS_VERTICAL = 4;
		public const int TVS_NOTOOLTIPS = 0x0080;


		#endregion
		#region 構造体・列挙体

		/// <summary>
		/// SendMessageTimeout dwFlags
		/// </summary>
		public enum SendMessageTimeoutFlags : uint
		{
			/// <summary>
			/// The flags may be combined with bitwise OR.
			/// </summary>
			SMTO_NORMAL = 0x0,
			SMTO_BLOCK = 0x1,
			SMTO_ABORTIFHUNG = 0x2,
			SMTO_NOTIMEOUTIFNOTHUNG = 0x8
		}

		#endregion
		#region DLL

		/// <summary>
		/// WindowsアプリケーションメッセージボックスAPI
		/// </summary>
		/// <param name="pText">メッセージテキスト</param>
		/// <param name="pCaption">キャプション</param>
		/// <param name="uType">ボタン/アイコン指定</param>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern int MessageBox(
			int hWnd, [MarshalAs(UnmanagedType.LPTStr)] String pText, [MarshalAs(UnmanagedType.LPTStr)] String pCaption, uint uType);

		/// <summary>
		/// メッセージ送信
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern int SendMessage(int hWnd, uint msg, int wParam, int lParam);
		/// <summary>
		/// This overload marshals lParam as a pointer to text, as messages such as CB_FINDSTRING
		/// expect.
		/// </summary>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, [MarshalAs(UnmanagedType.LPTStr)] string lParam);
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

		/// <summary>
		/// メッセージ送信(タイムアウト設定可)
		/// </summary>
		/// <param name="hWnd">メッセージを受けるウィンドウのハンドル</param>
		/// <param name="Msg">送信するメッセージ</param>
		/// <param name="wParam">メッセージ固有の追加情報</param>
		/// <param name="lParam">メッセージ固有の追加情報</param>
		/// <param name="fuFlags">送信フラグ（SendMessageTimeoutFlags 参照）</param>
		/// <param name="uTimeout">タイムアウト時間(ミリ秒)</param>
		/// <param name="lpdwResult">メッセージの結果を格納する変数へのポインタ</param>
		[DllImport("User32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, UIntPtr wParam, string lParam, SendMessageTimeoutFlags fuFlags,
			uint uTimeout, out UIntPtr lpdwResult);

		/// <summary>
		/// ウィンドウキャプションテキスト取得
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="lpWindowText"></param>
		/// <param name="nMaxCount"></param>
		/// <returns></returns>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern int GetWindowText(int hWnd, System.Text.StringBuilder lpWindowText, int nMaxCount);

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="nIDDlgItem"></param>
		/// <returns></returns>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr GetDlgItem(IntPtr hWnd, int nIDDlgItem);

		/// <summary>
		/// ウィンドウメッセージ送信
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern bool PostMessage(int hWnd, uint msg, int wParam, int lParam);

		/// <summary>
		/// ウィンドウ検索
		/// </summary>
		/// <param name="lpClassName">ターゲットクラス名</param>
		/// <param name="lpWindowName">絞込みキャプション</param>
		/// <returns>ウィンドウハンドル</returns>
		[DllImport("User32.Dll", CharSet=CharSet.Auto)]
		public static extern int FindWindow(
											[MarshalAs(UnmanagedType.LPTStr)] string lpClassName,
											[MarshalAs(UnmanagedType.LPTStr)] string lpWindowName);

		/// <summary>
		/// 子ウィンドウ検索
		/// </summary>
		/// <param name="hwndParent">親ウィンドウ</param>
		/// <param name="hwndChildAfter">ターゲットウィンドウの直前の子ウィンドウ。０＝最初から</param>
		/// <param name="lpszClass">ターゲットクラス名</param>
		/// <param name="lpszWindow">絞込みキャプション</param>
		/// <returns>ウィンドウハンドル</returns>
		[DllImport("User32.Dll", CharSet=CharSet.Auto)]
		public static extern int FindWindowEx(
												[MarshalAs(UnmanagedType.I4)] int hwndParent,
												[MarshalAs(UnmanagedType.I4)] int hwndChildAfter,
												[MarshalAs(UnmanagedType.LPTStr)] string lpszClass,
												[MarshalAs(UnmanagedType.LPTStr)] string lpszWindow);

		/// <summary>
		/// ウィンドウプロパティ取得
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		[DllImport("User32.Dll", CharSet=CharSet.Auto)]
		public static extern int GetWindowLong(
												[MarshalAs(UnmanagedType.I4)] int    hWnd,
												[MarshalAs(UnmanagedType.I4)] int    nIndex);

		/// <summary>
		/// 親ウィンドウ設定
		/// </summary>
		/// <param name="hChileWnd"></param>
		/// <param name="hWndNewParent"></param>
		/// <returns></returns>
		[DllImport("User32.Dll", CharSet=CharSet.Auto)]
		public static extern int SetParent(
											[MarshalAs(UnmanagedType.I4)] int hChileWnd,
											[MarshalAs(UnmanagedType.I4)] int hWndNewParent);

		/// <summary>
		/// 最終エラー番号
		/// </summary>
		/// <returns></returns>
		[DllImport("Kernel32.Dll", CharSet=CharSet.Auto)]
		public static extern int GetLastError( );

		/// <summary>
		/// ウィンドウプロパティ設定
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="nIndex"></param>
		/// <param name="dwNewLong"></param>
		/// <returns></returns>
		[DllImport("User32.Dll", CharSet=CharSet.Auto)]
		public static extern int SetWindowLong(
			[MarshalAs(UnmanagedType.I4)] int hWnd,
			[MarshalAs(UnmanagedType.I4)] int nIndex,
			[MarshalAs(UnmanagedType.I4)] int dwNewLong);

		/// <summary>
		/// ディレクトリ圧縮
		/// </summary>
		/// <param name="sourcePath">圧縮対象ディレクトリ</param>
		/// <param name="destPath">出力先ファイル名</param>
		/// <returns></returns>
		[DllImport("BFComm.Dll", EntryPoint="CompressDirectoryToCABA")]
		public static extern bool CompressDirectoryToCAB(
			[MarshalAs(UnmanagedType.LPStr)] string sourcePath,
			[MarshalAs(UnmanagedType.LPStr)] string destPath);

		/// <summary>
		/// ハッシュ値取得
		/// </summary>
		/// <param name="path"></param>
		/// <param name="hashValue"></param>
		/// <returns></returns>
		[DllImport("BFComm.dll")]
		public static extern bool GetHash(
			[MarshalAs(UnmanagedType.LPStr)] string path,
			[Out, MarshalAs(UnmanagedType.LPArray)] byte[] hashValue);

		/// <summary>
		/// 設定ファイル（ポリシー記録用）から情報を取得
		/// </summary>
		/// <param name="fullPath"></param>
		/// <param name="strDSNName"></param>
		/// <param name="strDBUserID"></param>
		/// <param name="strDBPassword"></param>
		/// <returns></returns>
		[DllImport("InfoWTDB.dll")]
		public static extern int InfoWTDB_GetPolicyData(
			[MarshalAs(UnmanagedType.LPStr)] string fullPath,
			[MarshalAs(UnmanagedType.LPStr)] string strDSNName,
			[MarshalAs(UnmanagedType.LPStr)] string strDBUserID,
			[MarshalAs(UnmanagedType.LPStr)] string strDBPassword);

		/// <summary>
		/// テーブルの削除
		/// </summary>
		/// <param name="strDSNName"></param>
		/// <param name="strDBUserID"></param>
		/// <param name="strDBPassword"></param>
		/// <returns></returns>
		[DllImport("InfoWTDB.dll")]
		public static extern int InfoWTDB_DropTable(
			[MarshalAs(UnmanagedType.LPStr)] string strDSNName,
			[MarshalAs(UnmanagedType.LPStr)] string strDBUserID,
			[MarshalAs(UnmanagedType.LPStr)] string strDBPassword);

		/// <summary>
		/// テーブルを作成する
		/// </summary>
		/// <param name="strDSNName"></param>
		/// <param name="strDBUserID"></param>
		/// <param name="strDBPassword"></param>
		/// <returns></returns>
		[DllImport("InfoWTDB.dll")]
		public static extern int InfoWTDB_CreateTable(
			[MarshalAs(UnmanagedType.LPStr)] string strDSNName,
			[MarshalAs(UnmanagedType.LPStr)] string strDBUserID,
			[MarshalAs(UnmanagedType.LPStr)] string strDBPassword);

		/// <summary>
		/// ６４４以上の場合、前面表示の指定は失敗するので、
		/// 　前面表示の指定が失敗した場合、このプログラムで前面表示を行う
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="fAltTab"></param>
		[DllImport("user32.dll")] 
		public static extern void  SwitchToThisWindow(IntPtr   handle,bool fAltTab ); 

		/// <summary>
		/// 仮想キー状態取得
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport("user32.dll",
			 ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)] 
		public static extern  short GetKeyState(
			int keyCode); 

		#endregion
		#region Method

		/// <summary>
		/// A null class name matches a window of any class that has this caption.
		/// </summary>
		public static int FindWindow(string lpWindowName)
		{return FindWindow(null, lpWindowName);}
		/// <summary>
		/// Passing 0 for hwndChildAfter starts at the first child, and a null caption matches any
		/// caption.
		/// </summary>
		public static int FindWindowEx(int hwndParent, string lpszClass)
		{return FindWindowEx(hwndParent, 0, lpszClass, null);}

		#endregion

	}

	/// <summary>
	/// リストビュー項目(LVM_GETITEM 用)
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LVITEM
	{
		public int		mask;
		public int		iItem;
		public int		iSubItem;
		public int		state;
		public int		stateMask;
		public IntPtr	pszText;
		public int		cchTextMax;
		public int		iImage;
		public int		lParam;
	}

	/// <summary>
	/// リストビュー状態変更通知(WM_NOTIFY の lParam、NMHDR を展開したもの)
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NMLVODSTATECHANGE
	{
		public IntPtr	hwndFrom;
		public IntPtr	idFrom;
		public int		code;
		public int		iItem;
		public int		iSubItem;
		public int		uNewState;
		public int		uOldState;
	}
}
