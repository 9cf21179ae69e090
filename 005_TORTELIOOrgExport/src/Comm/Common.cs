/*
 * Holds shared helpers that read strings and images from the assembly's embedded resource set,
 * quote text for CSV output and show error dialogs titled with a resource string. Each lookup
 * builds a new ResourceManager into one shared static field before reading.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace TORTELIO.OrgExport.Comm
{
	/// <summary>
	/// 共通処理クラス
	/// </summary>
	public class Common
	{
		


		/// <summary>
		/// Every lookup call reassigns this, so it keeps no state between calls.
		/// </summary>
		private static System.Resources.ResourceManager myManager;

		//**************************************************
		// リソース文字列取得
		//**************************************************
		/// <summary>
		/// 文字列リソースファイルから対象文字列を取得する
		/// </summary>
		/// <param name="strKey">文字列リソースファイルの検索キー文字列</param>
		/// <returns>リソースファイルからの対象文字列</returns>
		public static string GetResourceString(string strKey)
		{
			string strWk = "";
			try
			{
				myManager = new ResourceManager("TORTELIO.OrgExport.res.OrgExport", Assembly.GetExecutingAssembly());

				strWk = myManager.GetString(strKey);
			}
			catch(System.Exception ex)
			{
				string s = ex.Message;

				strWk = "";
			}
			// A missing key makes GetString return null, and any exception sets empty, so callers
			// always get a non-null string.
			if( null == strWk)
			{
				strWk = "";
			}
			return strWk;
		}

		//**************************************************
		// リソースアイコン取得
		//**************************************************
		public static System.Drawing.Image GetResourceIcon(string strIcon)
		{
			myManager = new ResourceManager("TORTELIO.OrgExport.res.OrgExport", Assembly.GetExecutingAssembly());
			// Unlike the string lookup, failures here are not caught, and a resource that is not
			// an image makes the cast throw.
			return (System.Drawing.Image)myManager.GetObject(strIcon);
		}
		
		 /// <summary>
        /// CSVファイル出力用に文字列をダブルクォーテーションで囲む
        /// </summary>
        /// <param name="strInput">
        ///     CSVファイル出力対象の文字列
        /// </param>
        /// <returns>values</returns>

        public static string SetCSVField(string strInput)
		{
            try
			{
				//ダブルクォーテーションを２つに変換してからダブルクォーテーションで文字列を挟む
				// "abc"def -> "abc""def"
				string strOutput = "";
				// For example, a"b becomes "a""b". A null input throws here and is rethrown.
				strOutput = @"""" + strInput.Replace("\"","\"\"") + @"""";
				
				return strOutput;
			}
            catch (Exception e)
            {
				throw e;
            }
		}

		//エラーメッセージボックス
		public static void ShowErrorMsg(IWin32Window owner, string strMsg)
		{
			System.Windows.Forms.MessageBox.Show(owner, strMsg
					,Common.GetResourceString("MES_COMM_TITLE")
					,System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Error);
		}
		

	}
}
