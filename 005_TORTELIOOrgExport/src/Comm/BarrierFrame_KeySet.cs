/*
 * Holds only constants that name Windows registry key paths, value names and default values for
 * one settings hierarchy, with nested structs whose PATH constants follow the subkey layout.
 */
using System;
using System.Resources;
using Microsoft.Win32;

namespace TORTELIO.OrgExport.Comm
{
    /// <summary>
    /// Every PATH in this hierarchy ends in a backslash, so a value or subkey name can be appended
    /// directly without adding a separator.
    /// </summary>
    public struct BARRIERFRAME_KEYSET 
    {
        public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\";
        public const string KEY_DSNNAME = "DSNName";		
        public const string KEY_DBUSERID = "DBUserID";
        public const string KEY_DBPWD = "DBPWD";			
		
        public const string DSNNAME_DEFAULT = "";		
        public const string DBUSERID_DEFAULT = "";
        public const string DBPWD_DEFAULT = "";

        /// <summary>
        /// Nested PATH values are full paths from SOFTWARE rather than paths relative to the
        /// parent, so each can be opened on its own.
        /// </summary>
        public struct MainManager
        {
            public const string  PATH = @"SOFTWARE\TORTELIO\BarrierFrame\MainManager\";
            public const string  KEY_INSTALLPATH = "InstallPath";
        }
        public struct UI
        {
            public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\";
            public struct MAIN
            {
                public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\";
                public const string KEY_CURRENTPATH = "CurrentPath";
                public const string KEY_TYPE = "Type";
                public const string KEY_WIDTH = "Width";
                public const string KEY_HEIGHT = "Height";
                public const string KEY_TREEWIDTH = "TreeWidth";		
                /// <summary>
                /// The lowercase value name still matches a value stored as "State", because
                /// registry value names are case-insensitive.
                /// </summary>
                public const string KEY_STATE = "state";
                public const string KEY_TOP = "Top";
                public const string KEY_LEFT = "Left";
                public const string CURRENTPATH_DEFAULT = "";
                public const string TYPE_DEFAULT = "";
                /// <summary>
                /// The main window defaults to 800 by 600 with a 250-wide tree pane, placed at top
                /// 0 and left 0.
                /// </summary>
                public const int WIDTH_DEFAULT = 800;
                public const int HEIGHT_DEFAULT = 600;
                public const int TREEWIDTH_DEFAULT = 250;
                public const int STATE_DEFAULT = 0;
                public const int TOP_DEFAULT = 0;
                public const int LEFT_DEFAULT = 0;
                public struct COLUMN
                {
                    public const string PATH = @"SOFTWARE\TORTELIO\BarrierFrame\UI\Main\COLUMN\";
                    public const string KEY_SORT = "Sort";
                    public const string KEY_ORDER = "Order";			
                    public const int SORT_DEFAULT = 0;
                    public const int ORDER_DEFAULT = 0;
                    /// <summary>
                    /// Columns default to sort 0 and order 0, and each column to a width of 100.
                    /// </summary>
                    public const int COLWIDTH_DEFAULT = 100;
                }
            }
        }
    }
}
