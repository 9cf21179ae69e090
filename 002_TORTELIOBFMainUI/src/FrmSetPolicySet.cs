/*
 * Dialog that loads policy sets and their per-product policy file lists from the database, lets
 * the user add, rename and delete sets and tick files per product, and writes everything back in
 * one transaction on OK. The constructor calls ShowPolicySet, which fills the product combo and
 * the set list with POLICYSET_INFO objects. Selecting a set or a product calls ShowPolicyFiles,
 * which rebuilds the checked list from the product's definition folder. Ticks are written straight
 * into the selected set's hshFiles, while bFilling mutes that during a rebuild. Deletions wait in
 * alDeletedID until btnOK_Click; Cancel writes nothing.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.Odbc;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// ﾎﾟﾘｼｰｾｯﾄの編集ﾌｫｰﾑ
	/// </summary>
	public class FrmSetPolicySet : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used both as TextBox.MaxLength (characters) and in CheckName's byte-length test, so a
		/// multibyte name can fit the box yet still be rejected by CheckName.
		/// </summary>
		private const int MAXLENGTH_POLICYSETNAME	= 64;		//ﾎﾟﾘｼｰｾｯﾄ名の文字数
		/// <summary>
		/// CheckName rejects this name, compared case-insensitively, for any set.
		/// </summary>
		private const string POLICYSET_NOTSET		= "未構成";	//予約されたﾎﾟﾘｼｰｾｯﾄ名
		/// <summary>
		/// Joins file names inside one hshFiles value and one FILE_NAME column, e.g. "a;b".
		/// </summary>
		private const char FILE_SEPARATOR			= ';';		//ﾎﾟﾘｼｰﾌｧｲﾙ名の区切り

		#region    Windows フォーム デザイナ生成のコード 
		private System.Windows.Forms.Label  lblName;
		private System.Windows.Forms.TextBox  	txtName;
		private System.Windows.Forms.Label  lblPolicySet;
		private System.Windows.Forms.ListBox  	lstPolicySet;
		private System.Windows.Forms.Button  	btnAdd;
		private System.Windows.Forms.Button  	btnRename;
		private System.Windows.Forms.Button  	btnDelete;
		private System.Windows.Forms.Label  lblProduct;
		private System.Windows.Forms.ComboBox  	cmbProduct;
		private System.Windows.Forms.Label  lblFiles;
		private System.Windows.Forms.CheckedListBox  	clbFiles;
		private System.Windows.Forms.Button  	btnOK;
		private System.Windows.Forms.Button  	btnCancel;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄ情報
		/// </summary>
		private class POLICYSET_INFO
		{
			/// <summary>
			/// null marks a set not yet inserted; btnOK_Click inserts it and fills in the ID, and
			/// btnDelete_Click records only non-null IDs.
			/// </summary>
			public string strID = null;							//POLICYSET_ID(新規はnull)
			public string strName = "";							//POLICYSET_NAME
			/// <summary>
			/// Keys are int product IDs; a product with no ticked file has no entry at all.
			/// </summary>
			public Hashtable hshFiles = new Hashtable();		//製品ID→ﾎﾟﾘｼｰﾌｧｲﾙ名(';'区切り)

			/// <summary>
			/// ListBox shows items through ToString, which is why btnRename_Click must reassign the
			/// item to refresh its text.
			/// </summary>
			public override string ToString()
			{
				return strName;
			}
		}

		/// <summary>
		/// Rows for these IDs are removed from both tables only when OK succeeds.
		/// </summary>
		private ArrayList alDeletedID = new ArrayList();		//削除したﾎﾟﾘｼｰｾｯﾄのID
		/// <summary>
		/// Filled in the same order as cmbProduct, so cmbProduct.SelectedIndex indexes this list
		/// directly.
		/// </summary>
		private ArrayList alProducts = null;					//製品情報(CProfile.PRODUCT_INFO)
		/// <summary>
		/// True while ShowPolicyFiles repopulates clbFiles, so clbFiles_ItemCheck leaves hshFiles
		/// untouched during the rebuild.
		/// </summary>
		private bool bFilling = false;							//ﾌｧｲﾙ一覧の作成中

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌｫｰﾑの初期化
		/// </summary>
		public FrmSetPolicySet()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
			this.Icon = iconHandler.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_POLICY);

			// Must follow InitializeComponent because it fills the controls and sets selections,
			// which fire their handlers.
			ShowPolicySet();
		}
		#endregion

		#region 使用ﾘｿｰｽのｸﾘｱ 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region ﾌｫｰﾑｽﾃﾞｻﾞｲﾅｻﾎﾟｰﾄに必要なﾒｿｯﾄﾞ 
		/// <summary>
		/// Windows フォーム デザイナでサポートされている初期化
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblPolicySet = new System.Windows.Forms.Label();
			this.lstPolicySet = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.lblProduct = new System.Windows.Forms.Label();
			this.cmbProduct = new System.Windows.Forms.ComboBox();
			this.lblFiles = new System.Windows.Forms.Label();
			this.clbFiles = new System.Windows.Forms.CheckedListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(9, 13);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(104, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "ポリシーセット名(&N):";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(120, 9);
			this.txtName.MaxLength = MAXLENGTH_POLICYSETNAME;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(168, 19);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// lblPolicySet
			// 
			this.lblPolicySet.Location = new System.Drawing.Point(9, 40);
			this.lblPolicySet.Name = "lblPolicySet";
			this.lblPolicySet.Size = new System.Drawing.Size(104, 16);
			this.lblPolicySet.TabIndex = 2;
			this.lblPolicySet.Text = "ポリシーセット(&L):";
			// 
			// lstPolicySet
			// 
			this.lstPolicySet.ItemHeight = 12;
			this.lstPolicySet.Location = new System.Drawing.Point(9, 58);
			this.lstPolicySet.Name = "lstPolicySet";
			this.lstPolicySet.Size = new System.Drawing.Size(279, 196);
			this.lstPolicySet.TabIndex = 3;
			this.lstPolicySet.SelectedIndexChanged += new System.EventHandler(this.lstPolicySet_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(296, 58);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(88, 23);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "追加(&A)";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRename
			// 
			this.btnRename.Enabled = false;
			this.btnRename.Location = new System.Drawing.Point(296, 87);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(88, 23);
			this.btnRename.TabIndex = 5;
			this.btnRename.Text = "名前の変更(&R)";
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(296, 116);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(88, 23);
			this.btnDelete.TabIndex = 6;
			this.btnDelete.Text = "削除(&D)";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// lblProduct
			// 
			this.lblProduct.Location = new System.Drawing.Point(400, 13);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(56, 16);
			this.lblProduct.TabIndex = 7;
			this.lblProduct.Text = "製品(&P):";
			// 
			// cmbProduct
			// 
			this.cmbProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProduct.Location = new System.Drawing.Point(464, 9);
			this.cmbProduct.Name = "cmbProduct";
			this.cmbProduct.Size = new System.Drawing.Size(184, 20);
			this.cmbProduct.TabIndex = 8;
			this.cmbProduct.SelectedIndexChanged += new System.EventHandler(this.cmbProduct_SelectedIndexChanged);
			// 
			// lblFiles
			// 
			this.lblFiles.Location = new System.Drawing.Point(400, 40);
			this.lblFiles.Name = "lblFiles";
			this.lblFiles.Size = new System.Drawing.Size(120, 16);
			this.lblFiles.TabIndex = 9;
			this.lblFiles.Text = "ポリシーファイル(&F):";
			// 
			// clbFiles
			// 
			this.clbFiles.CheckOnClick = true;
			this.clbFiles.Enabled = false;
			this.clbFiles.Location = new System.Drawing.Point(400, 58);
			this.clbFiles.Name = "clbFiles";
			this.clbFiles.Size = new System.Drawing.Size(248, 196);
			this.clbFiles.TabIndex = 10;
			this.clbFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbFiles_ItemCheck);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(466, 266);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(560, 266);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmSetPolicySet
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(658, 298);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.clbFiles);
			this.Controls.Add(this.lblFiles);
			this.Controls.Add(this.cmbProduct);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lstPolicySet);
			this.Controls.Add(this.lblPolicySet);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetPolicySet";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ポリシーセットの編集";
			this.ResumeLayout(false);

		}
		#endregion

		#region ﾎﾟﾘｼｰｾｯﾄを表示する
		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄと製品を表示する
		/// </summary>
		private void ShowPolicySet()
		{
			try
			{
				// The combo is filled first; selecting it later runs ShowPolicyFiles with no set
				// yet, listing files unchecked.
				alProducts = CProfile.theProfile.GetAllProducts();
				for(int i=0;i<alProducts.Count;i++)
					cmbProduct.Items.Add(((CProfile.PRODUCT_INFO)alProducts[i]).strProductName);

				DataSet ds = CAccessDB.Fill("select POLICYSET_ID,POLICYSET_NAME from BF_PLICYSET_M order by POLICYSET_ID");
				// All file rows are read once and matched to each set in memory below.
				DataSet dsFile = CAccessDB.Fill("select POLICYSET_ID,PRODUCT_ID,FILE_NAME from BF_PLICY_M");
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					POLICYSET_INFO psi = new POLICYSET_INFO();
					psi.strID = dr["POLICYSET_ID"].ToString();
					psi.strName = dr["POLICYSET_NAME"].ToString();
					foreach(DataRow drFile in dsFile.Tables[0].Rows)
					{
						// A later row for the same set and product overwrites an earlier one in
						// hshFiles.
						if(drFile["POLICYSET_ID"].ToString().Equals(psi.strID))
							psi.hshFiles[Convert.ToInt32(drFile["PRODUCT_ID"])] = drFile["FILE_NAME"].ToString();
					}
					lstPolicySet.Items.Add(psi);
				}

				// Product is selected before the set, so when the set's handler runs the product
				// is known and its ticks are drawn.
				if(cmbProduct.Items.Count > 0)
					cmbProduct.SelectedIndex = 0;
				if(lstPolicySet.Items.Count > 0)
					lstPolicySet.SelectedIndex = 0;
			}
			catch(Exception e)
			{
				MessageBox.Show(this,Common.GetResourceString("MES_COMM_DBERR") + e.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		#endregion

		#region ﾎﾟﾘｼｰﾌｧｲﾙを表示する
		/// <summary>
		/// 選択された製品の定義ﾌｫﾙﾀﾞのﾎﾟﾘｼｰﾌｧｲﾙを表示し、選択されたﾎﾟﾘｼｰｾｯﾄのﾌｧｲﾙにﾁｪｯｸを付ける
		/// </summary>
		private void ShowPolicyFiles()
		{
			bFilling = true;
			clbFiles.Items.Clear();

			POLICYSET_INFO psi = (POLICYSET_INFO)lstPolicySet.SelectedItem;
			// Files are still listed with no set selected, but cannot be ticked.
			clbFiles.Enabled = (psi != null && cmbProduct.SelectedIndex >= 0);
			if(cmbProduct.SelectedIndex >= 0)
			{
				CProfile.PRODUCT_INFO pi = (CProfile.PRODUCT_INFO)alProducts[cmbProduct.SelectedIndex];
				// Empty list when psi is null, so nothing is pre-checked.
				ArrayList alSelected = GetFileList(psi, pi.nProductID);

				//定義ﾌｫﾙﾀﾞの製品の拡張子のﾌｧｲﾙ
				string strExName = "." + pi.strProductExtraName.ToLower();
				try
				{
					string[] astrFiles = Directory.GetFiles(pi.strProductDefinePath);
					Array.Sort(astrFiles);
					foreach(string strFile in astrFiles)
					{
						// Case-insensitive match: an extra name of "POL" gives ".pol", which
						// matches "A.Pol".
						if(Path.GetExtension(strFile).ToLower() == strExName)
						{
							string strFileName = Path.GetFileName(strFile.Replace('\\', '/'));
							clbFiles.Items.Add(strFileName, alSelected.Contains(strFileName));
						}
					}
				}
				catch(Exception e)
				{
					// A missing folder only warns; saved files are still added below.
					MessageBox.Show(this,String.Format(Common.GetResourceString("MES_COMM_FILEFOLDERNOTFOUND"),pi.strProductDefinePath) + "\n" + e.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
				//定義ﾌｫﾙﾀﾞにないﾌｧｲﾙも設定から外さずに表示する
				foreach(string strFileName in alSelected)
				{
					// Saved files absent from the folder stay listed and checked so they remain in
					// the set; unticking one drops it.
					if(!clbFiles.Items.Contains(strFileName))
						clbFiles.Items.Add(strFileName, true);
				}
			}
			bFilling = false;
		}

		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄの製品のﾎﾟﾘｼｰﾌｧｲﾙ名一覧
		/// </summary>
		private ArrayList GetFileList(POLICYSET_INFO psi, int nProductID)
		{
			ArrayList alFiles = new ArrayList();
			if(psi != null && psi.hshFiles.ContainsKey(nProductID))
			{
				foreach(string strFileName in ((string)psi.hshFiles[nProductID]).Split(FILE_SEPARATOR))
				{
					// Skips empty pieces, so "" or "a;;b" yields no blank names.
					if(strFileName.Length > 0)
						alFiles.Add(strFileName);
				}
			}
			return alFiles;
		}
		#endregion

		#region ﾎﾟﾘｼｰｾｯﾄの選択
		private void lstPolicySet_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			POLICYSET_INFO psi = (POLICYSET_INFO)lstPolicySet.SelectedItem;
			btnRename.Enabled = (psi != null);
			btnDelete.Enabled = (psi != null);
			// Text box is left as is when nothing is selected.
			if(psi != null)
				txtName.Text = psi.strName;
			ShowPolicyFiles();
		}
		#endregion

		#region 製品の選択
		private void cmbProduct_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowPolicyFiles();
		}
		#endregion

		#region ﾎﾟﾘｼｰﾌｧｲﾙのﾁｪｯｸ
		/// <summary>
		/// ﾁｪｯｸされたﾌｧｲﾙをﾎﾟﾘｼｰｾｯﾄの製品のﾌｧｲﾙとする
		/// </summary>
		private void clbFiles_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			POLICYSET_INFO psi = (POLICYSET_INFO)lstPolicySet.SelectedItem;
			// Ignores events raised by a rebuild or with no set or product chosen.
			if(bFilling || psi == null || cmbProduct.SelectedIndex < 0)
				return;

			CProfile.PRODUCT_INFO pi = (CProfile.PRODUCT_INFO)alProducts[cmbProduct.SelectedIndex];
			string strFiles = "";
			int nCount = 0;
			for(int i=0;i<clbFiles.Items.Count;i++)
			{
				// ItemCheck fires before the state changes, so the toggled item uses e.NewValue
				// and the others their current state.
				bool bChecked = (i == e.Index) ? (e.NewValue == CheckState.Checked) : clbFiles.GetItemChecked(i);
				if(bChecked)
				{
					if(strFiles.Length > 0)
						strFiles += FILE_SEPARATOR;
					strFiles += clbFiles.Items[i].ToString();
					nCount++;
				}
			}

			//製品の取り扱いﾎﾟﾘｼｰ数を超える場合は選択しない
			if(e.NewValue == CheckState.Checked && pi.nProductPolicyMax > 0 && nCount > pi.nProductPolicyMax)
			{
				e.NewValue = e.CurrentValue;
				MessageBox.Show(this,String.Format(Common.GetResourceString("MES_FRMSETPOLICYSET_POLICYMAX"),pi.strProductName,pi.nProductPolicyMax),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}

			// Removing the key when nothing is ticked means btnOK_Click writes no row for this
			// product.
			if(nCount > 0)
				psi.hshFiles[pi.nProductID] = strFiles;
			else
				psi.hshFiles.Remove(pi.nProductID);
		}
		#endregion

		#region 名前チェック
		/// <summary>
		/// ﾎﾟﾘｼｰｾｯﾄ名のﾁｪｯｸ(ｴﾗｰの場合はﾒｯｾｰｼﾞを表示する)
		/// </summary>
		/// <param name="psiSelf">名前を変更するﾎﾟﾘｼｰｾｯﾄ(追加の場合はnull)</param>
		/// <returns>正しい場合はtrue</returns>
		private bool CheckName(string strName, POLICYSET_INFO psiSelf)
		{
			string strMessage = null;
			if(strName.Equals(string.Empty))
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTNULL"),Common.GetResourceString("MES_COMM_POLICYSET"));
			}
			else if(DataCheck.GetByteLength(strName) > MAXLENGTH_POLICYSETNAME)
			{
				strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTLENGTH"),MAXLENGTH_POLICYSETNAME);
			}
			else
			{
				// Comparisons ignore case, so "abc" clashes with an existing "ABC".
				bool bRepeat = (String.Compare(strName, POLICYSET_NOTSET, true) == 0);
				foreach(POLICYSET_INFO psi in lstPolicySet.Items)
				{
					// psiSelf is skipped so a set can be renamed to its own name or a change of
					// case.
					if(psi != psiSelf && String.Compare(strName, psi.strName, true) == 0)
						bRepeat = true;
				}
				if(bRepeat)
					strMessage = String.Format(Common.GetResourceString("MES_COMM_INPUTREPEAT"),Common.GetResourceString("MES_COMM_POLICYSET"));
			}

			if(strMessage != null)
			{
				MessageBox.Show(this,strMessage,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtName.Focus();
				return false;
			}
			return true;
		}
		#endregion

		#region 追加ボタン
		/// <summary>
		/// 入力された名前のﾎﾟﾘｼｰｾｯﾄを追加する
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Trim turns a blank-only entry into an empty one, which CheckName rejects.
			string strName = txtName.Text.Trim();
			if(!CheckName(strName, null))
				return;

			POLICYSET_INFO psi = new POLICYSET_INFO();
			psi.strName = strName;
			lstPolicySet.Items.Add(psi);
			// Selecting the new set fires the list handler, enabling the buttons and showing its
			// files unticked.
			lstPolicySet.SelectedItem = psi;
		}
		#endregion

		#region 名前の変更ボタン
		/// <summary>
		/// 選択されたﾎﾟﾘｼｰｾｯﾄの名前を入力された名前にする
		/// </summary>
		private void btnRename_Click(object sender, System.EventArgs e)
		{
			POLICYSET_INFO psi = (POLICYSET_INFO)lstPolicySet.SelectedItem;
			if(psi == null)
				return;
			string strName = txtName.Text.Trim();
			if(!CheckName(strName, psi))
				return;

			psi.strName = strName;
			//表示を更新する
			int nIndex = lstPolicySet.SelectedIndex;
			// Reassigning the same object makes the ListBox re-read ToString; the selection is
			// then restored.
			lstPolicySet.Items[nIndex] = psi;
			lstPolicySet.SelectedIndex = nIndex;
		}
		#endregion

		#region 削除ボタン
		/// <summary>
		/// 選択されたﾎﾟﾘｼｰｾｯﾄを削除する
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			POLICYSET_INFO psi = (POLICYSET_INFO)lstPolicySet.SelectedItem;
			if(psi == null)
				return;

			if(MessageBox.Show(this,Common.GetResourceString("MES_FRMSETPOLICYSET_DEL"),Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			// A never-saved set just leaves the list; it has no rows to delete.
			if(psi.strID != null)
				alDeletedID.Add(psi.strID);

			int nIndex = lstPolicySet.SelectedIndex;
			lstPolicySet.Items.Remove(psi);
			if(lstPolicySet.Items.Count > 0)
				lstPolicySet.SelectedIndex = Math.Min(nIndex, lstPolicySet.Items.Count - 1);
			else
			{
				txtName.Text = "";
				// Called directly so the buttons are disabled and the file list cleared when no
				// item is left.
				lstPolicySet_SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region OKボタン
		/// <summary>
		/// 変更をﾃﾞｰﾀﾍﾞｰｽに書き込む
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string strSQL;
			//追加するﾎﾟﾘｼｰｾｯﾄ(書き込みに失敗した場合はIDを戻す)
			ArrayList alNew = new ArrayList();
			// New sets are remembered so their IDs can be reset on rollback, keeping them marked
			// new for another try.
			foreach(POLICYSET_INFO psi in lstPolicySet.Items)
			{
				if(psi.strID == null)
					alNew.Add(psi);
			}
			try
			{
				CAccessDB.BeginTransaction();

				// Child rows in BF_PLICY_M go before their BF_PLICYSET_M row.
				foreach(string strID in alDeletedID)
				{
					CAccessDB.NonQuery("delete from BF_PLICY_M where POLICYSET_ID=?",NewIDParam(strID));
					CAccessDB.NonQuery("delete from BF_PLICYSET_M where POLICYSET_ID=?",NewIDParam(strID));
				}

				foreach(POLICYSET_INFO psi in lstPolicySet.Items)
				{
					if(psi.strID == null)
					{
						//POLICYSET_IDはﾃﾞｰﾀﾍﾞｰｽが付ける
						CAccessDB.NonQuery("insert into BF_PLICYSET_M (POLICYSET_NAME) VALUES (?)",NewParam(psi.strName));
						// The generated ID is read back by name; CheckName keeps names in the list
						// distinct.
						psi.strID = CAccessDB.GetADataString("select POLICYSET_ID from BF_PLICYSET_M where POLICYSET_NAME=?",NewParam(psi.strName));
					}
					else
					{
						CAccessDB.NonQuery("update BF_PLICYSET_M set POLICYSET_NAME=? where POLICYSET_ID=?",NewParam(psi.strName),NewIDParam(psi.strID));
						// Existing file rows are replaced wholesale from hshFiles, so products
						// with no ticks end up with no rows.
						CAccessDB.NonQuery("delete from BF_PLICY_M where POLICYSET_ID=?",NewIDParam(psi.strID));
					}

					foreach(DictionaryEntry de in psi.hshFiles)
					{
						strSQL = "insert into BF_PLICY_M (POLICYSET_ID,PRODUCT_ID,FILE_NAME) VALUES (?,?,?)";
						// The int key goes through ToString so NewIDParam can parse it back.
						CAccessDB.NonQuery(strSQL,NewIDParam(psi.strID),NewIDParam(de.Key.ToString()),NewParam((string)de.Value));
					}
				}

				CAccessDB.Commit();
			}
			catch(Exception ex)
			{
				// Undoes every step of this save and resets new IDs; the dialog stays open with
				// the edits intact.
				CAccessDB.Rollback();
				foreach(POLICYSET_INFO psi in alNew)
					psi.strID = null;
				MessageBox.Show(this,Common.GetResourceString("MES_COMM_DBERR") + ex.Message,Common.GetResourceString("MES_COMM_MSGTITLE"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion

		#region キャンセルボタン
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closes without writing; all edits in memory are dropped.
			this.Close();
		}
		#endregion

		#region SQLﾊﾟﾗﾒｰﾀの作成
		/// <summary>
		/// 文字列のSQLﾊﾟﾗﾒｰﾀ
		/// </summary>
		private static OdbcParameter NewParam(string strValue)
		{
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.NVarChar;
			param.Value = strValue;
			return param;
		}

		/// <summary>
		/// IDのSQLﾊﾟﾗﾒｰﾀ
		/// </summary>
		private static OdbcParameter NewIDParam(string strID)
		{
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.Int;
			// A non-numeric ID throws here; inside btnOK_Click that leads to the rollback path.
			param.Value = Int32.Parse(strID);
			return param;
		}
		#endregion
	}
}
