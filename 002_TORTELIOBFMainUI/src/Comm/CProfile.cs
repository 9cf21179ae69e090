/*
 * Reads and writes INI settings through the Win32 private-profile API: one main file,
 * BFSettings.ini, in the settings folder, plus one product INI for each *.ini file found directly
 * inside that folder's immediate subfolders. Loading checks each key, writes one line per invalid
 * key to an error log in the working directory, and keeps going so that every problem is reported;
 * the result is false if any check failed. Product entries are kept in a list sorted by ascending
 * ID, and later files with an ID already present are dropped. SaveAll writes the main file from
 * the loaded settings and then has each product rewrite its own file. Static helpers wrap the API
 * calls, and two further readers collect numbered key lists whose size must match a declared
 * count.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;

namespace TORTELIO.BFMainUI.Comm
{
    /// <summary>
    /// Holds the main settings object, the sorted product list and the last object-list result. All
    /// three start empty, so LoadAll must run before the getters or SaveAll see real data.
    /// </summary>
    public class CProfile
    {
        /// <summary>
        /// Capacity in characters of the buffer used for every read. A longer value comes back cut
        /// off by the API rather than raising an error.
        /// </summary>
        private const int iMaxLine = 4096; //1行最大文字列
        // select type
        private const int iMaxLogTypesCount = 200;
        /// <summary>
        /// Number of numbered keys probed per list. Add-ins use keys 0..199 and log types use keys
        /// 1..200, so entries beyond these are never read.
        /// </summary>
        private const int iMaxAddinCount = 200;
        private const int iMaxFuncsCount = 200;
        /// <summary>
        /// Bound for the database list readers, which probe suffixes 0..199 in each section.
        /// </summary>
        private const int iMaxCount = 200;

        /// <summary>
        /// Returns the number of characters copied, or 0 when the key is missing or its value is
        /// empty. Both readers below therefore treat 0 as "absent".
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetPrivateProfileString(
            string section, //取得する Key の書かれている Section
            string key,		//取得する Key
            string def,		//指定した Key が見つからなかったとき返される値
            System.Text.StringBuilder retVal, //Key に対応する値が返される

            int size, //値を返すすバッファのサイズ
            string filePath);//INIファイルのファイル名と完全パス

        /// <summary>
        /// Returns false on failure, and SetValueString and SetValueInt pass that result back.
        /// Passing a null key is what EraseSection relies on to drop a whole section.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool WritePrivateProfileString(
            string section, //書き込む Section
            string key,		//書き込む Key
            string val,		//書き込む値
            string filePath);//INI ファイルのファイル名と完全パス
                             //==================================================================================
                             //【注意】
                             //Section名、Key名を無指定で呼び出した場合は全て消去される。
                             //==================================================================================
        public const string strcBFProfileName = "BFSettings.ini";

        //プロダクト情報
        public class BF_PRODUCT_INFO
        {
            //===================================================
            //プロダクト名称
            public string strProductName = "BarrierFrame";
            //プロダクトID
            public int nProductID = 1;
            //プロダクトバージョン
            public string strProductVersion = "";
            //プロダクトインストールPATH
            public string strProductInstallPath = "";
            //プロダクトログパス
            public string strProductLogPath = "";
            //プロダクトログファイル名
            public string strProductLogName = "";

            //運行モード
            public int nRunMode = 0;
            //DBサーバIPアドレス
            public string strDBServerIP = "";
            //DBサーバポート
            public int nDBServerPort = 8011;
            //機器通信ポート
            public int nMachinePort = 8010;
            //機器応答タイムアウト間（ms）
            public int nMachineTimeOut = 10000;
            //機器タイプ(1：6010i、2：5010Nex、３：同期機器)
            public int nMachineType = 2;
            //機器接続リストパス
            public string strSubListPath = "";
            //機器接続リストファイル名
            public string strSubListFileName = "";
            //最大接続数
            public int nMaxConnections = 200;

            //ログメモリ保持件数
            public int nLogSize = 100;
            //画面ログ取得スケジュール
            public string strLogGetSchedule = "";
            //画面ログ削除スケジュール
            public string strLogDelSchedule = "";
            //システムログ切り捨てフラグ(0：切捨てない1：切捨てる)
            public int nLogDelFlag = 0;
            //システムログ切捨て条件単位(0：日数単位1：件数単位)
            public int nLogDelConditionUnit = 0;
            //システムログ切捨て条件日数 or 件数
            public int nLogDelCondition = 0;
            //システムログ切捨て時バックアップフラグ(0：クリアなしで切捨て削除1：バックアップファイルを取って切捨て削除)
            public int nLogBackup = 0;
            //ファイル削除スケジュール
            public string strFileDelSchedule = "";
            //接続管理自動更新スケジュール
            public int nSubCheSchedule = 0;
            //===================================================

            //----------------------------------------------------------------------
            //PROFILE読み込み
            //----------------------------------------------------------------------
            public bool Load(string strBFProductInfoPath)
            {
                // The flag starts true, and each failed check clears it, but loading continues so
                // every bad key gets its own log line. Some invalid values are replaced by a
                // default (ID, run mode, both ports, timeout, log size); others stay as read (IP,
                // machine type, the log flags, SUB_CHESCHEDULE). The sub-list path and file name,
                // LOG_DELCONDITION and MAX_CONNECTIONS are not checked at all, so a missing
                // MAX_CONNECTIONS key replaces the default 200 with 0.
                bool bRet = true;
                //プロダクト名称
                strProductName = GetValueString("PRODUCT_INFO", "PRODUCT_NAME", strBFProductInfoPath);
                // GetValueString returns "" for a missing key and for an empty value alike, so
                // both cases are caught here. The field is left empty rather than restored to its
                // default.
                if (strProductName == "")
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "PRODUCT_INFO\\PRODUCT_NAME");
                }

                //プロダクトID
                nProductID = GetValueInt("PRODUCT_INFO", "PRODUCT_ID", strBFProductInfoPath);
                // Only ID 1 is accepted. Any other value, including the 0 produced by a missing
                // key, is logged and forced back to 1.
                if (nProductID != 1)
                {
                    bRet = false;
                    nProductID = 1;
                    WriteErrLog(strBFProductInfoPath, "PRODUCT_INFO\\PRODUCT_ID");
                }

                //プロダクトバージョン
                strProductVersion = GetValueString("PRODUCT_INFO", "PRODUCT_VERSION", strBFProductInfoPath);

                //プロダクトログパス
                strProductLogPath = GetValueString("PRODUCT_INFO", "PRODUCT_LOGPATH", strBFProductInfoPath);
                // A missing log folder is created on the spot. The key is reported only when
                // CAccessFile.CreateDirectory returns null.
                if (!IsFolderExist(strProductLogPath))
                {
                    if (CAccessFile.CreateDirectory(strProductLogPath) == null)
                    {
                        bRet = false;
                        WriteErrLog(strBFProductInfoPath, "PRODUCT_INFO\\PRODUCT_LOGPATH");
                    }
                }

                //プロダクトログファイル名
                strProductLogName = GetValueString("PRODUCT_INFO", "PRODUCT_LOGNAME", strBFProductInfoPath);
                if ("" == strProductLogName)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "PRODUCT_INFO\\PRODUCT_LOGNAME");
                }

                //運行モード
                nRunMode = GetValueInt("COMM_SETTINGS", "RUN_MODE", strBFProductInfoPath);
                // Only 0 and 1 are valid. Anything else, for example 2, is logged and reset to 0.
                if (nRunMode != 0 && 1 != nRunMode)
                {
                    nRunMode = 0;
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\RUN_MODE");
                }

                //DBサーバIPアドレス
                strDBServerIP = GetValueString("COMM_SETTINGS", "DBSERV_IP", strBFProductInfoPath);
                // Validity is decided entirely by DataCheck.CheckIPAddr. A rejected address is
                // logged but stays in the field unchanged.
                if (!DataCheck.CheckIPAddr(strDBServerIP))
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\DBSERV_IP");
                }

                //DBサーバポート
                nDBServerPort = GetValueInt("COMM_SETTINGS", "DBSERV_PORT", strBFProductInfoPath);
                // Accepted ports are 1..65534. A missing key yields 0, which fails and restores
                // 8011; 65535 is also rejected.
                if (nDBServerPort <= 0 || nDBServerPort >= 65535)
                {
                    bRet = false;
                    nDBServerPort = 8011;
                    WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\DBSERV_PORT");
                }

                //機器通信ポート
                nMachinePort = GetValueInt("COMM_SETTINGS", "MACHINE_PORT", strBFProductInfoPath);
                // Same range and handling as the database port, with 8010 as the fallback.
                if (nMachinePort <= 0 || nMachinePort >= 65535)
                {
                    bRet = false;
                    nMachinePort = 8010;
                    WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\MACHINE_PORT");
                }

                //機器応答タイムアウト間（ms）
                nMachineTimeOut = GetValueInt("COMM_SETTINGS", "MACHINE_TIMEOUT", strBFProductInfoPath);
                // A zero or negative timeout, including the 0 from a missing key, is logged and
                // replaced by 10000 ms.
                if (nMachineTimeOut <= 0)
                {
                    bRet = false;
                    nMachineTimeOut = 10000;
                    WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\MACHINE_TIMEOUT");
                }

                //機器タイプ(1：6010i、2：5010Nex、３：同期機器)
                nMachineType = GetValueInt("COMM_SETTINGS", "MACHINE_TYPE", strBFProductInfoPath);
                // Types 0 through 3 pass. Any other number is logged but left in the field as
                // read, so callers can still see an out-of-range value.
                switch (nMachineType)
                {
                    case 0: break;
                    case 1: break;
                    case 2: break;
                    case 3: break;
                    default:
                        bRet = false;
                        WriteErrLog(strBFProductInfoPath, "COMM_SETTINGS\\MACHINE_TYPE");
                        break;
                }

                //機器接続リストパス
                strSubListPath = GetValueString("COMM_SETTINGS", "SUBLIST_PATH", strBFProductInfoPath);

                //機器接続リストファイル名
                strSubListFileName = GetValueString("COMM_SETTINGS", "SUBLIST_FILENAME", strBFProductInfoPath);

                //最大接続数
                nMaxConnections = GetValueInt("COMM_SETTINGS", "MAX_CONNECTIONS", strBFProductInfoPath);

                //ログメモリ保持件数
                nLogSize = GetValueInt("LOG_SETTINGS", "LOG_SIZE", strBFProductInfoPath);
                // Accepted range is 1..10000. For example, 20000 or a missing key (0) is logged
                // and replaced by 100.
                if (nLogSize <= 0 || nLogSize > 10000)
                {
                    bRet = false;
                    nLogSize = 100;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_SIZE");
                }

                //画面ログ取得スケジュール
                strLogGetSchedule = GetValueString("LOG_SETTINGS", "LOG_GETSCHEDULE", strBFProductInfoPath);
                // Only emptiness is checked for the schedule strings; their content is stored as
                // written.
                if ("" == strLogGetSchedule)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_GETSCHEDULE");
                }

                //画面ログ削除スケジュール
                strLogDelSchedule = GetValueString("LOG_SETTINGS", "LOG_DELSCHEDULE", strBFProductInfoPath);
                if ("" == strLogDelSchedule)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_DELSCHEDULE");
                }

                //システムログ切り捨てフラグ(0：切捨てない1：切捨てる)
                nLogDelFlag = GetValueInt("LOG_SETTINGS", "LOG_DELFLAG", strBFProductInfoPath);
                // A value other than 0 or 1 is logged but kept, unlike RUN_MODE, which is reset.
                if (nLogDelFlag != 0 && nLogDelFlag != 1)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_DELFLAG");
                }

                //システムログ切捨て条件単位(0：日数単位1：件数単位)
                nLogDelConditionUnit = GetValueInt("LOG_SETTINGS", "LOG_DELCONDITIONUNIT", strBFProductInfoPath);
                if (nLogDelConditionUnit != 0 && nLogDelConditionUnit != 1)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_DELCONDITIONUNIT");
                }

                //システムログ切捨て条件日数 or 件数
                nLogDelCondition = GetValueInt("LOG_SETTINGS", "LOG_DELCONDITION", strBFProductInfoPath);

                //システムログ切捨て時バックアップフラグ(0：クリアなしで切捨て削除1：バックアップファイルを取って切捨て削除)
                nLogBackup = GetValueInt("LOG_SETTINGS", "LOG_BACKUP", strBFProductInfoPath);
                // Same rule as the other flags: only 0 and 1 pass, and a bad value stays in the
                // field.
                if (nLogBackup != 0 && nLogBackup != 1)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "LOG_SETTINGS\\LOG_BACKUP");
                }

                //ファイル削除スケジュール
                strFileDelSchedule = GetValueString("SCHEDULE_SETTINGS", "FILE_DELSCHEDULE", strBFProductInfoPath);
                if ("" == strFileDelSchedule)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "SCHEDULE_SETTINGS\\FILE_DELSCHEDULE");
                }

                //接続管理自動更新スケジュール
                nSubCheSchedule = GetValueInt("SCHEDULE_SETTINGS", "SUB_CHESCHEDULE", strBFProductInfoPath);
                // Only negative values are rejected, so 0, which is also what a missing key reads
                // as, passes.
                if (nSubCheSchedule < 0)
                {
                    bRet = false;
                    WriteErrLog(strBFProductInfoPath, "SCHEDULE_SETTINGS\\SUB_CHESCHEDULE");
                }

                // True only when every check above passed. The fields are filled in either case.
                return bRet;
            }
        }

        /// <summary>
        /// Describes one product INI file. The path passed to the constructor is fixed, exposed
        /// read-only through strPathName, and used by Load, Save and the list readers. Paths are
        /// stored in their raw form and resolved against the install path each time they are read.
        /// </summary>
        public class PRODUCT_INFO
        {
            //製品ＩＤ
            public int nProductID = 0;
            //取り扱いポリシー数
            public int nProductPolicyMax;
            //出力ログ数
            public int nProductLogCnt;
            //INIファイル名称
            private string strProductIniFileName = "";

            //プロダクト名称
            public string strProductName = "";
            //プロダクトバージョン
            public string strProductVersion = "";
            //プロダクトエキストラ名
            public string strProductExtraName = "";
            //インストール先相対Path
            private string m_strProductInstallPath = "";
            //プロダクト定義ファイル格納フォルダPATH
            private string m_strProductDefinePath = "";
            //プロダクトログファイルPATH
            private string m_strProductLogPath = "";
            //ログタイプ情報
            public ArrayList alLogTypes = new ArrayList();
            //ポリシーエディタ
            private string m_strPolicyEdit = "";
            //アドインTOOLs
            public ArrayList alAddins = new ArrayList();

            /// <summary>
            /// Only records the file path and does no file access. Load must be called to fill the
            /// fields.
            /// </summary>
            public PRODUCT_INFO(string strPathName)
            {
                strProductIniFileName = strPathName;
            }

            /// <summary>
            /// The getter always ends the path with a backslash, so relative paths can be appended
            /// directly. For example, "C:\App" reads back as "C:\App\". Save writes the raw stored
            /// form, not this one.
            /// </summary>
            public string strProductInstallPath
            {
                get
                {
                    if (m_strProductInstallPath.EndsWith("\\"))
                        return m_strProductInstallPath;
                    else
                        return m_strProductInstallPath + "\\";
                }
                set
                {
                    m_strProductInstallPath = value;
                }
            }
            //プロダクト定義ファイル格納フォルダPATH
            public string strProductDefinePath
            {
                get
                {
                    // Resolved on every read: a value containing ':' is kept as is, a leading
                    // %NAME% is expanded, and anything else is appended to the install path. The
                    // result always ends in a backslash, for example "Log" under "C:\App" gives
                    // "C:\App\Log\".
                    return GetFullPath(m_strProductDefinePath, strProductInstallPath);
                }
                set
                {
                    m_strProductDefinePath = value;
                }
            }
            //プロダクトログファイルPATH
            public string strProductLogPath
            {
                get
                {
                    // Resolved by the same rules as the define path, so a later change to the
                    // install path changes the result.
                    return GetFullPath(m_strProductLogPath, strProductInstallPath);
                }
                set
                {
                    m_strProductLogPath = value;
                }
            }
            //ポリシーエディタ
            public string strPolicyEdit
            {
                get
                {
                    // Uses the file variant of resolution, which adds no trailing backslash, so
                    // the result still names a file.
                    return GetFullPathFile(m_strPolicyEdit, strProductInstallPath);
                }
                set
                {
                    m_strPolicyEdit = value;
                }
            }

            /// <summary>
            /// Read-only, so a product object always reads from and saves back to the file it was
            /// created for.
            /// </summary>
            public string strPathName
            {
                get
                {
                    return strProductIniFileName;
                }
            }

            /// <summary>
            /// Writes the raw m_ fields rather than the resolved getters, so relative and %NAME%
            /// forms survive a load/save round trip. It returns true whatever the individual writes
            /// report.
            /// </summary>
            public bool Save()
            {
                SetValueString("PRODUCT_INFO", "PRODUCT_NAME", strProductName, strPathName);
                SetValueInt("PRODUCT_INFO", "PRODUCT_ID", nProductID, strPathName);
                SetValueString("PRODUCT_INFO", "PRODUCT_VERSION", strProductVersion, strPathName);
                SetValueString("PRODUCT_INFO", "PRODUCT_EXTRANAME", strProductExtraName, strPathName);
                SetValueString("PRODUCT_INFO", "PRODUCT_INSTALLPATH", m_strProductInstallPath, strPathName);
                SetValueInt("PRODUCT_INFO", "PRODUCT_POLICYMAX", nProductPolicyMax, strPathName);
                SetValueString("PRODUCT_SETTINGS", "PRODUCT_DEFINEPATH", m_strProductDefinePath, strPathName);
                SetValueString("PRODUCT_SETTINGS", "PRODUCT_LOGPATH", m_strProductLogPath, strPathName);
                SetValueInt("PRODUCT_SETTINGS", "PRODUCT_LOGTYPE", nProductLogCnt, strPathName);
                SetValueString("PRODUCT_COMMANDS", "POLICY_EDIT", m_strPolicyEdit, strPathName);
                // The section is cleared before rewriting so that keys with higher indexes from an
                // earlier, longer list don't linger. For example, saving 3 add-ins over a file
                // that held 5 would otherwise leave ADDIN_TOOL3 and ADDIN_TOOL4 behind.
                EraseSection("PRODUCT_ADDIN", strPathName);
                SetAddins(alAddins, strPathName);
                // LOG_TYPES is erased here as well, because SetLogTypes erases it only when the
                // list is not empty.
                EraseSection("LOG_TYPES", strPathName);
                // Log types are written with 1-based key numbers, matching the numbering
                // GetLogTypes reads.
                SetLogTypes(strPathName);

                return true;
            }

            //---------------------------------------------------
            // ログ取得タイプ情報
            //---------------------------------------------------
            public bool GetLogTypes()
            {
                // Scans LOG_TYPE1..LOG_TYPE200 and adds one entry per non-empty value. Gaps are
                // skipped rather than ending the scan, and list order follows the key numbers.
                bool blnRetn = true;
                try
                {
                    string strTmp = null;

                    // Clearing first makes repeated calls replace the list rather than add to it.
                    alLogTypes.Clear();

                    for (int i = 0; i < iMaxLogTypesCount; i++)
                    {
                        // Numbering here is 1-based, while add-ins use 0-based keys. SetLogTypes
                        // must use the same base as this loop.
                        strTmp = GetValueString("LOG_TYPES", "LOG_TYPE" + (i + 1).ToString(), strPathName);
                        if (strTmp.Length != 0)
                        {
                            LOG_TYPE ThisLogType = new LOG_TYPE();
                            ThisLogType.strLogType = strTmp;
                            alLogTypes.Add(ThisLogType);

                            if ("" == strTmp)
                            {
                                blnRetn = false;
                                WriteErrLog(strPathName, "LOG_TYPES\\LOG_TYPE" + (i + 1).ToString());
                            }
                        }
                    }

                    return blnRetn;
                }
                catch (Exception ex)
                {
                    // エラー
                    throw ex;
                }
            }

            //アドイン情報
            public bool GetAddins()
            {
                // Rebuilds the add-in list from ADDIN_TOOLNAMEn/ADDIN_TOOLn pairs for n = 0..199,
                // skipping gaps. The list is recreated if it was set to null.
                bool blnRetn = true;
                try
                {
                    string strToolDispNameTmp = null;
                    string strToolNameTmp = null;

                    if (alAddins == null)
                        alAddins = new ArrayList();
                    else
                        alAddins.Clear();

                    for (int i = 0; i < iMaxAddinCount; i++)
                    {
                        strToolDispNameTmp = GetValueString("PRODUCT_ADDIN", "ADDIN_TOOLNAME" + i.ToString(), strPathName);
                        strToolNameTmp = GetValueString("PRODUCT_ADDIN", "ADDIN_TOOL" + i.ToString(), strPathName);
                        // An entry is created only when the ADDIN_TOOLn value is non-empty. A
                        // display name without a tool key adds nothing.
                        if (strToolNameTmp.Length != 0 || strToolNameTmp.Length != 0)
                        {
                            // The add-in keeps a reference to this product, so its tool path is
                            // resolved against whatever the install path is at the time it is
                            // read.
                            PRODUCT_ADDIN ThisProductAddin = new PRODUCT_ADDIN(this);
                            ThisProductAddin.strToolDispName = strToolDispNameTmp;
                            ThisProductAddin.strToolName = strToolNameTmp;
                            // Existence is tested on the resolved path. A missing tool is logged
                            // under a key name without its index, and the entry is still added.
                            if (!IsFileExist(ThisProductAddin.strToolName))
                            {
                                blnRetn = false;
                                WriteErrLog(strPathName, "PRODUCT_ADDIN\\ADDIN_TOOL");
                            }
                            alAddins.Add(ThisProductAddin);
                        }
                    }

                    return blnRetn;
                }
                catch (Exception ex)
                {
                    // エラー
                    throw ex;
                }
            }

            /// <summary>
            /// Holds one add-in's display name and raw tool path. Its owning product supplies the
            /// base folder for resolution.
            /// </summary>
            public class PRODUCT_ADDIN
            {
                private PRODUCT_INFO pi = null;

                public PRODUCT_ADDIN(PRODUCT_INFO pi)
                {
                    this.pi = pi;
                }
                public string strToolName
                {
                    get
                    {
                        // Resolved on every get using the file rules, so the result has no
                        // trailing backslash.
                        return GetFullPathFile(m_strToolName, pi.strProductInstallPath);
                    }
                    set
                    {
                        m_strToolName = value;
                    }
                }
                public string strToolDispName = "";
                /// <summary>
                /// Public raw value. SetAddins writes this rather than the resolved property, so
                /// the saved form stays relative or %NAME%-based.
                /// </summary>
                public string m_strToolName = "";

            };

            /// <summary>
            /// The section is erased only when the list has entries, which is why Save also erases
            /// it unconditionally first. Keys are written 0..Count-1. The alAddins parameter hides
            /// the field of the same name.
            /// </summary>
            public void SetAddins(ArrayList alAddins, string fileName)
            {
                try
                {
                    if (alAddins.Count > 0)
                        // 既存のセクション(AddIn)情報を削除
                        EraseSection("PRODUCT_ADDIN", fileName);

                    for (int i = 0; i < alAddins.Count; i++)
                    {
                        // Every element must be a PRODUCT_ADDIN. Any other type throws an
                        // InvalidCastException, which the catch rethrows.
                        PRODUCT_ADDIN tempProductAddin = (PRODUCT_ADDIN)alAddins[i];
                        SetValueString("PRODUCT_ADDIN", "ADDIN_TOOLNAME" + i.ToString(), tempProductAddin.strToolDispName, fileName);
                        SetValueString("PRODUCT_ADDIN", "ADDIN_TOOL" + i.ToString(), tempProductAddin.m_strToolName, fileName);
                    }
                }
                catch (Exception ex)
                {
                    // 例外処理
                    throw ex;
                }
            }

            /// <summary>
            /// Same pattern as SetAddins: the section is erased only for a non-empty list, then
            /// LOG_TYPE1..LOG_TYPEn are written in list order.
            /// </summary>
            public void SetLogTypes(string fileName)
            {
                try
                {
                    if (alLogTypes.Count > 0)
                        // 既存のセクション(LOG_TYPES)情報を削除
                        EraseSection("LOG_TYPES", fileName);

                    for (int i = 0; i < alLogTypes.Count; i++)
                    {
                        //ログ取得タイプ情報の設定
                        LOG_TYPE tempLogType = (LOG_TYPE)alLogTypes[i];
                        SetValueString("LOG_TYPES", "LOG_TYPE" + (i + 1).ToString(), tempLogType.strLogType, fileName);
                    }
                }
                catch (Exception ex)
                {
                    // 例外処理
                    throw ex;
                }
            }


            /// <summary>
            /// The install path is read first because the define, log and policy-editor getters
            /// resolve against it. If the install folder neither exists nor can be created, the
            /// define and log folder checks skip creation and log nothing for those keys.
            /// </summary>
            public bool Load()
            {
                bool bRet = true;
                //プロダクト名称
                strProductName = GetValueString("PRODUCT_INFO", "PRODUCT_NAME", strPathName);
                if (strProductName == "")
                {
                    bRet = false;
                    WriteErrLog(strPathName, "PRODUCT_INFO\\PRODUCT_NAME");
                }
                //プロダクトID
                nProductID = GetValueInt("PRODUCT_INFO", "PRODUCT_ID", strPathName);
                //プロダクトバージョン
                strProductVersion = GetValueString("PRODUCT_INFO", "PRODUCT_VERSION", strPathName);
                //プロダクトエキストラ名
                strProductExtraName = GetValueString("PRODUCT_INFO", "PRODUCT_EXTRANAME", strPathName);
                //インストール先相対Path
                strProductInstallPath = GetValueString("PRODUCT_INFO", "PRODUCT_INSTALLPATH", strPathName);
                // The getter has already added a trailing backslash, so the folder test and the
                // creation both see the normalized form.
                if (!IsFolderExist(strProductInstallPath))
                {
                    if (CAccessFile.CreateDirectory(strProductInstallPath) == null)
                    {
                        bRet = false;
                        WriteErrLog(strPathName, "PRODUCT_INFO\\PRODUCT_INSTALLPATH");
                    }
                }
                //取り扱いポリシー数
                nProductPolicyMax = GetValueInt("PRODUCT_INFO", "PRODUCT_POLICYMAX", strPathName);
                //プロダクト定義ファイル格納フォルダPATH
                strProductDefinePath = GetValueString("PRODUCT_SETTINGS", "PRODUCT_DEFINEPATH", strPathName);
                if (!IsFolderExist(strProductDefinePath))
                {
                    // Because of short-circuit evaluation, the folder is created only when the
                    // install folder exists. Only a null from CreateDirectory is reported.
                    if (IsFolderExist(strProductInstallPath) && CAccessFile.CreateDirectory(strProductDefinePath) == null)
                    {
                        bRet = false;
                        WriteErrLog(strPathName, "PRODUCT_SETTINGS\\PRODUCT_DEFINEPATH");
                    }
                }
                //プロダクトログファイルPATH
                strProductLogPath = GetValueString("PRODUCT_SETTINGS", "PRODUCT_LOGPATH", strPathName);
                if (!IsFolderExist(strProductLogPath))
                {
                    if (IsFolderExist(strProductInstallPath) && CAccessFile.CreateDirectory(strProductLogPath) == null)
                    {
                        bRet = false;
                        WriteErrLog(strPathName, "PRODUCT_SETTINGS\\PRODUCT_LOGPATH");
                    }
                }

                //ログ取得タイプ情報
                nProductLogCnt = GetValueInt("PRODUCT_SETTINGS", "PRODUCT_LOGTYPE", strPathName);
                // Log type problems are folded into the result. The list filled here is then
                // compared with the declared count.
                if (!GetLogTypes())
                    bRet = false;

                // PRODUCT_LOGTYPE must equal the number of non-empty LOG_TYPEn keys. For example,
                // declaring 3 while only LOG_TYPE1 and LOG_TYPE2 exist is logged. Save writes this
                // declared count back, not the list size.
                if (nProductLogCnt != alLogTypes.Count)
                {
                    bRet = false;
                    WriteErrLog(strPathName, "PRODUCT_SETTINGS\\PRODUCT_LOGTYPE");
                }
                //ポリシーエディタ
                strPolicyEdit = GetValueString("PRODUCT_COMMANDS", "POLICY_EDIT", strPathName);
                // A missing editor file counts as an error only when the install folder exists.
                if (!IsFileExist(strPolicyEdit) && IsFolderExist(strProductInstallPath))
                {
                    bRet = false;
                    WriteErrLog(strPathName, "PRODUCT_COMMANDS\\POLICY_EDIT");
                }


                // Add-in errors are folded in last. The product's fields are filled whether or not
                // this returns false.
                if (!GetAddins())
                    bRet = false;
                return bRet;
            }

            //ログ取得タイプ情報
            public class LOG_TYPE
            {
                /// <summary>
                /// One log type name, as read from a LOG_TYPEn key.
                /// </summary>
                public string strLogType = "";
                public LOG_TYPE()
                {
                }
            }

            //フィルタリング定義編集機能名称
            public class LOG_FUNC
            {
                public string strFuncName = "";
                public LOG_FUNC()
                {
                }
            }
        };

        //--------------------------------------------
        // プロダクト情報
        //--------------------------------------------
        private BF_PRODUCT_INFO bfProductInfo = new BF_PRODUCT_INFO();

        // 製品情報
        private ArrayList alProductsInfo = new ArrayList();


        //--------------------------------------------
        // DB作成-ファイル名配列
        //--------------------------------------------
        private ArrayList alSqlIniFileName = new ArrayList();

        /// <summary>
        /// Shared instance created when the type is first used. State loaded through it is what the
        /// rest of the program reads, though other instances can still be constructed.
        /// </summary>
        public static CProfile theProfile = new CProfile();

        public CProfile()
        {
        }

        //-------------------------------------------------------------------------
        //Profileから値を取得（文字列）
        //-------------------------------------------------------------------------
        public static string GetValueString(string section, string key, string filePath)
        {
            // A missing key and an empty value both give "", so callers cannot tell them apart.
            // Values longer than 4095 characters come back cut off.
            try
            {
                int rtn = 0;
                System.Text.StringBuilder retVal = new System.Text.StringBuilder(iMaxLine);
                rtn = GetPrivateProfileString(section, key, "", retVal, iMaxLine, filePath);
                if (rtn == 0)
                    return "";
                return retVal.ToString();
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------------------------------
        //Profileから値を取得（数値）
        //-------------------------------------------------------------------------
        public static int GetValueInt(string section, string key, string filePath)
        {
            try
            {
                int rtn = 0;
                System.Text.StringBuilder retVal = new System.Text.StringBuilder(iMaxLine);
                // A missing or empty key gives 0. Otherwise surrounding spaces are trimmed before
                // parsing, so " 42 " gives 42.
                rtn = GetPrivateProfileString(section, key, "", retVal, iMaxLine, filePath);
                if (rtn == 0)
                    return 0;
                else
                {
                    // Non-numeric text such as "abc" throws a FormatException, and a value beyond
                    // Int32 throws an OverflowException. The exception propagates through Load and
                    // LoadAll(string), and only the parameterless LoadAll turns it into false.
                    return Convert.ToInt32(retVal.ToString().Trim());
                }

            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------------------------------
        // Profileに値を設定（文字列）
        //-------------------------------------------------------------------------
        public static bool SetValueString(string section, string key, string keyValue, string filePath)
        {
            try
            {
                // Returns the API's success flag. Most callers here ignore it.
                return WritePrivateProfileString(section, key, keyValue, filePath);
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }


        //-------------------------------------------------------------------------
        // Profileに値を設定（数値）
        //-------------------------------------------------------------------------
        public static bool SetValueInt(string section, string key, int keyValue, string filePath)
        {
            try
            {
                // The number is written as decimal text, the form GetValueInt parses back.
                return WritePrivateProfileString(section, key, keyValue.ToString(), filePath);
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }



        //-------------------------------------------------
        // プロフィール全読み取り
        // 戻り値：導入設定正常終了時        True
        //         導入設定異常発見時の場合  False
        //       ★ ★ ★全異常、結果発見して返す
        //-------------------------------------------------
        public bool LoadAll(string strFolder)
        {
            // Clearing first makes a repeat call rebuild the list from disk instead of merging
            // with it. bfProductInfo is reused, but its Load reassigns every field.
            alProductsInfo.Clear();

            bool bRet = true;
            try
            {
                // A trailing backslash is added to the trimmed folder when missing. An empty or
                // all-space folder makes Substring receive -1 and throw, and the catch rethrows
                // it.
                string strProfilePathTmp = null;
                string strProfilePath = null;
                //strFolderの末尾に「\」がなければ付ける。
                if (strFolder.Trim().Substring(strFolder.Trim().Length - 1, 1).Equals("\\"))
                    strProfilePathTmp = strFolder.Trim();
                else
                    strProfilePathTmp = strFolder.Trim() + "\\";

                strProfilePath = strProfilePathTmp;

                System.Text.StringBuilder sbProfileName = new System.Text.StringBuilder(iMaxLine);

                strProfilePathTmp = strProfilePathTmp + strcBFProfileName;
                // When the main file is missing, nothing else is read and the product list stays
                // empty.
                if (!IsFileExist(strProfilePathTmp))
                {
                    WriteErrLog(strProfilePathTmp, "指定設定ファイルが存在しない。");
                    return false;
                }

                // 1.BFProfile円を取得する
                bRet = bfProductInfo.Load(strProfilePathTmp);
                // 2.EFProfile円を取得する
                string[] folderlist = System.IO.Directory.GetDirectories(strProfilePath);
                // Products come only from *.ini files directly inside each immediate subfolder.
                // Files in the settings folder itself, including the main file, and folders nested
                // deeper are never scanned.
                string[] filelist;

                PRODUCT_INFO tempProductInfo = null;
                foreach (string namelist in folderlist)
                {
                    filelist = System.IO.Directory.GetFiles(namelist, "*.ini");
                    foreach (string file in filelist)
                    {
                        tempProductInfo = new PRODUCT_INFO(file);
                        // A failed load only clears the overall flag. The product is still
                        // considered for the list.
                        if (!tempProductInfo.Load())
                            bRet = false;
                        // For duplicate IDs the first file found wins, and later files with that
                        // ID are loaded and logged but then dropped. Which file comes first
                        // follows the order GetDirectories and GetFiles return.
                        if (FindProductInfo(tempProductInfo.nProductID) != null)
                        {
                            continue;
                        }
                        // Insertion sort: the new entry goes before the first entry with a larger
                        // ID. For example, with IDs [2,5], ID 3 is inserted at index 1.
                        int iIndexTemp = 0;
                        foreach (PRODUCT_INFO tempproduct in alProductsInfo)
                        {
                            if (tempProductInfo.nProductID < tempproduct.nProductID)
                            {
                                alProductsInfo.Insert(iIndexTemp, tempProductInfo);
                                break;
                            }
                            iIndexTemp++;
                        }
                        // When no larger ID is found, the loop runs to the end and iIndexTemp
                        // equals Count, so the entry is appended: with [2,5], ID 7 ends at index
                        // 2. After an Insert, Count has grown past iIndexTemp, so the entry is not
                        // added twice.
                        if (iIndexTemp == alProductsInfo.Count)
                            alProductsInfo.Add(tempProductInfo);
                    }
                }
                // The result starts from the main file's Load result and is cleared by any product
                // failure.
                return bRet;
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------
        // プロフィール全読み取り
        // 戻り値：導入設定正常終了時        True
        //         導入設定異常発見時の場合  False
        //       ★ ★ ★全異常、結果発見して返す
        //-------------------------------------------------
        public bool LoadAll()
        {
            // Uses the configured settings folder. Any exception, such as an unreadable folder or
            // a non-numeric value, becomes false, which callers cannot tell apart from a failed
            // check.
            string strFolder = null;
            try
            {
                //導入先フォルダのパスを取得
                strFolder = getBFProductInfoPath();
                return (LoadAll(strFolder));
            }
            catch
            {
                return false;
            }
        }

        //-------------------------------------------
        // //絶対パスかの判断
        //-------------------------------------------
        private static bool IsFullPath(string strPath)
        {
            // Any string containing ':' counts as absolute, for example "C:\Logs". A path without
            // a colon, such as "\\server\share", is treated as relative.
            if (strPath == null || strPath == "")
                return false;
            return (-1 != strPath.IndexOf(':'));
        }

        //-------------------------------------------
        // //絶対パスに変換
        //-------------------------------------------
        private static string GetFullPath(string strPath, string strParentPath)
        {
            strParentPath = Common.EndWith(strParentPath, "\\");
            string Result;
            if (IsFullPath(strPath))
            {
                Result = strPath;
            }
            else
            {
                // Only a %NAME% at the very start is expanded, and only that one occurrence of the
                // name. If the variable is undefined, GetEnvironmentVariable gives null and
                // Replace removes the placeholder, so "%X%\Logs" becomes "\Logs".
                string strEnvtName = GetEnvtName(strPath);
                if ("" != strEnvtName)
                {
                    Result = strPath.Replace("%" + strEnvtName + "%", System.Environment.GetEnvironmentVariable(strEnvtName));
                }
                else
                {
                    // Leading backslashes are stripped so that "\Log" and "Log" both give parent +
                    // "Log", for example "C:\App\Log".
                    strPath = strPath.TrimStart('\\');
                    Result = strParentPath + strPath;
                }
            }
            return Common.EndWith(Result, "\\");
        }
        /// <summary>
        /// Follows the same three cases as GetFullPath but returns its result without adding a
        /// trailing backslash, since it names a file.
        /// </summary>
        private static string GetFullPathFile(string strPathFile, string strParentPath)
        {
            strParentPath = Common.EndWith(strParentPath, "\\");
            if (IsFullPath(strPathFile))
            {
                return strPathFile;
            }
            else
            {
                string strEnvtName = GetEnvtName(strPathFile);
                if ("" != strEnvtName)
                {
                    return strPathFile.Replace("%" + strEnvtName + "%", System.Environment.GetEnvironmentVariable(strEnvtName));
                }
                else
                {
                    strPathFile = strPathFile.TrimStart('\\');
                    return strParentPath + strPathFile;
                }
            }
        }
        //-------------------------------------------
        // //環境変数名取得
        // 規則：第一文字は％且つ名称の後ルには、また％が付く
        //-------------------------------------------
        private static string GetEnvtName(string strPath)
        {
            // A name is returned only when the string starts with '%' and a second '%' follows.
            // "%APPDATA%\x" gives "APPDATA", "x%A%" gives "", and "%%x" gives an empty name, which
            // callers then treat as a plain relative path.
            if (strPath.IndexOf("%") != 0)
                return "";
            int iPos = strPath.IndexOf("%", 1);
            if (-1 == iPos)
                return "";
            return (strPath.Substring(1, iPos - 1));
        }


        //-------------------------------------------
        // エラーログ出力
        //-------------------------------------------
        public static bool WriteErrLog(string strPathFile, string strKey)
        {
            // The log file is opened in append mode relative to the current working directory, not
            // the settings folder, and is reopened for each line. An I/O failure throws; otherwise
            // the result is always true.
            StreamWriter sw = new StreamWriter(@".\BarrierFrame.Log", true);
            //エラーログファイルの出力フォーマット編集 出力時間 \t エラーファイルIDー禁  \t エラー情報分類　入力無効  
            string strdata = "";

            // Each line holds the time, the file path, the key (or, from LoadAll, a message) and a
            // fixed marker, separated by tabs. '/' and ':' in the format are culture date and time
            // separators, so their output can vary by locale.
            strdata = (DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "\t" + strPathFile + "\t" + strKey + "\t入力無効");

            sw.WriteLine(strdata);
            //close
            sw.Close();
            return true;
        }

        // 全プロファイルファイル（.ini）の書き出し
        public void SaveAll()
        {
            // The folder always comes from getBFProductInfoPath, not from any folder passed to
            // LoadAll. The main file is written there, while each product goes back to the file it
            // was loaded from.
            try
            {
                string strTmpFile = null;
                string strBFSettingsIni = null;
                strBFSettingsIni = getBFProductInfoPath(); //全Profile存在フォルダ
                if (strBFSettingsIni.Trim().Substring(strBFSettingsIni.Trim().Length - 1, 1).Equals("\\"))
                    strBFSettingsIni = strBFSettingsIni.Trim();
                else
                    strBFSettingsIni = strBFSettingsIni.Trim() + "\\";

                strTmpFile = strBFSettingsIni;
                strBFSettingsIni = strBFSettingsIni + strcBFProfileName;
                // EraseSection is called with a null section before any key is written. Every main
                // setting is then written out in full from bfProductInfo.
                EraseSection(null, strBFSettingsIni);
                //プロダクト名称
                SetValueString("PRODUCT_INFO", "PRODUCT_NAME", bfProductInfo.strProductName, strBFSettingsIni);
                //プロダクトID
                SetValueInt("PRODUCT_INFO", "PRODUCT_ID", bfProductInfo.nProductID, strBFSettingsIni);
                //プロダクトバージョン
                SetValueString("PRODUCT_INFO", "PRODUCT_VERSION", bfProductInfo.strProductVersion, strBFSettingsIni);
                //プロダクトログパス
                SetValueString("PRODUCT_INFO", "PRODUCT_LOGPATH", bfProductInfo.strProductLogPath, strBFSettingsIni);
                //プロダクトログファイル名
                SetValueString("PRODUCT_INFO", "PRODUCT_LOGNAME", bfProductInfo.strProductLogName, strBFSettingsIni);
                //運行モード
                SetValueInt("COMM_SETTINGS", "RUN_MODE", bfProductInfo.nRunMode, strBFSettingsIni);
                //DBサーバIPアドレス
                SetValueString("COMM_SETTINGS", "DBSERV_IP", bfProductInfo.strDBServerIP, strBFSettingsIni);
                //DBサーバポート
                SetValueInt("COMM_SETTINGS", "DBSERV_PORT", bfProductInfo.nDBServerPort, strBFSettingsIni);
                //機器通信ポート
                SetValueInt("COMM_SETTINGS", "MACHINE_PORT", bfProductInfo.nMachinePort, strBFSettingsIni);
                //機器応答タイムアウト間（ms）
                SetValueInt("COMM_SETTINGS", "MACHINE_TIMEOUT", bfProductInfo.nMachineTimeOut, strBFSettingsIni);
                //機器タイプ(1：6010i、2：5010Nex、３：同期機器)
                SetValueInt("COMM_SETTINGS", "MACHINE_TYPE", bfProductInfo.nMachineType, strBFSettingsIni);
                //機器接続リストパス
                SetValueString("COMM_SETTINGS", "SUBLIST_PATH", bfProductInfo.strSubListPath, strBFSettingsIni);
                //機器接続リストファイル名
                SetValueString("COMM_SETTINGS", "SUBLIST_FILENAME", bfProductInfo.strSubListFileName, strBFSettingsIni);
                //最大接続数
                SetValueInt("COMM_SETTINGS", "MAX_CONNECTIONS", bfProductInfo.nMaxConnections, strBFSettingsIni);
                //ログメモリ保持件数
                SetValueInt("LOG_SETTINGS", "LOG_SIZE", bfProductInfo.nLogSize, strBFSettingsIni);
                //画面ログ取得スケジュール
                SetValueString("LOG_SETTINGS", "LOG_GETSCHEDULE", bfProductInfo.strLogGetSchedule, strBFSettingsIni);
                //画面ログ削除スケジュール
                SetValueString("LOG_SETTINGS", "LOG_DELSCHEDULE", bfProductInfo.strLogDelSchedule, strBFSettingsIni);
                //システムログ切り捨てフラグ(0：切捨てない1：切捨てる)
                SetValueInt("LOG_SETTINGS", "LOG_DELFLAG", bfProductInfo.nLogDelFlag, strBFSettingsIni);
                //システムログ切捨て条件単位(0：日数単位1：件数単位)
                SetValueInt("LOG_SETTINGS", "LOG_DELCONDITIONUNIT", bfProductInfo.nLogDelConditionUnit, strBFSettingsIni);
                //システムログ切捨て条件日数 or 件数
                SetValueInt("LOG_SETTINGS", "LOG_DELCONDITION", bfProductInfo.nLogDelCondition, strBFSettingsIni);
                //システムログ切捨て時バックアップフラグ(0：クリアなしで切捨て削除1：バックアップファイルを取って切捨て削除)
                SetValueInt("LOG_SETTINGS", "LOG_BACKUP", bfProductInfo.nLogBackup, strBFSettingsIni);
                //ファイル削除スケジュール
                SetValueString("SCHEDULE_SETTINGS", "FILE_DELSCHEDULE", bfProductInfo.strFileDelSchedule, strBFSettingsIni);
                //接続管理自動更新スケジュール
                SetValueInt("SCHEDULE_SETTINGS", "SUB_CHESCHEDULE", bfProductInfo.nSubCheSchedule, strBFSettingsIni);


                // Products are saved in ascending ID order, each through its own Save, which
                // clears and rewrites its add-in and log type sections.
                foreach (PRODUCT_INFO TempProduct in alProductsInfo)
                {
                    TempProduct.Save();
                }

            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }


        //-------------------------------------------------
        // Product Informationを取る
        //-------------------------------------------------
        public BF_PRODUCT_INFO GetBFProduct_Info()
        {
            try
            {
                // Returns the live object, not a copy, so edits made by callers are exactly what
                // SaveAll writes.
                return bfProductInfo;
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }
        //-------------------------------------------------
        // Product Informationを取る
        //-------------------------------------------------
        public ArrayList GetAllProducts()
        {
            try
            {
                // Returns the live list sorted by ID. Changes callers make to it affect
                // FindProductInfo and SaveAll.
                return alProductsInfo;
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------
        // Product Informationを取る
        // 戻り値：見つかった場合  製品情報
        //         見つからない場合  null
        //-------------------------------------------------
        public PRODUCT_INFO FindProductInfo(int nPID)
        {
            try
            {
                // Linear scan returning the first match. IDs are unique within the list because
                // LoadAll drops later duplicates.
                for (int i = 0; i < alProductsInfo.Count; i++)
                    if (((PRODUCT_INFO)alProductsInfo[i]).nProductID == nPID)
                        return ((PRODUCT_INFO)alProductsInfo[i]);
                return null;
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------
        // フォルダの絶対パス取得
        //
        // 戻り値：絶対パス（末尾に「\」付き）
        //-------------------------------------------------
        private string getBFProductInfoPath()
        {
            try
            {
                // フォルダのパスを取得して返す
                string strPath;
                // A setting without a trailing backslash gets one added. An empty setting makes
                // the index -1 lookup throw, which the parameterless LoadAll turns into false.
                strPath = CAccessFile.PATH_SETTING;
                if (strPath[strPath.Length - 1] != '\\')
                    strPath += "\\";
                return strPath;
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }

        }


        //====================================================
        // フォルダ存在の判断
        //====================================================
        public static bool IsFolderExist(string strPath)
        {
            try
            {
                // Directory.Exists returns false for null, empty or malformed paths, so the catch
                // is only a fallback.
                return Directory.Exists(strPath);
            }
            catch
            {
                return false;
            }

        }

        //====================================================
        // ファイル存在の判断
        //====================================================
        public static bool IsFileExist(string strPathFile)
        {
            try
            {
                // File.Exists likewise gives false rather than throwing for null, empty or invalid
                // paths.
                return File.Exists(strPathFile);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A null key makes the API drop the named section together with all its keys.
        /// </summary>
        public static bool EraseSection(string Section, string strIniFileName)
        {
            try
            {
                return WritePrivateProfileString(Section, null, null, strIniFileName);
            }
            catch (Exception ex)
            {
                // 例外処理
                throw ex;
            }
        }

        //-------------------------------------------------
        // ＤＢ作成-データベース情報INIファイルを読み込んで、配列（ArrayList）にに返す
        //-------------------------------------------------
        public ArrayList GetCheckDBIniFile(string strIniFullFileName)
        {
            // Collects the non-empty CHECK0..CHECK199 values from [CHECK_DB], allowing gaps. The
            // list is returned only if its size equals CHECK_COUNT: with CHECK_COUNT=2 and only
            // CHECK0 and CHECK5 set, a two-item list comes back.
            try
            {
                int iCount = 0;
                int iiCount = 0;

                ArrayList alSqlDBList = new ArrayList();

                // There is no file-existence test here. A missing file reads as no entries and a
                // count of 0, so it yields an empty list rather than null.
                iCount = GetValueInt("CREATE_COMM", "CHECK_COUNT", strIniFullFileName);
                iiCount = 0;
                for (int iTemp = 0; iTemp < iMaxCount ; iTemp++)
                {
                    string strIniFileName = GetValueString("CHECK_DB", "CHECK" + iTemp.ToString(), strIniFullFileName);
                    if (strIniFileName.Length > 0)
                    {
                        alSqlDBList.Add(strIniFileName);
                        iiCount++;
                    }
                }

                // Any mismatch, including a missing CHECK_COUNT (read as 0) alongside entries,
                // gives null. Any exception also gives null.
                if (iiCount != iCount)
                    return null;

                return alSqlDBList;
            }
            catch
            {
                return null;
            }
        }

        //-------------------------------------------------
        // ＤＢ作成-Table構造情報INIファイルを読み込んで、配列（ArrayList）にに返す
        //-------------------------------------------------
        public ArrayList GetCreateObjectsIniFile(string strIniFullFileName)
        {
            try
            {
                int iCount = 0;
                int iProCount = 0;
                int iFunCount = 0;
                int iViewCount = 0;
                int iiCount = 0;

                ArrayList alSqlTableList = new ArrayList();
                // Unlike GetCheckDBIniFile, a missing file is reported as null before any key is
                // read.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(strIniFullFileName);

                if (!fileInfo.Exists)
                    return null;

                iCount = GetValueInt("CREATE_COMM", "OBJECT_COUNT", strIniFullFileName);
                iProCount = GetValueInt("CREATE_COMM", "PROCEDURE_COUNT", strIniFullFileName);
                iFunCount = GetValueInt("CREATE_COMM", "FUNCTION_COUNT", strIniFullFileName);
                iViewCount = GetValueInt("CREATE_COMM", "VIEW_COUNT", strIniFullFileName);

                // The returned list is this instance's field, so the next call clears a list a
                // caller may still hold. On a null return the field keeps whatever was added
                // before the mismatch.
                alSqlIniFileName.Clear();

                iiCount = 0;
                // Sections are read in a fixed order, tables, procedures, functions and views,
                // each appended to the same list and checked against its own count before the next
                // is read. For example, OBJECT_COUNT=3 with OBJECT0..2 set passes, but
                // PROCEDURE_COUNT=1 with no PROCEDURE keys then returns null.
                for (int iTemp = 0; iTemp < iMaxCount; iTemp++)
                {
                    string strIniFileName = GetValueString("CREATE_TABLE", "OBJECT" + iTemp.ToString(), strIniFullFileName);
                    if (strIniFileName.Length > 0)
                    {
                        alSqlIniFileName.Add(strIniFileName);
                        iiCount++;
                    }
                }
                if (iiCount != iCount)
                    return null;

                iiCount = 0;
                for (int iTemp = 0; iTemp < iMaxCount; iTemp++)
                {
                    string strIniFileName = GetValueString("CREATE_PROCEDURE", "PROCEDURE" + iTemp.ToString(), strIniFullFileName);
                    if (strIniFileName.Length > 0)
                    {
                        alSqlIniFileName.Add(strIniFileName);
                        iiCount++;
                    }
                }
                if (iiCount != iProCount)
                    return null;

                iiCount = 0;
                for (int iTemp = 0; iTemp < iMaxCount; iTemp++)
                {
                    string strIniFileName = GetValueString("CREATE_FUNCTION", "FUNCTION" + iTemp.ToString(), strIniFullFileName);
                    if (strIniFileName.Length > 0)
                    {
                        alSqlIniFileName.Add(strIniFileName);
                        iiCount++;
                    }
                }
                if (iiCount != iFunCount)
                    return null;

                iiCount = 0;
                for (int iTemp = 0; iTemp < iMaxCount; iTemp++)
                {
                    string strIniFileName = GetValueString("CREATE_VIEW", "VIEW" + iTemp.ToString(), strIniFullFileName);
                    if (strIniFileName.Length > 0)
                    {
                        alSqlIniFileName.Add(strIniFileName);
                        iiCount++;
                    }
                }

                if (iiCount != iViewCount)
                    return null;

                // On success the list holds all table entries first, then procedures, functions
                // and views, each group in key-number order.
                return alSqlIniFileName;
            }
            catch
            {
                return null;
            }
        }

    }
}
