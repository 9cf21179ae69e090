// Stand-in for Microsoft.VisualBasic.Compatibility.VB6.DriveListBox (Microsoft.VisualBasic.Compatibility.dll),
// which Mono does not have. Only what OrgImport and OrgExport use: the list of drives and Drive. On Linux the
// drives are the mounted file systems (their mount points).
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	/// <summary>
	/// ﾄﾞﾗｲﾌﾞ一覧。作成時にｶﾚﾝﾄﾃﾞｨﾚｸﾄﾘのﾄﾞﾗｲﾌﾞを選択しておく。
	/// </summary>
	public class DriveListBox : ComboBox
	{
		public DriveListBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;

			string strCurrent = Directory.GetCurrentDirectory();
			int nSelect = -1;
			int nLength = -1;
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				int nIndex = Items.Add(drive.Name);
				// ｶﾚﾝﾄﾃﾞｨﾚｸﾄﾘを含む一番深いﾏｳﾝﾄﾎﾟｲﾝﾄ
				if (IsUnder(strCurrent, drive.Name) && drive.Name.Length > nLength)
				{
					nSelect = nIndex;
					nLength = drive.Name.Length;
				}
			}
			SelectedIndex = nSelect;
		}

		/// <summary>
		/// 選択中のﾄﾞﾗｲﾌﾞ(ﾏｳﾝﾄﾎﾟｲﾝﾄ)
		/// </summary>
		public string Drive
		{
			get { return (SelectedIndex < 0) ? "" : (string)Items[SelectedIndex]; }
		}

		private static bool IsUnder(string strDir, string strMount)
		{
			string strTop = strMount.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return (strDir + Path.DirectorySeparatorChar).StartsWith(strTop, StringComparison.Ordinal);
		}
	}
}
