/*
 * Appends timestamped lines to a text log that sits next to the entry assembly. Each line is
 * tagged with the caller's file name, line number and member name, which the compiler fills in
 * through the Caller attributes. Every write opens the file in append mode, writes one line and
 * closes it, so the file is not held open between calls. Info, Error and Warn first call
 * BackupLogFile, which moves an oversized log aside to a single _bk.log copy; MethodStartLog and
 * MethodEndLog skip that check. I/O and access errors during a write are swallowed.
 */
using System.Runtime.CompilerServices;
using System;
using System.IO;
using System.Reflection;

namespace OrgImport
{
    public class SysLog
    {
        //0 Disable Log
        //1 Error, Info Log
        //2 Error, Info And Trace Log
        //3  Error, Info, Trace And Other Log (For select and update query)
        private static int logLevel = 0;
       
        /// <summary>
        /// BackupLogFile compares this limit with the file length divided by 1,000,000.
        /// </summary>
        private static int logSize = 5; //unit is MByte.

        /// <summary>
        /// Empty until GetLogFilePath first computes it, then reused for the life of the process.
        /// </summary>
        private static string logPath = string.Empty;

        /// <summary>
        /// Reassigned on every write and set back to null after closing.
        /// </summary>
        private static StreamWriter writer = null;

