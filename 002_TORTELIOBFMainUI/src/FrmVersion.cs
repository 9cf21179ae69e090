/*
 * Shows the main product name and version, plus a list of every product with its version, all read
 * from CProfile.theProfile while the form is built. The constructor loads the icon and then fills
 * the labels and the list once through ShowVersionInfo. btnOK is both the accept and the cancel
 * button, so Enter and Esc both close the form with DialogResult.OK.
 */
namespace TORTELIO.BFMainUI
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using TORTELIO.BFMainUI.Comm;

	/// <summary>
	/// ﾊﾞｰｼﾞｮﾝ情報ﾌｫｰﾑ
	/// </summary>
	public class FrmVersion : System.Windows.Forms.Form
	{
		#region    Windows フォーム デザイナ生成のコード 
		/// <summary>
		/// ｱｲｺﾝ
		/// </summary>
		private System.Windows.Forms.PictureBox pbxIcon;
		/// <summary>
		/// 製品名
		/// </summary>
		private System.Windows.Forms.Label  lblProductName;
		/// <summary>
		/// ﾊﾞｰｼﾞｮﾝ
		/// </summary>
		private System.Windows.Forms.Label  lblVersion;
		/// <summary>
		/// 製品一覧ﾗﾍﾞﾙ
		/// </summary>
		private System.Windows.Forms.Label  lblProducts;
		/// <summary>
		/// 製品一覧
		/// </summary>
		private System.Windows.Forms.ListView lsvProducts;
		private System.Windows.Forms.ColumnHeader colProductName;
		private System.Windows.Forms.ColumnHeader colProductVersion;
		/// <summary>
		/// OKﾎﾞﾀﾝ
		/// </summary>
		private System.Windows.Forms.Button  	btnOK;
		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region ﾌｫｰﾑの初期化 
		/// <summary>
		/// ﾌｫｰﾑの初期化
		/// </summary>
		public FrmVersion()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// ｱｲｺﾝが読めない場合もﾌｫｰﾑは開く
			try
			{
				IconHandler iconHandler = new IconHandler(IconHandler.BF_ICON_FILE);
				Icon icon = iconHandler.IconsFromFile((IntPtr)IconHandler.BF_ICON_ID.IDI_BF_PRODUCT);
				// A null result leaves both the form icon and the picture box at their defaults.
				if(icon != null)
				{
					this.Icon = icon;
					this.pbxIcon.Image = icon.ToBitmap();
				}
			}
			catch { }

			ShowVersionInfo();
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
			this.pbxIcon = new System.Windows.Forms.PictureBox();
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblProducts = new System.Windows.Forms.Label();
			this.lsvProducts = new System.Windows.Forms.ListView();
			this.colProductName = new System.Windows.Forms.ColumnHeader();
			this.colProductVersion = new System.Windows.Forms.ColumnHeader();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pbxIcon
			// 
			this.pbxIcon.Location = new System.Drawing.Point(16, 16);
			this.pbxIcon.Name = "pbxIcon";
			this.pbxIcon.Size = new System.Drawing.Size(32, 32);
			this.pbxIcon.TabIndex = 0;
			this.pbxIcon.TabStop = false;
			// 
			// lblProductName
			// 
			this.lblProductName.Location = new System.Drawing.Point(64, 16);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(256, 16);
			this.lblProductName.TabIndex = 1;
			this.lblProductName.Text = "";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(64, 36);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(256, 16);
			this.lblVersion.TabIndex = 2;
			this.lblVersion.Text = "";
			// 
			// lblProducts
			// 
			this.lblProducts.Location = new System.Drawing.Point(16, 64);
			this.lblProducts.Name = "lblProducts";
			this.lblProducts.Size = new System.Drawing.Size(120, 16);
			this.lblProducts.TabIndex = 3;
			this.lblProducts.Text = "製品(&P):";
			// 
			// lsvProducts
			// 
			this.lsvProducts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.colProductName,
																						  this.colProductVersion});
			this.lsvProducts.FullRowSelect = true;
			this.lsvProducts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lsvProducts.HideSelection = false;
			this.lsvProducts.Location = new System.Drawing.Point(16, 84);
			this.lsvProducts.MultiSelect = false;
			this.lsvProducts.Name = "lsvProducts";
			this.lsvProducts.Size = new System.Drawing.Size(304, 112);
			this.lsvProducts.TabIndex = 4;
			this.lsvProducts.View = System.Windows.Forms.View.Details;
			// 
			// colProductName
			// 
			this.colProductName.Text = "製品名";
			this.colProductName.Width = 180;
			// 
			// colProductVersion
			// 
			this.colProductVersion.Text = "バージョン";
			this.colProductVersion.Width = 100;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(232, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			// 
			// FrmVersion
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(336, 241);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lsvProducts);
			this.Controls.Add(this.lblProducts);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblProductName);
			this.Controls.Add(this.pbxIcon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmVersion";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);

		}
		#endregion

		#region ﾊﾞｰｼﾞｮﾝ情報を表示する
		/// <summary>
		/// 製品名とﾊﾞｰｼﾞｮﾝ、各製品の名前とﾊﾞｰｼﾞｮﾝを表示する
		/// </summary>
		private void ShowVersionInfo()
		{
			CProfile.BF_PRODUCT_INFO bfInfo = CProfile.theProfile.GetBFProduct_Info();
			this.lblProductName.Text = bfInfo.strProductName;
			this.lblVersion.Text = "バージョン " + bfInfo.strProductVersion;

			// Items are only appended and the list is never cleared, so each call adds the full
			// set again; the constructor runs this once.
			ArrayList alProducts = CProfile.theProfile.GetAllProducts();
			for(int i = 0; i < alProducts.Count; i++)
			{
				// Each element must be a PRODUCT_INFO, otherwise the cast throws
				// InvalidCastException.
				CProfile.PRODUCT_INFO pi = (CProfile.PRODUCT_INFO)alProducts[i];
				ListViewItem item = new ListViewItem(pi.strProductName);
				item.SubItems.Add(pi.strProductVersion);
				this.lsvProducts.Items.Add(item);
			}
		}
		#endregion
	}
}
