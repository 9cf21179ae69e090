namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// リソースメッセージ取得クラス
	/// </summary>
	public class CResMessage
	{
		/// <summary>
		/// リソースからメッセージを取得する
		/// </summary>
		/// <param name="strKey">メッセージキー</param>
		/// <returns>メッセージ(見つからない場合は"")</returns>
		public static string GetResMessage(string strKey)
		{
			return Common.GetResourceString(strKey);
		}
	}
}