        /// <summary>
        /// 寫入記錄檔訊息。
        /// </summary>
        /// <param name="message">訊息文本。</param>
        /// <param name="memberName">呼叫的 Method 名稱；不必指定。</param>
        /// <param name="sourceFilePath">呼叫的程式檔完整路徑；不必指定。</param>
        /// <param name="sourceLineNumber">呼叫的程式檔所在行數；不必指定。</param>
        public static void Info(string message,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The line holds the timestamp, the caller's file name without its folder, the line
            // number, the member name and then the message, e.g. "[Form1.cs].[42].[Load] saved"
            // after the time.
            string strMessage = string.Format("{0} [{1}].[{2}].[{3}] {4}",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Path.GetFileName(sourceFilePath),
                sourceLineNumber,
                memberName,
                message
                );

            // Rotation runs before the file is opened, so the line lands in a fresh file when the
            // old one was just moved.
            BackupLogFile();

            try
            {
                // Append mode creates the file if it does not exist.
                writer = new StreamWriter(GetLogFilePath(), true);
                if (writer != null)
                {
                    writer.WriteLine(strMessage);
                    writer.Close();
                    writer = null;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// 寫入記錄檔訊息。
        /// </summary>
        /// <param name="message">訊息文本。</param>
        /// <param name="memberName">呼叫的 Method 名稱；不必指定。</param>
        /// <param name="sourceFilePath">呼叫的程式檔完整路徑；不必指定。</param>
        /// <param name="sourceLineNumber">呼叫的程式檔所在行數；不必指定。</param>
        public static void Error(string message,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The layout is the same as Info, with no level marker, so Error and Info lines read
            // alike in the file.
            string strMessage = string.Format("{0} [{1}].[{2}].[{3}] {4}",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Path.GetFileName(sourceFilePath),
                sourceLineNumber,
                memberName,
                message
                );

            BackupLogFile();

            try
            {
                writer = new StreamWriter(GetLogFilePath(), true);
                if (writer != null)
                {
                    writer.WriteLine(strMessage);
                    writer.Close();
                    writer = null;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// 寫入記錄檔訊息。
        /// </summary>
        /// <param name="message">訊息文本。</param>
        /// <param name="memberName">呼叫的 Method 名稱；不必指定。</param>
        /// <param name="sourceFilePath">呼叫的程式檔完整路徑；不必指定。</param>
        /// <param name="sourceLineNumber">呼叫的程式檔所在行數；不必指定。</param>
        public static void Warn(string message,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Shares the layout and rotation step of Info and Error.
            string strMessage = string.Format("{0} [{1}].[{2}].[{3}] {4}",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Path.GetFileName(sourceFilePath),
                sourceLineNumber,
                memberName,
                message
                );

            BackupLogFile();

            try
            {
                writer = new StreamWriter(GetLogFilePath(), true);
                if (writer != null)
                {
                    writer.WriteLine(strMessage);
                    writer.Close();
                    writer = null;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// 寫入記錄檔訊息。
        /// </summary>
        /// <param name="memberName">呼叫的 Method 名稱；不必指定。</param>
        /// <param name="sourceFilePath">呼叫的程式檔完整路徑；不必指定。</param>
        /// <param name="sourceLineNumber">呼叫的程式檔所在行數；不必指定。</param>
        public static void MethodStartLog(
            [CallerFilePath] string sourceFilePath = "",
            [CallerMemberName] string memberName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
        // The file path comes first in this signature, unlike in Info, Error and Warn; the caller
        // attributes fill all three when they are left out. No rotation check runs before this
        // write.
        string strMessage = string.Format("{0} [{1}].[{2}].[{3}] START.",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Path.GetFileName(sourceFilePath),
                sourceLineNumber,
                memberName);

            try
            {
                writer = new StreamWriter(GetLogFilePath(), true);
                if (writer != null)
                {
                    writer.WriteLine(strMessage);
                    writer.Close();
                    writer = null;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// 寫入記錄檔訊息。
        /// </summary>
        /// <param name="memberName">呼叫的 Method 名稱；不必指定。</param>
        /// <param name="sourceFilePath">呼叫的程式檔完整路徑；不必指定。</param>
        /// <param name="sourceLineNumber">呼叫的程式檔所在行數；不必指定。</param>
        public static void MethodEndLog(
            [CallerFilePath] string sourceFilePath = "",
            [CallerMemberName] string memberName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Ends with OUT. to pair with the START. line that MethodStartLog writes.
            string strMessage = string.Format("{0} [{1}].[{2}].[{3}] OUT.",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Path.GetFileName(sourceFilePath),
                sourceLineNumber,
                memberName);

            try
            {
                writer = new StreamWriter(GetLogFilePath(), true);
                if (writer != null)
                {
                    writer.WriteLine(strMessage);
                    writer.Close();
                    writer = null;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        private static void BackupLogFile()
        {
            FileInfo logFile;
  
            // Fills logPath, since the FileInfo below needs the final path.
            if (logPath == string.Empty)
                GetLogFilePath();
            
            try
            {
                logFile = new FileInfo(logPath);
            
                if (logFile != null)
                {
                    // Length throws when the log file does not exist yet, and the empty catch then
                    // skips rotation.
                    if (logFile.Length > 0)
                    {
                        // With integer division, 5,999,999 bytes gives 5, which is not above 5, so
                        // nothing moves, while 6,000,000 gives 6 and the log is moved; rotation
                        // therefore starts at 6,000,000 bytes.
                        if (logFile.Length / 1000000 > logSize)
                        {
                            // E.g. dir\tool.log gets the backup dir\tool_bk.log; any earlier
                            // backup is deleted first, so only one generation is kept.
                            string backupPath = Path.Combine(Path.GetDirectoryName(logPath), Path.GetFileNameWithoutExtension(logPath) + "_bk.log");
                            if (File.Exists(backupPath))
                                File.Delete(backupPath);
                                
                            File.Move(GetLogFilePath(), backupPath);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Computes the path once and caches it in logPath.
        /// </summary>
        private static string GetLogFilePath()
        {
            if (logPath.Length == 0)
                SetLogFilePath();

            return logPath;
        }

        private static void SetLogFilePath()
        {
            Assembly myAssembly;
            string moduleFileName;
 
            myAssembly = Assembly.GetEntryAssembly();
            moduleFileName = myAssembly.Location;
            // E.g. an entry assembly at dir\tool.exe logs to dir\tool.log.
            logPath = Path.GetDirectoryName(moduleFileName) + "\\" + Path.GetFileNameWithoutExtension(moduleFileName) + ".log";
        }
    }
}
