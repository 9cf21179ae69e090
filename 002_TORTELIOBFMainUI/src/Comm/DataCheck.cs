/*
 * Static checks for values typed into forms: an IP address matched against four dotted groups of 0
 * to 255, a byte count in the Japanese code page used for database field widths, and character
 * rules for mail addresses, account names, computer or domain names and group names. The checks
 * share only constants and can be called in any order. Each check returns false for null, while
 * the byte count returns 0.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// 入力データチェッククラス
	/// </summary>
	public class DataCheck
	{
		#region 定数

		// バイト数を数える文字コード(日本語 Shift-JIS)
		private const int CODEPAGE_JP = 932;

		// IPアドレスの正規表現パターン(0～255 を４つ)
		private const string PATTERN_IPADDR =
			@"^([0-9]{1,2}|[01][0-9][0-9]|2[0-4][0-9]|25[0-5])\." +
			@"([0-9]{1,2}|[01][0-9][0-9]|2[0-4][0-9]|25[0-5])\." +
			@"([0-9]{1,2}|[01][0-9][0-9]|2[0-4][0-9]|25[0-5])\." +
			@"([0-9]{1,2}|[01][0-9][0-9]|2[0-4][0-9]|25[0-5])$";

		// コンピュータ名・ドメイン名に使える文字(半角英数字、ハイフン、アンダーバー、ピリオド)
		private const string PATTERN_DOMAIN = @"^[A-Za-z0-9_\-\.]+$";

		// グループ名(会社・部署・クラス)に使えない文字
		private static readonly char[] GROUPNAME_INVALID = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

		#endregion

		#region Method

		/// <summary>
		/// IPアドレスの形式チェック
		/// </summary>
		/// <param name="strAddr">IPアドレス文字列</param>
		/// <returns>正しい形式ならtrue</returns>
		public static bool CheckIPAddr(string strAddr)
		{
			if(strAddr == null) return false;
			return Regex.IsMatch(strAddr, PATTERN_IPADDR);
		}

		/// <summary>
		/// 文字列のバイト数を取得する
		/// </summary>
		/// <param name="strInput">文字列</param>
		/// <returns>バイト数</returns>
		public static int GetByteLength(string strInput)
		{
			try
			{
				// DBの桁数は日本語のANSIコードページ(Shift-JIS)のバイト数で数える。
				// 全角文字は２バイト、半角文字は１バイトになる。
				return Encoding.GetEncoding(CODEPAGE_JP).GetByteCount(strInput);
			}
			catch
			{
				// Any exception from getting the encoding or counting, such as a null string,
				// gives 0. Example: "aあ" counts 3.
				return 0;
			}
		}

		/// <summary>
		/// メールアドレスの形式チェック
		/// </summary>
		/// <param name="strMailAddr">メールアドレス</param>
		/// <returns>正しい形式ならtrue</returns>
		public static bool CheckMailAddr(string strMailAddr)
		{
			if(strMailAddr == null) return false;

			// [@]が存在しない場合はエラー
			int nAtMark = strMailAddr.IndexOf('@');
			if(nAtMark == -1) return false;

			// [@]が複数存在する場合はエラー
			if(strMailAddr.IndexOf('@', nAtMark + 1) != -1) return false;

			// [@]から始まる、[@]で終わる場合はエラー
			if(strMailAddr.StartsWith("@") || strMailAddr.EndsWith("@")) return false;

			// Only the @ rule is checked: "a@b" passes, while "a@b@c", "@b" and "a@" fail. Dots
			// and the domain part are not examined.
			return true;
		}

		/// <summary>
		/// アカウント名の形式チェック
		/// </summary>
		/// <param name="strAccount">アカウント名</param>
		/// <returns>半角の英数字・記号だけならtrue</returns>
		public static bool CheckAccountName(string strAccount)
		{
			if(strAccount == null) return false;

			// 空白、全角文字、制御文字はエラー
			foreach(char c in strAccount)
			{
				// '!' to '~' is printable ASCII without the space. An empty string passes because
				// the loop never runs.
				if(c < '!' || c > '~') return false;
			}
			return true;
		}

		/// <summary>
		/// コンピュータ名・ドメイン名の形式チェック
		/// </summary>
		/// <param name="strName">コンピュータ名またはドメイン名</param>
		/// <returns>正しい形式ならtrue</returns>
		public static bool CheckDomain(string strName)
		{
			if(strName == null) return false;
			// The + needs at least one character, so an empty name fails, unlike CheckAccountName.
			return Regex.IsMatch(strName, PATTERN_DOMAIN);
		}

		/// <summary>
		/// グループ名(会社・部署・クラス)の文字チェック
		/// </summary>
		/// <param name="strName">グループ名</param>
		/// <returns>使えない文字を含まなければtrue</returns>
		public static bool CheckGroupName(string strName)
		{
			// Null fails, but an empty name passes because it contains none of GROUPNAME_INVALID.
			if(strName == null) return false;

			// 「\」は組織パスの区切り文字なので使えない
			return strName.IndexOfAny(GROUPNAME_INVALID) == -1;
		}

		#endregion
	}
}
