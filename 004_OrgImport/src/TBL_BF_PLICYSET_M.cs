/*
 * Holds two strings, POLICYSET_ID and POLICYSET_NAME, each passed through a property straight to
 * its private field with no checks or conversion.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace OrgImport
{
    public class TBL_BF_PLICYSET_M
    {
        /// <summary>
        /// The constructor sets nothing, so both properties read null until assigned.
        /// </summary>
        public TBL_BF_PLICYSET_M()
        {

        }

        public string POLICYSET_ID
        {
            get
            {
                return policySetId;
            }
            set
            {
                policySetId = value;
            }
        }

        public string POLICYSET_NAME
        {
            get
            {
                return policySetName;
            }
            set
            {
                policySetName = value;
            }
        }

        private System.String policySetId;
        private System.String policySetName;
    
    }
}
