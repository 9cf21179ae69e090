/*
 * Holds one record of fifteen string values and has no behaviour of its own. Each private field is
 * read and written only through its matching public property, and nothing checks, trims or
 * converts the values. Callers construct an instance and then set the properties they need.
 */
using System.Xml.Serialization;

namespace OrgImport
{
    /// <summary>
    /// 实体类 TBL_BF_USER_M 。
    /// </summary>
    public class TBL_BF_USER_M
    {
        /// <summary>
        /// Every backing field starts as null and keeps that value until its property is assigned.
        /// No field depends on any other, so properties can be set in any order.
        /// </summary>
        private string _id;
        private string _dep_uid;
        private string _mbr_uid;
        private string _login_account;
        private string _computer_name;
        private string _policyset_id;
        private string _priority_id;
        private string _role_id;
        private string _auth_id;
        private string _privilige;
        private string _co_code;
        private string _dep_code;
        private string _mbr_code;
        private string _policyset_name;
        private string _import_flag;
        /// <summary>
        /// The parameterless constructor does nothing, so a new instance has all fifteen values
        /// null. Code reading an unset property gets null, not an empty string.
        /// </summary>
        public TBL_BF_USER_M()
        { }
        #region Model
        /// <summary>
        /// Each property in this region is a plain pass-through: the setter stores the value
        /// exactly as given, including null, empty or duplicate strings, and the getter returns it
        /// unchanged.
        /// </summary>
        public string ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public string DEP_UID
        {
            set { _dep_uid = value; }
            get { return _dep_uid; }
        }
        public string MBR_UID
        {
            set { _mbr_uid = value; }
            get { return _mbr_uid; }
        }
        public string LOGIN_ACCOUNT
        {
            set { _login_account = value; }
            get { return _login_account; }
        }
        public string COMPUTER_NAME
        {
            set { _computer_name = value; }
            get { return _computer_name; }
        }
        public string POLICYSET_ID
        {
            set { _policyset_id = value; }
            get { return _policyset_id; }
        }
        public string PRIORITY_ID
        {
            set { _priority_id = value; }
            get { return _priority_id; }
        }
        public string ROLE_ID
        {
            set { _role_id = value; }
            get { return _role_id; }
        }
        public string AUTH_ID
        {
            set { _auth_id = value; }
            get { return _auth_id; }
        }
        public string PRIVILIGE
        {
            set { _privilige = value; }
            get { return _privilige; }
        }
        public string CO_CODE
        {
            set { _co_code = value; }
            get { return _co_code; }
        }
        public string DEP_CODE
        {
            set { _dep_code = value; }
            get { return _dep_code; }
        }
        public string MBR_CODE
        {
            set { _mbr_code = value; }
            get { return _mbr_code; }
        }
        public string POLICYSET_NAME
        {
            set { _policyset_name = value; }
            get { return _policyset_name; }
        }
        /// <summary>
        /// Like the others, this value is free text. Nothing here limits which strings it may hold.
        /// </summary>
        public string IMPORT_FLAG
        {
            set { _import_flag = value; }
            get { return _import_flag; }
        }
        #endregion Model

    }
}
