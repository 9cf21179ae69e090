// Stand-in for Microsoft.VisualBasic.Compatibility.VB6.DirListBox (Microsoft.VisualBasic.Compatibility.dll),
// which Mono does not have. Only what OrgImport and OrgExport use: the list of folders and its Path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	/// <summary>
	/// ﾌｫﾙﾀﾞ一覧。上から現在のﾌｫﾙﾀﾞまでの各階層、その下にｻﾌﾞﾌｫﾙﾀﾞを並べる。
	/// ﾀﾞﾌﾞﾙｸﾘｯｸしたﾌｫﾙﾀﾞに移る(ｸﾘｯｸだけでは Path は変わらない)。
	/// </summary>
	public class DirListBox : ListBox
	{
		private string strPath;
		private List<string> alFolders = new List<string>();

		public DirListBox()
		{
			// VB6 と同じく、初期値はｶﾚﾝﾄﾃﾞｨﾚｸﾄﾘ
			this.Path = Directory.GetCurrentDirectory();
		}

		/// <summary>
		/// 現在のﾌｫﾙﾀﾞ(末尾に区切り文字を付けない。ﾙｰﾄだけは "/")。存在しないﾌｫﾙﾀﾞは例外。
		/// </summary>
		public string Path
		{
			get { return strPath; }
			set
			{
				string strFull = System.IO.Path.GetFullPath(value);
				if (!Directory.Exists(strFull))
				{
					throw new DirectoryNotFoundException("パスが見つかりません。[" + value + "]");
				}
				string[] astrSub = Directory.GetDirectories(strFull);
				Array.Sort(astrSub, StringComparer.Ordinal);

				string strRoot = System.IO.Path.GetPathRoot(strFull);
				if (strFull.Length > strRoot.Length)
				{
					strFull = strFull.TrimEnd(System.IO.Path.DirectorySeparatorChar);
				}

				// 上位の階層(ﾙｰﾄから現在のﾌｫﾙﾀﾞまで)
				List<string> alUpper = new List<string>();
				for (string strDir = strFull; strDir != null; strDir = System.IO.Path.GetDirectoryName(strDir))
				{
					alUpper.Insert(0, strDir);
				}

				BeginUpdate();
				Items.Clear();
				alFolders.Clear();
				for (int i = 0; i < alUpper.Count; i++)
				{
					string strName = (i == 0) ? alUpper[i] : System.IO.Path.GetFileName(alUpper[i]);
					Items.Add(new string(' ', i * 2) + strName);
					alFolders.Add(alUpper[i]);
				}
				foreach (string strSub in astrSub)
				{
					Items.Add(new string(' ', alUpper.Count * 2) + System.IO.Path.GetFileName(strSub));
					alFolders.Add(strSub);
				}
				EndUpdate();

				strPath = strFull;
				// Selects the current folder's own row, whose index is the number of folders above
				// it (root first), unlike the VB6 control, where the current folder's ListIndex is
				// -1 and the folders above it are negative.
				SelectedIndex = alUpper.Count - 1;
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (SelectedIndex < 0)
			{
				return;
			}
			try
			{
				this.Path = alFolders[SelectedIndex];
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
