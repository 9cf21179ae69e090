/*
 * A modal dialog that creates or edits one node in a department hierarchy: a company, a
 * department, an unregistered group or a class, chosen by nType (1 unregistered, 2 company, 3
 * department, 4 class). The constructor sets title and icon, then Init fills the policy-set and
 * priority combos from master tables into hashtables mapping ID to display name, and in edit mode
 * loads the node's stored values. btnOK_Click checks the name, rejects duplicate class names under
 * the same parent, then writes inserts or updates inside one CAccessDB transaction, rolling back
 * on any exception. GetHashKey turns each selected display name back into a quoted ID for the SQL.
 * On success the affected UID goes to FrmMain.strCreatedUID and the dialog closes with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using TORTELIO.BFMainUI.Comm;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// ユーザのディレクトリの管理等、設定行うクラス
	/// </summary>
	public class FrmSetGroup : System.Windows.Forms.Form
	{
		#region 定数宣言

		/// <summary>
		/// Kind codes passed as the first argument of Common.CreateUID when btnOK_Click generates a
		/// company, department or class UID respectively.
		/// </summary>
		private const string COMPANY_UID = "01";
		private const string DEPARTMENT_UID = "02";
		private const string CLASS_UID = "51";
		/// <summary>
		/// Used only to prefill CheckName's out string; btnOK_Click reads that string only after
		/// CheckName returns false, by which point it has been overwritten with a resource message.
		/// </summary>
		private const int MAX_RETURN_BUF = 255;					// 格納パターン最大長
		/// <summary>
		/// These limits are compared against DataCheck.GetByteLength of the trimmed name in
		/// btnOK_Click, while the same values set TextBox.MaxLength, which counts characters.
		/// </summary>
		private const int MAXLENGTH_GROUPNAME = 30;				// グループ名最大値
		private const int MAXLENGTH_CLASSNAME = 64;				// クラス名最大値

		#endregion
		#region コントロール変数

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblPolicySet;
		private System.Windows.Forms.Label lblPriority;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.ComboBox cmbPolicySet;
		private System.Windows.Forms.ComboBox cmbPriority;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		#endregion

		#region プライベート変数宣言

		/// <summary>
		/// UID( Berryfilesのユニークになるようにコードを作成したもの )
		/// </summary>
		private string strUID;
		/// <summary>
		/// 親UID( Berryfilesのユニークになるようにコードを作成したもの )
		/// </summary>
		private string strPUID;
		/// <summary>
		/// 新規登録
		/// </summary>
		private bool bCreate;
		/// <summary>
		/// 1:未登録 2:会社 3:部署 4:クラス
		/// </summary>
		private int nType;
		/// <summary>
		/// 会社UID
		/// </summary>
		private string strCoUID;
		/// <summary>
		/// ポリシーセットHash
		/// </summary>
		private Hashtable hshPolicySet;
		/// <summary>
		/// プライオリティHash
		/// </summary>
		private Hashtable hshPriority;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region コンストラクタ＆デストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FrmSetGroup(string strPUID, string strUID, bool bCreate, int nType)
		{
			// Must run first: the title and icon switch below and Init both write to controls
			// created here.
			InitializeComponent();

			// プロパティのセット
			this.strPUID = strPUID;
			this.strUID = strUID;
			this.bCreate = bCreate;
			// nType drives title, icon, MaxLength, the load query and the save path; a value
			// outside 1 to 4 matches no case in any of those switches.
			this.nType = nType;

			//プロパティの初期化
			hshPolicySet = new Hashtable();
			hshPriority = new Hashtable();
			// Stays empty unless a company is opened for editing; the company rename in
			// btnOK_Click uses it to rewrite CO_NAME on every row of that company.
			strCoUID = "";
            // Unregistered and department cases below load the same icon resource id from this
            // file.
            IconHandler icoHandler = new IconHandler(IconHandler.BF_ICON_FILE);

			// タイプにより設定を反転させ設定する
			switch( nType)
			{
					// 1:未登録
				case 1:
					this.Text = "未登録";
					this.Icon = icoHandler.IconsFromFile( new IntPtr( 111));
					break;
					// 3:部署
				case 3:
					this.Text = "部署のプロパティ";
                    this.Icon = icoHandler.IconsFromFile( new IntPtr( 111));
					break;
					// 2:会社
				case 2:
					this.Text = "会社のプロパティ";
					this.Icon = icoHandler.IconsFromFile( new IntPtr( 106));
					break;
					// 4:クラス
				case 4:
					this.Text = "クラスのプロパティ";
					this.Icon = icoHandler.IconsFromFile( new IntPtr( 105));
					break;
			}
			// Called last because Init reads bCreate, nType and strUID set above.
			Init();
		}

		#endregion

		#region フォーム初期化

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Init( )
		{
			DataSet ds = new DataSet();
			string strSQL = null;

			try
			{

				//ドロップダウンにポリシーセットをセットする
				//POLICYSET_ID、POLICYSET_NAMEをハッシュにセットし、コンボにも詰めておく
				strSQL = "select POLICYSET_ID, POLICYSET_NAME from BF_PLICYSET_M order by POLICYSET_ID";
				// CAccessDB.Fill returns a DataSet whose first table holds the query rows; ds is
				// replaced by each query in turn.
				ds = CAccessDB.Fill( strSQL);
				for( int nIndex = 0; nIndex < ds.Tables[ 0].Rows.Count; nIndex++)
				{
					string strIndex = this.GetFieldValue( ds, nIndex, "POLICYSET_ID");
					// A repeated ID is skipped so Hashtable.Add does not throw and each ID appears
					// once; combo items follow POLICYSET_ID order and hold names, not IDs, which
					// is why GetHashKey later searches by value.
					if( ! hshPolicySet.ContainsKey( strIndex )) 
					{
						hshPolicySet.Add( strIndex, GetFieldValue( ds, nIndex, "POLICYSET_NAME"));
						this.cmbPolicySet.Items.Add( GetFieldValue( ds, nIndex, "POLICYSET_NAME"));
					}
				}
				//選択されていないものを追加しておく
				if( ! hshPolicySet.ContainsValue( "未構成"))
				{
					// The 未構成 entry gets key "0" and is appended after the database rows, unless
					// some row already carries that name.
					hshPolicySet.Add( "0", "未構成");
					this.cmbPolicySet.Items.Add( "未構成");
				}

				//ドロップダウンにプライオリティをセットする
				//PRIORITY_ID、PRIORITY_NAMEをハッシュにセットし、コンボにも詰めておく
				strSQL = "select ISNULL(PRIORITY_ID,1) as PRIORITY_ID,ISNULL(PRIORITY_NAME,'低') as PRIORITY_NAME from BF_PRIORITY_M order by PRIORITY_ID";
				// ISNULL replaces null columns with 1 and 低, so a row with missing fields still
				// yields a usable key and name.
				ds=CAccessDB.Fill( strSQL);
				for( int nIndex = 0; nIndex < ds.Tables[ 0].Rows.Count; nIndex ++)
				{
					string strIndex = this.GetFieldValue( ds, nIndex, "PRIORITY_ID");
					if( ! hshPriority.ContainsKey( strIndex ))
					{
						hshPriority.Add( strIndex, GetFieldValue( ds, nIndex, "PRIORITY_NAME"));
						this.cmbPriority.Items.Add( GetFieldValue( ds, nIndex, "PRIORITY_NAME"));
					}
				}
				
				// Create mode starts blank; SelectedItem takes effect only if a matching item
				// exists, so 低 must come from the priority master for the default to show.
				if( bCreate)
				{
					this.txtName.Text = "";
					this.cmbPolicySet.SelectedItem = "未構成";
					this.cmbPriority.SelectedItem = "低";

					//テキストボックスの文字数設定
					//入力項目はグループ名
					switch( nType)
					{
						//未登録
						case 1:
						//部署
						case 3:
							// Unregistered, department and company names share the group limit;
							// classes get the longer class limit.
							this.txtName.MaxLength = MAXLENGTH_GROUPNAME;
							break;
						//会社
						case 2:
							this.txtName.MaxLength = MAXLENGTH_GROUPNAME;
							break;
						//クラス
						case 4:
							this.txtName.MaxLength = MAXLENGTH_CLASSNAME;
							break;
					}
				}
				else
				{					
					switch( nType)
					{
						//未登録
						case 1:
						//部署
						case 3:
							// An unregistered node keeps its name read-only; only policy set and
							// priority can be changed, and btnOK_Click writes back the loaded
							// name.
							if( nType == 1 )
							{
								this.txtName.Enabled = false;
							}

							//テキストボックスの文字数設定
							this.txtName.MaxLength = MAXLENGTH_GROUPNAME;
							//ノードが部署を指す場合の初期値検索
							strSQL = "select DEP_NAME,POLICYSET_ID,PRIORITY_ID,CO_UID,P_DEP_UID "
								   + "from US_DEPARTMENT_M as A left join BF_DEPARTMENT_M as B "
								   + "ON A.DEP_UID=B.DEP_UID where A.DEP_UID='" + strUID + "'";
							// The left join still returns the department name when BF_DEPARTMENT_M
							// has no row; the null POLICYSET_ID then becomes "" in GetFieldValue,
							// and SetPolicyText shows 未構成.
							ds = CAccessDB.Fill( strSQL);
							SetDataRelation( ds, "DEP_NAME", "POLICYSET_ID", "PRIORITY_ID");

							break;
						//会社
						case 2:
							//テキストボックスの文字数設定
							this.txtName.MaxLength = MAXLENGTH_GROUPNAME;
							//ノードが会社を指す場合
							strSQL = "select DEP_NAME,POLICYSET_ID,PRIORITY_ID,CO_UID,P_DEP_UID "
								+ " from US_DEPARTMENT_M as A left join BF_DEPARTMENT_M as B "
								+ "ON A.DEP_UID=B.DEP_UID where A.DEP_UID='" + strUID + "' and P_DEP_UID='0'";
							// The extra P_DEP_UID='0' filter matches only a top-level row; if none
							// matches, SetDataRelation blanks the fields and GetFieldValue returns
							// "" for CO_UID, leaving strCoUID empty.
							ds = CAccessDB.Fill( strSQL);
							SetDataRelation( ds, "DEP_NAME", "POLICYSET_ID", "PRIORITY_ID");
							strCoUID = GetFieldValue( ds, 0, "CO_UID");
							break;
							//クラス
						case 4:
							//テキストボックスの文字数設定
							this.txtName.MaxLength = MAXLENGTH_CLASSNAME;
							//ノードがクラスを指す場合
							strSQL = "select CLASS_NAME,POLICYSET_ID,PRIORITY_ID,DEP_UID "
								+ "from BF_CLASS_M where CLASS_ID='" + strUID + "'";
							// Classes live only in BF_CLASS_M, which carries policy and priority
							// columns itself, so no join is needed.
							ds = CAccessDB.Fill( strSQL);
							SetDataRelation( ds, "CLASS_NAME", "POLICYSET_ID", "PRIORITY_ID");
							break;
					}
					
				}					

			}
			catch( Exception ex)
			{
				//エラーならメッセージを表示する
				MessageBox.Show( this, ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// A failed query is reported and the form stays open with whatever combo items
				// were added before the failure.
				return;
			}
		}

		/// <summary>
		/// フォームの初期化処理
		/// </summary>
		/// <param name="ds">初期化に使うDataSet</param>
		/// <param name="strName">設定する名称項目</param>
		/// <param name="strPolicyset">設定するポリシーセット項目</param>
		/// <param name="strPriority">設定するプライオリティ項目</param>
		private void SetDataRelation( DataSet ds, string strName, string strPolicyset, string strPriority)
		{
			// Column names are passed in so one method serves both the department and class
			// queries; only row 0 is read.
			try
			{
				//行数という名のデータなしチェック
				if( ds.Tables[ 0].Rows.Count == 0)
				{
					//なしなら初期値を取得する
					this.txtName.Text = "";
					// Setting Text on a DropDownList combo selects the item whose text matches.
					cmbPolicySet.Text = "未構成";
					cmbPriority.Text = "低";
				}
				else
				{
					//あるなら読み込んだデータからテキストにセットする
					this.txtName.Text = GetFieldValue( ds, 0, strName);
					SetPolicyText( GetFieldValue( ds, 0, strPolicyset));
					SetPriorityText( GetFieldValue( ds, 0, strPriority));
				}
			}
			catch( Exception e)
			{
				MessageBox.Show( this, e.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// フォームのポリシーセットコンボボックス初期化処理
		/// </summary>
		/// <param name="strValue">初期化項目</param>
		private void SetPolicyText( string strValue)
		{
			// Maps a stored ID to its name through hshPolicySet; an unknown ID makes the indexer
			// return null, ToString throws, and the catch shows the message then falls back, e.g.
			// stored "7" with no such set shows an error and 未構成.
			try
			{
					//初期化項目に値がないなら未構成項目を指す
				if( strValue.Equals( string.Empty))
					cmbPolicySet.Text = "未構成";
				else
					cmbPolicySet.Text = hshPolicySet[ strValue].ToString();

			}
			catch (Exception e)
			{
				MessageBox.Show( this, e.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				cmbPolicySet.Text = "未構成";
			}
		}

		/// <summary>
		/// フォームのプライオリティコンボボックス初期化処理
		/// </summary>
		/// <param name="strValue">初期化項目</param>
		private void SetPriorityText( string strValue)
		{
			// Same lookup against hshPriority, but an unknown ID falls back to 低 silently.
			try
			{
					//初期化項目に値がないなら低項目を指す
				if( strValue.Equals( string.Empty))
					cmbPriority.Text = "低";
				else
					cmbPriority.Text = hshPriority[ strValue].ToString();
			}
			catch
			{
				cmbPriority.Text = "低";
			}
		}

		#endregion

		#region ハンドル取得

		/// <summary>
		/// ハッシュテーブルよりキーワードに対してのハンドルを取得する
		/// </summary>
		/// <param name="ht">ハッシュテーブル</param>
		/// <returns></returns>
		private string GetHashKey( Hashtable ht, string strValue)
		{
			// Returns a ready SQL value: "null" when the text is empty or no entry has it as
			// value, otherwise the key in single quotes, e.g. a name stored under ID 2 yields '2',
			// spliced straight into INSERT and UPDATE statements.
			string strKeyValue = "null";
			try
			{
				if( ! strValue.Equals( string.Empty))
				{
					// Linear scan over values; if two IDs share a name, the first in hashtable
					// enumeration order wins, which is unspecified.
					IDictionaryEnumerator  id = ht.GetEnumerator();
					while( id.MoveNext())
					{
						if( id.Value.Equals( strValue))
						{
							strKeyValue = "'";
							strKeyValue += id.Key.ToString();
							strKeyValue += "'";
							break;
						}
					}
				}
			
			}
			catch( Exception e)
			{
				throw e;
			}
			
			return strKeyValue;
		}
		#endregion
		
		#region 標準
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

		#region デザインで指定

		/// <summary>
		/// Designer layout; the MaxLength set here is overwritten by Init, Enter fires btnOK
		/// through AcceptButton, and Esc fires btnCancel through CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.lblPolicySet = new System.Windows.Forms.Label();
			this.lblPriority = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.cmbPolicySet = new System.Windows.Forms.ComboBox();
			this.cmbPriority = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(9, 9);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(47, 15);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "名称(&B):";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPolicySet
			// 
			this.lblPolicySet.AutoSize = true;
			this.lblPolicySet.Location = new System.Drawing.Point(9, 34);
			this.lblPolicySet.Name = "lblPolicySet";
			this.lblPolicySet.Size = new System.Drawing.Size(85, 15);
			this.lblPolicySet.TabIndex = 2;
			this.lblPolicySet.Text = "ポリシーセット(&S):";
			this.lblPolicySet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPriority
			// 
			this.lblPriority.AutoSize = true;
			this.lblPriority.Location = new System.Drawing.Point(9, 59);
			this.lblPriority.Name = "lblPriority";
			this.lblPriority.Size = new System.Drawing.Size(59, 15);
			this.lblPriority.TabIndex = 4;
			this.lblPriority.Text = "優先度(&P):";
			this.lblPriority.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(104, 9);
			this.txtName.MaxLength = FrmSetGroup.MAXLENGTH_GROUPNAME;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(168, 19);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// cmbPolicySet
			// 
			this.cmbPolicySet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPolicySet.Location = new System.Drawing.Point(104, 34);
			this.cmbPolicySet.Name = "cmbPolicySet";
			this.cmbPolicySet.Size = new System.Drawing.Size(168, 20);
			this.cmbPolicySet.TabIndex = 3;
			// 
			// cmbPriority
			// 
			this.cmbPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPriority.Location = new System.Drawing.Point(104, 59);
			this.cmbPriority.Name = "cmbPriority";
			this.cmbPriority.Size = new System.Drawing.Size(168, 20);
			this.cmbPriority.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(90, 96);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(184, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmSetGroup
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(280, 127);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmbPriority);
			this.Controls.Add(this.cmbPolicySet);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblPriority);
			this.Controls.Add(this.lblPolicySet);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSetGroup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "会社のプロパティ";
			this.ResumeLayout(false);
		}

		#endregion

		#region プライベート関数

		/// <summary>
		/// グループやクラス名の不正チェック
		/// </summary>
		/// <param name="strName">判定を行う文字列</param>
		/// <param name="strReturn">エラー時の返答文字列</param>
		/// <returns></returns>
		private bool CheckName( string strName, out string strReturn)
		{
			// Blank text is checked before DataCheck.CheckGroupName; each failure returns a
			// resource string that btnOK_Click passes through string.Format with the field's
			// display name.
			strReturn = new string( '0', MAX_RETURN_BUF);
			//空白チェック
			if( strName.Trim().Equals( string.Empty) )
			{
				strReturn = Common.GetResourceString("MES_COMM_INPUTNULL");
				return false;
			}
			//文字列チェック
			if( ! DataCheck.CheckGroupName( strName.Trim()))
			{
				strReturn = Common.GetResourceString("MES_COMM_INPUTERR");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定のDataSetで指定したレコードから、指定のカラム名のデータを取得する
		/// </summary>
		/// <param name="ds">DataSet</param>
		/// <param name="row">レコード数</param>
		/// <param name="strVolumn">カラム名</param>
		/// <returns>検索結果</returns>
		private string GetFieldValue( DataSet ds, int row, string strVolumn)
		{
			// Returns "" for a null or tableless DataSet, no rows, a negative row or an empty
			// column name; otherwise the cell's ToString, so DBNull becomes "". e.g. a count query
			// returning 3 gives "3". Other exceptions, such as an unknown column, are rethrown.
			try
			{
				//テーブルがない状態ならエラー
				if( ds == null || ds.Tables.Count == 0) return "";

				//行が0件ならエラー
				//行数取得
				int nRows = ds.Tables[0].Rows.Count;

				//行なしの条件チェック
				if (nRows == 0) return "";
				//不正な行番号チェック
				if( row > nRows || row < 0) return "";
				//文字列チェック
				if( strVolumn.Equals( string.Empty) ) return "";

				//指定の行から必要なカラムのデータを取得
				return ds.Tables[0].Rows[row][strVolumn].ToString();
			}
			catch( Exception e )
			{
				//エラー時は例外を投げる
				throw e;
			}
		}
		#endregion
		#region アクション
		/// <summary>
		/// ＯＫボタン押下
		/// AcceptButtonにしてあるのでEnterでも呼び出しが可能
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Checks run in order, length, name content, class duplicates, then the transaction;
			// each failed check shows a message, focuses a control and leaves the dialog open.
			DataSet dsDep = null;
			string strReturn = "";

			//文字数チェック
			int nMaxLength = MAXLENGTH_GROUPNAME;
			// e.g. a department name that GetByteLength measures at 31 exceeds 30 and the message
			// is formatted with 30; a class allows up to 64.
			if( nType == 4) nMaxLength = MAXLENGTH_CLASSNAME;
			if( DataCheck.GetByteLength( this.txtName.Text.Trim()) > nMaxLength)
			{
				string strMsg = Common.GetResourceString("MES_COMM_INPUTLENGTH");
				strMsg = string.Format( strMsg, nMaxLength);
				MessageBox.Show( this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"), 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.txtName.Focus();
			}
			else if( ! CheckName( this.txtName.Text.Trim(), out strReturn) )
			{
				// Unregistered nodes match no case, so no field name is looked up for them.
				string strAttrbuteName = "";
				switch( nType)
				{
						//未登録の場合チェックする値がない
						// 3:部署
					case 3:
						strAttrbuteName = "MES_COMM_DEPNAME";
						break;
						// 2:会社
					case 2:
						strAttrbuteName = "MES_COMM_COMPANYNAME";
						break;
						// 4:クラス
					case 4:
						strAttrbuteName = "MES_COMM_CLASSNAME";
						break;
				}
				MessageBox.Show( this, string.Format( strReturn, Common.GetResourceString( strAttrbuteName )), 
					Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtName.Focus();
			}
			else
			{
				string strSQL = "";
				//クラス名には重複不可のチェックを入れるので
				//SQLからチェックし、重複がないかどうか判定を行う
				if( nType == 4)
				{
					if( bCreate)
					{
						// Duplicates are checked within the same parent DEP_UID; the edit query
						// excludes the class's own CLASS_ID so saving an unchanged name does not
						// match itself.
						strSQL =  "select CLASS_NAME from BF_CLASS_M where DEP_UID='" + strPUID;
						strSQL += "' AND CLASS_NAME = '" + CAccessDB.SQL_STR( txtName.Text) + "'" ;
					}
					else
					{
						strSQL =  "select CLASS_NAME from BF_CLASS_M where DEP_UID='" + strPUID;
						strSQL += "' AND CLASS_NAME = '" + CAccessDB.SQL_STR( txtName.Text);
						strSQL += "' AND CLASS_ID <> '" + strUID + "'" ;
					}
					dsDep = CAccessDB.Fill( strSQL);
					if( dsDep.Tables[0].Rows.Count > 0)
					{
						string strMsg = Common.GetResourceString("MES_FRMSETGROUP_CLSNMREPEAT");
						MessageBox.Show( this, strMsg, Common.GetResourceString("MES_COMM_MSGTITLE"),
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						this.txtName.Focus();
						return;
					}
				}

				// Every database write below sits in this try, so any exception reaches the catch
				// that rolls back.
				try
				{
					//作成処理かどうか判定する
					if( bCreate)
					{
						//それぞれ処理を行う
						switch( nType)
						{
								// 2:会社
							case 2:
								//ドロップダウン未選択確認
								if (this.cmbPolicySet.Text.Equals("未構成"))
								{								
									// A company must have a real policy set; this check returns
									// before BeginTransaction, so nothing needs rolling back.
									string strMsg = Common.GetResourceString("MES_FRMSETGROUP_SELCOMPANYPLCSET");
									MessageBox.Show(this, string.Format(strMsg, Common.GetResourceString("MES_COMM_POLICYSET")), 
										Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									this.cmbPolicySet.Focus();
									return;
								}

								CAccessDB.BeginTransaction();

								//会社uidを作った後、会社コードを使って部署uidを作成する
								string strCompUID = Common.CreateUID( COMPANY_UID, "", "", out strReturn);
								string strCompCode = Common.FormatCodeStr(strCompUID);
								if (strReturn != null) throw new Exception(strReturn);
								
								string strDepUID = Common.CreateUID( DEPARTMENT_UID, strCompCode, "", out strReturn);
								string strDepCode = Common.FormatCodeStr(strDepUID);
								if (strReturn != null) throw new Exception(strReturn);

								//挿入先の兄弟が作る挿入位置のカウント値を計算する
								strSQL = "select count(*) as SiblingCount from US_DEPARTMENT_M where P_DEP_UID='0'";
								//SQL発行
								dsDep = CAccessDB.Fill( strSQL);
								//カウント計算
								int nShowOrder = int.Parse( GetFieldValue( dsDep, 0, "SiblingCount")) + 1;
								
								// A company is stored as a top-level US_DEPARTMENT_M row
								// (P_DEP_UID '0') with the company code in both DEP_CODE and
								// CO_CODE and the name in both DEP_NAME and CO_NAME; SHOW_ORDER is
								// top-level count + 1, e.g. 4 existing companies give 5.
								strSQL = "insert into US_DEPARTMENT_M (DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) "
										+ " VALUES('" + strDepUID 
										+ "','0','" + strCompCode 
										+ "','" + CAccessDB.SQL_STR( this.txtName.Text.Trim())
										+ "',99,'" + strCompUID
										+ "','" + strCompCode 
										+ "','" + CAccessDB.SQL_STR( this.txtName.Text.Trim())
										+ "'," + nShowOrder +")";

								CAccessDB.NonQuery( strSQL);

								//ポリシーセットIDとプライオリティIDを挿入する
								strSQL = "insert into BF_DEPARTMENT_M (DEP_UID,POLICYSET_ID,PRIORITY_ID)"
										+ "VALUES('" + strDepUID 
										+ "'," + GetHashKey( hshPolicySet, cmbPolicySet.Text) 
										+ "," + GetHashKey( hshPriority, cmbPriority.Text) + ")";
								CAccessDB.NonQuery( strSQL);
								
								// Links the company UID and code to its top department row.
								strSQL = "insert into US_COMPANY_M(CO_UID,CO_CODE,DEP_UID) VALUES('"
									+ strCompUID + "','" + strCompCode + "','" + strDepUID + "')";

								CAccessDB.NonQuery( strSQL);

								// US_DEP_PARENT_SEARCH lists each department's ancestors by level:
								// level 0 is the department itself, and for a company level 1 is
								// the root '0'.
								strSQL = "insert into US_DEP_PARENT_SEARCH(DEP_UID,LEVEL_NO,L_DEP_UID) VALUES('"
									+ strDepUID + "',0,'" + strDepUID + "')";

								CAccessDB.NonQuery( strSQL);

								strSQL = "insert US_DEP_PARENT_SEARCH (DEP_UID,LEVEL_NO,L_DEP_UID)"
										+ "VALUES( '" + strDepUID + "', 1,'0')";
								CAccessDB.NonQuery( strSQL);

								//作成或は移動したノードのUIDを記憶しておく
								FrmMain.strCreatedUID = strDepUID;

								// FrmMain.strCreatedUID is set before commit; if Commit throws,
								// the catch rolls back but the UID has already been stored.
								CAccessDB.Commit();
								break;

								// 3:部署
							case 3:
								CAccessDB.BeginTransaction();
								
								//親部署の会社コードを取得する
								strSQL= "select co_code from us_department_m where dep_uid = '" + strPUID + "'";
								dsDep = CAccessDB.Fill( strSQL);
								
								//作成されるべき自分自身の部署uidを得る
								strDepUID = Common.CreateUID( DEPARTMENT_UID, dsDep.Tables[0].Rows[0][0].ToString(), "", out strReturn);
								if (strReturn != null) throw new Exception(strReturn);
								strDepCode = Common.FormatCodeStr( strDepUID);

								//挿入先の兄弟が作る挿入位置のカウント値を計算する
								strSQL = "select count(*) as SiblingCount from US_DEPARTMENT_M where P_DEP_UID='" + strPUID + "'";
								//SQL発行
								dsDep = CAccessDB.Fill( strSQL);
								//カウント計算
								int nSibling = int.Parse( GetFieldValue( dsDep, 0, "SiblingCount")) + 1;

								//データベースからの情報を取得する
								strSQL = "select CO_UID as AttachedCpyUID,CO_CODE as AttachedCpyCode,CO_NAME as AttachedCpyName from US_DEPARTMENT_M "
										+ "where DEP_UID='" + strPUID + "'";

								//SQLの発行
								dsDep = CAccessDB.Fill( strSQL);

								//部署を挿入する
								strSQL = "insert into US_DEPARTMENT_M(DEP_UID,P_DEP_UID,DEP_CODE,DEP_NAME,DEP_CLASS_CODE,CO_UID,CO_CODE,CO_NAME,SHOW_ORDER) "
										  + "VALUES('" + strDepUID  + "','" + strPUID + "','" + strDepCode + "','" 
										  + CAccessDB.SQL_STR( this.txtName.Text.Trim() )
										  + "',5,'"  + CAccessDB.SQL_STR( GetFieldValue(dsDep, 0, "AttachedCpyUID")) + "','"
										  + CAccessDB.SQL_STR( GetFieldValue( dsDep, 0, "AttachedCpyCode")) + "','" 
										  + CAccessDB.SQL_STR( GetFieldValue( dsDep, 0, "AttachedCpyName")) + "'," + nSibling + ")";
								// The new department copies the parent's CO_UID, CO_CODE and
								// CO_NAME read just above, and SHOW_ORDER is the parent's child
								// count + 1, e.g. two existing children give 3.
								dsDep = CAccessDB.Fill( strSQL);

								// Positional insert, so BF_DEPARTMENT_M's column order must be
								// DEP_UID, POLICYSET_ID, PRIORITY_ID as in the company case.
								strSQL = "insert into BF_DEPARTMENT_M VALUES('" + strDepUID + "'," 
										+ GetHashKey( hshPolicySet, cmbPolicySet.Text ) + "," 
										+ GetHashKey( hshPriority, cmbPriority.Text ) + ")";
								CAccessDB.NonQuery( strSQL);

								strSQL =  "insert into US_DEP_PARENT_SEARCH VALUES('"+ strDepUID + "',0,'" + strDepUID + "')";
								CAccessDB.NonQuery( strSQL);

								// Copies each parent ancestor row one level deeper: parent P with
								// (P,0,P),(P,1,C),(P,2,'0') gives the new D rows
								// (D,1,P),(D,2,C),(D,3,'0') beside its own (D,0,D).
								strSQL = "insert US_DEP_PARENT_SEARCH select '" + strDepUID + "'" 
										+ ", A.LEVEL_NO+1,A.L_DEP_UID from US_DEP_PARENT_SEARCH as A where DEP_UID='"
										+ strPUID + "'";
								CAccessDB.NonQuery( strSQL);

								//作成或は移動したノードのUIDを記憶しておく
								FrmMain.strCreatedUID = strDepUID;

								CAccessDB.Commit();
								break;

								// 4:クラス
							case 4:
								CAccessDB.BeginTransaction();

								// A class UID uses only the class kind code; the class row refers
								// to its parent through DEP_UID = strPUID.
								string strCreatedUID = Common.CreateUID( CLASS_UID, "", "", out strReturn);
								if (strReturn != null) throw new Exception(strReturn);
								
								strSQL =  "insert into BF_CLASS_M (CLASS_ID,DEP_UID,CLASS_NAME,POLICYSET_ID,PRIORITY_ID)"
										  + "VALUES('" + strCreatedUID 
										  + "','" + strPUID 
										  + "','" + CAccessDB.SQL_STR( this.txtName.Text.Trim())
										  + "'," + GetHashKey( hshPolicySet, cmbPolicySet.Text)
										  + "," + GetHashKey( hshPriority, cmbPriority.Text) + ")";
								CAccessDB.NonQuery( strSQL);

								//作成或は移動したノードのUIDを記憶しておく
								FrmMain.strCreatedUID = strCreatedUID;

								CAccessDB.Commit();
								break;
						}

						//戻り値はOKで返す
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					else
					{
						//それぞれ処理を行う
						switch( nType)
						{
								// 2:会社
							case 2:
								//ドロップダウン未選択確認
								if (this.cmbPolicySet.Text.Equals("未構成"))
								{								
									string strMsg = Common.GetResourceString("MES_FRMSETGROUP_SELCOMPANYPLCSET");
									MessageBox.Show(this, string.Format(strMsg, Common.GetResourceString("MES_COMM_POLICYSET")), 
										Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									this.cmbPolicySet.Focus();
									return;
								}

								CAccessDB.BeginTransaction();

								// 上位レイヤーの部署の名称を変更する
								strSQL = "update US_DEPARTMENT_M set DEP_NAME='" + CAccessDB.SQL_STR( this.txtName.Text.Trim()) + "' where DEP_UID='" + strUID  + "'";
								CAccessDB.NonQuery( strSQL);

								// 下位レイヤー以下の部署の名称を変更する
								strSQL = "update US_DEPARTMENT_M set CO_NAME='" + CAccessDB.SQL_STR( this.txtName.Text.Trim())
										  + "' where CO_UID='" + strCoUID + "'";
								CAccessDB.NonQuery( strSQL);

								//存在確認SQL
								strSQL = "select * from BF_DEPARTMENT_M where DEP_UID='" + strUID + "'";
								// BF_DEPARTMENT_M may lack a row for this department (Init's left
								// join allows that), so it is updated when present and inserted
								// otherwise.
								dsDep = CAccessDB.Fill( strSQL);
								//存在確認SQL使用
								
								if( dsDep.Tables[0].Rows.Count != 0 )
								{
									strSQL = "update BF_DEPARTMENT_M set POLICYSET_ID=" + GetHashKey( hshPolicySet, cmbPolicySet.Text)
											  + ",PRIORITY_ID=" + GetHashKey( hshPriority, cmbPriority.Text)
											  + " where DEP_UID='" + strUID + "'";
								}
								else
								{
									strSQL = "insert BF_DEPARTMENT_M(DEP_UID,POLICYSET_ID,PRIORITY_ID) values( '" 
											  + strUID  + "'," 
											  + GetHashKey( hshPolicySet, cmbPolicySet.Text) 
											  + "," + GetHashKey( hshPriority, cmbPriority.Text) + ")";
								}
								CAccessDB.NonQuery( strSQL);

								CAccessDB.Commit();
								break;

								// 1:未登録
								// 3:部署
							case 1:
							case 3:
								// Departments and unregistered groups change only DEP_NAME here;
								// CO_NAME on other rows is left untouched.
								CAccessDB.BeginTransaction();

								// 上位レイヤーの部署の名称を変更する
								strSQL = "update US_DEPARTMENT_M set DEP_NAME='" + CAccessDB.SQL_STR( this.txtName.Text.Trim())
										  + "' where DEP_UID='" + strUID  + "'";
								CAccessDB.NonQuery( strSQL);

								//存在確認SQL
								strSQL = "select * from BF_DEPARTMENT_M where DEP_UID='" + strUID + "'";
								dsDep = CAccessDB.Fill( strSQL);

								//存在確認SQL使用
								if( dsDep.Tables[0].Rows.Count != 0 )
								{
									strSQL = "update BF_DEPARTMENT_M set POLICYSET_ID=" + GetHashKey( hshPolicySet, cmbPolicySet.Text)
											  + ",PRIORITY_ID=" + GetHashKey( hshPriority, cmbPriority.Text)
											  + " where DEP_UID='" + strUID + "'";
								}
								else
								{
									strSQL = "insert BF_DEPARTMENT_M(DEP_UID,POLICYSET_ID,PRIORITY_ID) values( '"
											  + strUID  + "'," + GetHashKey( hshPolicySet, cmbPolicySet.Text) 
											  + "," + GetHashKey( hshPriority, cmbPriority.Text) + ")";
								}
								CAccessDB.NonQuery( strSQL);
								CAccessDB.Commit();
								break;

								// 4:クラス
							case 4:
								CAccessDB.BeginTransaction();

								// A class keeps name, policy set and priority in one BF_CLASS_M
								// row, so one update covers all three.
								strSQL = "update BF_CLASS_M set CLASS_NAME='" + CAccessDB.SQL_STR( this.txtName.Text.Trim() ) 
										  + "', POLICYSET_ID=" + GetHashKey( hshPolicySet, cmbPolicySet.Text)
										  + ",PRIORITY_ID=" + GetHashKey( hshPriority, cmbPriority.Text)
										  + " where CLASS_ID='" + strUID  + "'";
								CAccessDB.NonQuery( strSQL);

								CAccessDB.Commit();
								break;
						}
						//作成或は移動したノードのUIDを記憶しておく
						FrmMain.strCreatedUID = strUID;

						//戻り値はOKで返す
						this.DialogResult = DialogResult.OK;
						// In edit mode FrmMain.strCreatedUID gets the edited node's own UID rather
						// than a new one.
						this.Close();
					}
				}
				catch( Exception ex)
				{
					//エラーならロールバックしてメッセージを表示する
					CAccessDB.Rollback();
					// After rollback the dialog stays open with the user's input so the save can
					// be retried.
					MessageBox.Show( this, ex.Message, Common.GetResourceString("MES_COMM_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// ＣＡＮＣＥＬボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			//フォームを閉じる
			this.Close();
		}

		#endregion
	}
}
