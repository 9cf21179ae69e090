using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// アイコンファイルを扱うユーティリティ
	/// </summary>
	public class IconHandler
	{
		/// <summary>
		/// RCアイコンファイル名定義
		/// </summary>
		public static string SB_ICON_FILE = "SBResource.dll";
		
		/// <summary>
		/// SBアイコンリソース
		/// </summary>
		public enum SB_ICON_ID
		{
			/// <summary>
			/// These values are resource IDs inside SB_ICON_FILE. The same names carry different
			/// numbers in BF_ICON_ID.
			/// </summary>
			IDI_TASKTRAY    = 101,
			IDI_COMPANY     = 103,
			IDI_COMPLETION  = 104,
			IDI_COMPUTER    = 105,
			IDI_DEPARTMENT  = 106,
			IDI_HELP        = 108,
			IDI_HISTORY     = 109,
			IDI_REPORT      = 110,
			IDI_SB_PRODUCT  = 111,
			IDI_START       = 112,
			IDI_STOP        = 113,
			IDI_CANCEL      = 114,
			IDI_PAUSE       = 115,
			IDI_ROOT        = 116	
		};

		/// <summary>
		/// BFアイコンファイル名定義
		/// </summary>
		public static string BF_ICON_FILE = "BFResource.dll";
		
		/// <summary>
		/// BFアイコンリソース
		/// </summary>
		public enum BF_ICON_ID
		{
			/// <summary>
			/// Values must match the icon resource IDs in BF_ICON_FILE. Number 121 is not listed.
			/// </summary>
			IDI_USER			=	101,	// ユーザ
			IDI_BF_ROOT			=	103,	// BF起動/新規作成/BiindowsFinderタスクトレイ
			IDI_CANCEL			=	104,	// キャンセル
			IDI_CLASS			=	105,	// クラス
			IDI_COMPANY			=	106,	// 会社
			IDI_COMPLETION		=	107,	// 取得完了
			IDI_COMPUTER		=	108,	// コンピュータ
			IDI_CSV				=	109,	// CSV出力
			IDI_DELETE			=	110,	// 削除
			IDI_DEPARTMENT		=	111,	// 部署
			IDI_DOWN			=	112,	// 下へ
			IDI_ENDPAGE			=	113,	// 最終ページ
			IDI_FIRSTPAGE		=	114,	// 先頭ページ
			IDI_FOLDERCHOICE	=	115,	// フォルダ選択
			IDI_INCOMPLETION	=	116,	// 未取得/メニュー図＋操作ガイド
			IDI_NEW				=	117,	// 新規作成
			IDI_TEMP			=	118,	// 仮PC取得中
			IDI_BF_PRODUCT		=	119,	// インストーラー/メニュー図/ヘルプ
			IDI_UPDATE			=	120,	// 更新
			IDI_PREVIOUSPAGE	=	122,	// 前ページ
			IDI_PROGRAMFILES	=	123,	// Program Filesフォルダ
			IDI_ROOT			=	124,	// 組織ツリー
			IDI_SENDFILE		=	125,	// 取り出し
			IDI_SYSTEMDRIVE		=	126,	// システムドライブルート
			IDI_SYSTEMROOT		=	127,	// システムルート
			IDI_POLICY			=	128,	// 取得したポリシー
			IDI_TEMPORARYPOL	=	129,	// 未取得のポリシー
			IDI_UP				=	130,	// 上へ
			IDI_NEXTPAGE		=	131,	// 次ページ
			IDI_PROPERTY		=	132,	// プロパティ
			IDI_SEARCH			=	133		// 検索結果
		};

		/// <summary>
		/// dllmain読み込み
		/// </summary>
		/// <param name="pszPath"></param>
		/// <returns></returns>
		[DllImport( "Kernel32.dll" )]
		private static extern IntPtr LoadLibrary(string pszPath);
		
		/// <summary>
		/// アイコン読み込み
		/// </summary>
		/// <param name="hinstance"></param>
		/// <param name="lpIconName"></param>
		/// <returns></returns>
		[DllImport( "User32.dll" )]
		private static extern IntPtr LoadIcon(IntPtr hinstance, IntPtr lpIconName);
		
		/// <summary>
		/// dllmainのハンドル
		/// </summary>
		private IntPtr m_hInstance;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="Filename"></param>
		public IconHandler( string Filename )
		{
			// LoadLibrary returns zero on failure. The getters then return null instead of
			// throwing. This class never frees the library.
			m_hInstance = LoadLibrary( Filename );
		}

		/// <summary>
		/// アイコン取得
		/// </summary>
		/// <param name="lpIconName"></param>
		/// <returns></returns>
		public Icon IconsFromFile( IntPtr lpIconName )
		{
			if(m_hInstance != IntPtr.Zero)
			{
				// The integer resource ID is passed as a pointer value instead of a name string.
				IntPtr hIcon = LoadIcon( m_hInstance, lpIconName );
				if( hIcon != IntPtr.Zero )
				{
					// An Icon made by FromHandle does not take ownership of the native handle.
					Icon pIcon = Icon.FromHandle( hIcon );
					return pIcon;
				}
			}
			return null;
		}

		/// <summary>
		/// アイコンからImage生成
		/// </summary>
		/// <param name="lpIconName"></param>
		/// <param name="imgSize"></param>
		/// <returns></returns>
		public Image ImagesFromFile( IntPtr lpIconName, Size imgSize )
		{
			if(m_hInstance != IntPtr.Zero)
			{
				IntPtr hIcon = LoadIcon( m_hInstance, lpIconName );
				if( hIcon != IntPtr.Zero )
				{
					Icon pIcon = Icon.FromHandle( hIcon ); 
					ImageList imgList = new ImageList();

					// The ImageList renders the icon at imgSize. The returned Image is a copy at
					// that size.
					imgList.ImageSize = imgSize;
					imgList.Images.Add( pIcon );
					return imgList.Images[0];
				}
			}
			return null;
		}
		
	}
}
