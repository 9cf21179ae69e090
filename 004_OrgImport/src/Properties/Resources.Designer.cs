#pragma warning disable 1591

namespace OrgImport.Properties {
    /// <summary>
    ///   指定された型を使用してローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OrgImport.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての Resource Lookup
        ///   リソース検索のための、現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CSV_ATTACHED_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_ATTACHED_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_CLASSTABLE_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_CLASSTABLE_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_CLASSUSER_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_CLASSUSER_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_COMPUTER_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_COMPUTER_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_DEPARTMENT_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_DEPARTMENT_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_MEMBER_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_MEMBER_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_POLICY_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_POLICY_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string CSV_USER_FILE_NAME {
            get {
                return ResourceManager.GetString("CSV_USER_FILE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (アイコン) に類似した型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon ico1 {
            get {
                object obj = ResourceManager.GetObject("ico1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string MSG__ATTACHED_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG__ATTACHED_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_ALREADYRUN {
            get {
                return ResourceManager.GetString("MSG_ALREADYRUN", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_ATTACHED_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_ATTACHED_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_ATTACHED_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CHECK_FAIL {
            get {
                return ResourceManager.GetString("MSG_CHECK_FAIL", resourceCulture);
            }
        }
        
        internal static string MSG_CHECK_OK {
            get {
                return ResourceManager.GetString("MSG_CHECK_OK", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASS_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASS_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_CLASS_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_CLASS_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_CLASSUSER_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_CLASSUSER_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_CLASSUSER_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_COMM_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_CSV_READ_OK {
            get {
                return ResourceManager.GetString("MSG_COMM_CSV_READ_OK", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_DBCONNECTFAIL {
            get {
                return ResourceManager.GetString("MSG_COMM_DBCONNECTFAIL", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_DBERR {
            get {
                return ResourceManager.GetString("MSG_COMM_DBERR", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_DBINFONULL {
            get {
                return ResourceManager.GetString("MSG_COMM_DBINFONULL", resourceCulture);
            }
        }
        
        internal static string MSG_COMM_TITLE {
            get {
                return ResourceManager.GetString("MSG_COMM_TITLE", resourceCulture);
            }
        }

        internal static string MSG_COMMANDPARAVALID {
            get {
                return ResourceManager.GetString("MSG_COMMANDPARAVALID", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_COMPUTER_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_COMPUTER_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_COMPUTER_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_CSVFILENOTFOUND {
            get {
                return ResourceManager.GetString("MSG_CSVFILENOTFOUND", resourceCulture);
            }
        }
        
        internal static string MSG_DB_CONNECT_OK {
            get {
                return ResourceManager.GetString("MSG_DB_CONNECT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_DB_CONNECTFAIL {
            get {
                return ResourceManager.GetString("MSG_DB_CONNECTFAIL", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_IMPORT_UID_ERROR {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_IMPORT_UID_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_DEPARTMENT_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_DEPARTMENT_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_DEPARTMENT_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_FRM_IMPORT_FILE_NOT_EXIST {
            get {
                return ResourceManager.GetString("MSG_FRM_IMPORT_FILE_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string MSG_FRM_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_FRM_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_FRM_IMPORT_OVER {
            get {
                return ResourceManager.GetString("MSG_FRM_IMPORT_OVER", resourceCulture);
            }
        }
        
        internal static string MSG_FRM_IMPORT_REQ {
            get {
                return ResourceManager.GetString("MSG_FRM_IMPORT_REQ", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_END {
            get {
                return ResourceManager.GetString("MSG_IMPORT_END", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_IMPORT_UID_ERROR {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_IMPORT_UID_ERROR", resourceCulture);
            }
        }

        internal static string MSG_MEMBER_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_MEMBER_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_MEMBER_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_MEMBER_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_MEMBER_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_NEW_UPDATE_MODE_SELECT {
            get {
                return ResourceManager.GetString("MSG_NEW_UPDATE_MODE_SELECT", resourceCulture);
            }
        }
        
        internal static string MSG_ODBC_RESOURCE_NAME_NONE {
            get {
                return ResourceManager.GetString("MSG_ODBC_RESOURCE_NAME_NONE", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_POLICY_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_POLICY_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_POLICY_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_POLICY_DB_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_PRECOMMENT {
            get {
                return ResourceManager.GetString("MSG_PRECOMMENT", resourceCulture);
            }
        }
        
        internal static string MSG_PRECOMMENT_NEW1 {
            get {
                return ResourceManager.GetString("MSG_PRECOMMENT_NEW1", resourceCulture);
            }
        }
        
        internal static string MSG_PRECOMMENT_NEW2 {
            get {
                return ResourceManager.GetString("MSG_PRECOMMENT_NEW2", resourceCulture);
            }
        }
        
        internal static string MSG_PRECOMMENT_UPDATE {
            get {
                return ResourceManager.GetString("MSG_PRECOMMENT_UPDATE", resourceCulture);
            }
        }
        
        internal static string MSG_PWD_NONE {
            get {
                return ResourceManager.GetString("MSG_PWD_NONE", resourceCulture);
            }
        }
        
        internal static string MSG_READINIFILEFAILED {
            get {
                return ResourceManager.GetString("MSG_READINIFILEFAILED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_DUP_KEY_REDO_FAILED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_DUP_KEY_REDO_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_DUP_KEY_REDO_OK {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_DUP_KEY_REDO_OK", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_FILE_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_FILE_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_IMPORT_FAILED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_IMPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_IMPORT_OK {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_IMPORT_OK", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_IMPORT_START {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_IMPORT_START", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_INSERT_FAILED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_INSERT_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_MAKE_SQL_FAILED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_MAKE_SQL_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_NO_DATA {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_NO_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_READ_ERR {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_READ_ERR", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_RECORD_INSERT_FIALED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_RECORD_INSERT_FIALED", resourceCulture);
            }
        }
        
        internal static string MSG_USER_CSV_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("MSG_USER_CSV_UPDATE_FAILED", resourceCulture);
            }
        }

        internal static string MSG_USER_DB_DATA_ERROR {
            get {
                return ResourceManager.GetString("MSG_USER_DB_DATA_ERROR", resourceCulture);
            }
        }

        internal static string MSG_USER_NAME_NONE {
            get {
                return ResourceManager.GetString("MSG_USER_NAME_NONE", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
