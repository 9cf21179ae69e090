using System;
using System.IO;


namespace  TORTELIO.BFMainUI.Comm
{
	///<summary>
	///	File operation functions
	///</summary>
	public class CAccessFile
	{
		///<summary>
		///	get install path of program
		///</summary>
		public static string PATH_INSTALL
		{
			get
			{
				// Reads the install path from HKLM, writing the startup folder there as the
				// default on first use.
				string strPath = CAccessReg.GetRegistryValueEx("SOFTWARE\\TORTELIO\\BarrierFrame\\MainManager\\","InstallPath",System.Windows.Forms.Application.StartupPath);

				// Ensures a trailing backslash so subfolder names can be appended directly.
				return Common.EndWith(strPath, "\\");
			}
		}

		///<summary>
		///	get temp path of program
		///</summary>
		public static string PATH_TEMP
		{
			get
			{
				string path = PATH_INSTALL + "Temp";
                // Collapses a doubled separator, e.g. "C:\App\\Temp" to "C:\App\Temp"; this would
                // also break a UNC "\\server" prefix.
                path = path.Replace("\\\\", "\\");
				return path;
			}
		}

		///<summary>
		///	get defintemp path of program
		///</summary>
		public static string PATH_DEFINETEMP
		{
			get
			{
				string path = PATH_INSTALL + "Define_Temp";
                path = path.Replace("\\\\", "\\");
				return path;
			}
		}

		///<summary>
		///	get setting path of program
		///</summary>
		public static string PATH_SETTING
		{
			get
			{
				string path = PATH_INSTALL + "Setting";
                path = path.Replace("\\\\", "\\");
				return path;
			}
		}

		///<summary>
		///	get logfile path of program
		///</summary>
		public static string PATH_LOGFILE
		{
			get
			{
				string path = PATH_INSTALL + "LogFile";
                path = path.Replace("\\\\", "\\");
				return path;
			}
		}

		///<summary>
		/// get bf log file path.
		///</summary>
		public static string PATH_BFLOGFILE
		{
			get
			{
				string path = PATH_INSTALL + "Logging";
                path = path.Replace("\\\\", "\\");
				return path;
			}
		}

		///<summary>
		///	create directory
		///</summary>
		///<param name="path">path of directory.</param>	
		///<returns>DirectoryInfo</returns>
		public static DirectoryInfo CreateDirectory(string path)
		{
			try
			{
				// Returns null instead of throwing on any failure, so callers must check for null.
				return Directory.CreateDirectory(path);
			}
			catch
			{
				return null;
			}
		}

		///<summary>
		///	create file
		///</summary>
		///<param name="path">path of file.</param>	
		///<returns>true(success), false (failed)</returns>
		public static bool CreateFile(string path)
		{
			try
			{
				FileStream fileHdl = File.Create(path);
				if(fileHdl == null)
					return false;

				fileHdl.Close();

				return true;
			}
			catch
			{
				return false;
			}
		}

		///<summary>
		///	delete directory
		///</summary>
		///<param name="path">path of directory.</param>	
		public static void DeleteDirectory(string path)
		{
		    try
		    {
				// Files and subfolders are removed first because Directory.Delete without
				// recursion fails on a non-empty folder.
				if(Directory.Exists(path))
				{	
					//delete files in Directory
					DeleteFiles(Directory.GetFiles(path));

					//delete Directories in Directory
					foreach(string dir in Directory.GetDirectories(path))
					{
						DeleteDirectory(dir);
					}

					//Change attribute of path
					File.SetAttributes(path, FileAttributes.Directory);

					//delete path
					Directory.Delete(path);
				}
			}
		    catch(Exception ex)
		    {
				throw ex;
		    }
		}

		///<summary>
		///	copy all file to destipath
		///</summary>
		///<param name="sourceFileNames">names of file.</param>
		///<param name="sourceDirectory">source Directory path.</param>
		///<param name="destDirectory">destinate Directory path.</param>
		public static void Copy(string[] sourceFileNames,string sourceDirectory,string destDirectory)
		{
		    try
		    {
				string src;
				string dest;

				foreach(string strFile in sourceFileNames)
				{				
					src = sourceDirectory + "\\" + strFile;
					dest = destDirectory + "\\" + strFile;

					// Resets the destination's attributes so a read-only target does not stop the
					// overwrite.
					if(File.Exists(dest))
						File.SetAttributes(dest,FileAttributes.Archive);

					File.Copy(src,dest,true);
				}
		    }
		    catch(Exception ex)
		    {
				throw ex;
		    }
		}


		///<summary>
		///	copy all file to destipath
		///</summary>
		///<param name="sourceFileNames">full names of file.</param>
		///<param name="destDirectory">destinate Directory path.</param>
		public static void Copy(string[] sourceFileNames,string destDirectory)
		{
			// Guarantees a separator before the file name is appended.
			if(!destDirectory.EndsWith("\\")) destDirectory += "\\";
	
		    try
		    {
				int index;
				string fileName;
				string dest;

				foreach(string strFile in sourceFileNames)
				{		
					index = strFile.LastIndexOf("\\");
					fileName = strFile;
					// Index 0 is excluded, so a name starting with a backslash is used whole.
					if(index > 0)
						fileName = strFile.Substring(index+1);

					dest = destDirectory + fileName;

					File.Copy(strFile,dest,true);
				}
		    }
		    catch(Exception ex)
		    {
				throw ex;
		    }
		}

		///<summary>
		///	make text file
		///</summary>
		///<param name="strIPs">all text</param>
		///<param name="path">store path.</param>
		public static void MakeTextFile(string[] strIPs,string path)
		{	
			// Overwrites any existing file; one line is written per entry.
			StreamWriter sw = File.CreateText(path);

			foreach(string strIP in strIPs)
				sw.WriteLine(strIP);
			
			sw.Close();
		}

		///<summary>
		///	delete file
		///</summary>
		///<param name="strFileName">file full name.</param>
		public static void DeleteFile(string strFileName)
		{
			try
			{
				if(File.Exists(strFileName))
				{
					//Change attribute of path
					File.SetAttributes(strFileName, FileAttributes.Archive);

					//delete path
					File.Delete(strFileName);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		///<summary>
		///	delete all file
		///</summary>
		///<param name="strFileNames">file full name.</param>
		public static void DeleteFiles(string[] strFileNames)
		{
			try
			{
				foreach(string strFileName in strFileNames)
					if(File.Exists(strFileName))
						DeleteFile(strFileName);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static string GetHash(string path)
		{
			byte[] md5 = new byte[32];

			if(WinAPI.GetHash(path,md5))
			{
				// The 32 hash bytes are turned into a string with the ANSI code page, not hex; an
				// empty string means the call failed.
				return System.Text.Encoding.Default.GetString( md5 );
			}

			return "";
		}
	}
}
