/*
 * Carries five string values, POLICYSET_ID, PRODUCT_ID, FILE_NAME, POLICYSET_NAME and IMPORT_FLAG,
 * as one record; each property reads and writes its own private field directly, with no validation
 * or trimming, and no property depends on another's state.
 */
using System.Data.OleDb;
using System.Windows.Forms;

namespace OrgImport
{
    public class TBL_BF_PLICY_M
    {
        /// <summary>
        /// Leaves every field unset, so a new instance reports null for all five properties until
        /// the caller assigns them.
        /// </summary>
        public TBL_BF_PLICY_M()
        {
        }

        public string POLICYSET_ID
        {
            get
            {
                return this.policySetId;
            }
            set
            {
                this.policySetId = value;
            }
        }

        public string PRODUCT_ID
        {
            get
            {
                return this.productId;
            }
            set
            {
                this.productId = value;
            }
        }

        public string FILE_NAME
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        public string POLICYSET_NAME
        {
            get
            {
                return this.policySetName;
            }
            set
            {
                this.policySetName = value;
            }
        }

        /// <summary>
        /// IMPORT_FLAG is plain text rather than a bool, so any string, including empty or null, is
        /// stored as given.
        /// </summary>
        public string IMPORT_FLAG
        {
            get
            {
                return this.importFlag;
            }
            set
            {
                this.importFlag = value;
            }
        }

        private string policySetId;

        private string productId;

        private string fileName;

        private string policySetName;

        private string importFlag;
    }
}
