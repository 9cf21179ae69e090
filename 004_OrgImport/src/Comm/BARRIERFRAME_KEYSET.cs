/*
 * Holds the names and default values of stored settings as nested structs whose nesting mirrors
 * the settings path hierarchy. The top level covers database connection and log-level names,
 * MainManager adds an install path, and UI covers main-window layout and column settings. Every
 * member is a compile-time const, so the structs hold no state and need no instance. Callers pair
 * a PATH with a KEY_ name and fall back on the matching _DEFAULT value.
 */
using System;

namespace OrgImport.Comm
{
    public struct BARRIERFRAME_KEYSET
    {
        /// <summary>
        /// Each nested PATH spells out its full path rather than building on this one, so renaming
        /// a segment here means editing every nested PATH as well. Every PATH ends with a
        /// backslash.
        /// </summary>
        public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\";

        public const string KEY_DSNNAME = "DSNName";
        public const string KEY_DBUSERID = "DBUserID";
        public const string KEY_DBPWD = "DBPWD";
        public const string KEY_LEVEL = "LogLevel";

        public const string DSNNAME_DEFAULT = "";
        public const string DBUSERID_DEFAULT = "";
        public const string DBPWD_DEFAULT = "";
        public struct MainManager
        {
            public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\MainManager\";

            public const string KEY_INSTALLPATH = "InstallPath";
        }
        public struct UI
        {
            /// <summary>
            /// BarrierFrame Form Position
            /// </summary>
            public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\";
            public struct MAIN
            {
                public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\";

                public const string KEY_CURRENTPATH = "CurrentPath";
                public const string KEY_TYPE = "Type";
                public const string KEY_WIDTH = "Width";
                public const string KEY_HEIGHT = "Height";
                public const string KEY_TREEWIDTH = "TreeWidth";
                public const string KEY_STATE = "state";
                public const string KEY_TOP = "Top";
                public const string KEY_LEFT = "Left";

                public const string CURRENTPATH_DEFAULT = "";
                public const string TYPE_DEFAULT = "";
                /// <summary>
                /// The default main-window size is 800 by 600 and the default tree width is 250, in
                /// the same units as the stored Width, Height and TreeWidth values.
                /// </summary>
                public const int WIDTH_DEFAULT = 800;
                public const int HEIGHT_DEFAULT = 600;
                public const int TREEWIDTH_DEFAULT = 250;
                public const int STATE_DEFAULT = 0;
                public const int TOP_DEFAULT = 0;
                public const int LEFT_DEFAULT = 0;
                public struct COLUMN
                {
                    /// <summary>
                    ///  BarrierFrame Form Position Columns
                    /// </summary>
                    public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\COLUMN\";
                    /// <summary>
                    /// Sort and Order both default to 0, and COLWIDTH_DEFAULT gives each column a
                    /// width of 100.
                    /// </summary>
                    public const string KEY_SORT = "Sort";
                    public const string KEY_ORDER = "Order";

                    public const int SORT_DEFAULT = 0;
                    public const int ORDER_DEFAULT = 0;
                    public const int COLWIDTH_DEFAULT = 100;
                }

            }
        }


    }
}
