/*
 * Reads and writes values under HKEY_LOCAL_MACHINE. The getters open the key read-only and create
 * it if it is absent. When the item has no value they try to store the given default, and they
 * return the default on any error. The setters create or open the key for writing and report
 * success as true or false.
 */
using  System;
using  Microsoft.Win32;

namespace  TORTELIO.BFMainUI.Comm
{
	public class CAccessReg
	{
		public static string GetRegistryValueEx(string strRegKey, string strRegItem,string RegValue)
		{
		    try
		    {
				RegistryKey rkRegKey = Registry.LocalMachine.OpenSubKey(strRegKey, false);

				if(rkRegKey == null)	
				{
					try
					{
						// CreateSubKey returns the key opened for writing.
						rkRegKey = Registry.LocalMachine.CreateSubKey(strRegKey);
					}
					catch(Exception ex)
					{
						rkRegKey.Close();
						throw ex;
					}
				}

                object o = rkRegKey.GetValue(strRegItem);

                if (o == null)
                {
                    rkRegKey.SetValue(strRegItem, RegValue);
                    rkRegKey.Close();
                    // When the item is absent the caller receives the supplied default.
                    return RegValue;
                }
                else
                {
                    rkRegKey.Close();
                    return o.ToString();
                }
		    }
		    catch
		    {
				// Any failure, including an exception thrown above, yields the default instead of
				// an exception.
				return RegValue;
		    }
		}

		public static int GetRegistryValueEx(string strRegKey, string strRegItem,int RegValue)
		{
		    try
		    {
				RegistryKey rkRegKey = Registry.LocalMachine.OpenSubKey(strRegKey, false);

				if ( rkRegKey == null )
				{
					try
					{
						rkRegKey = Registry.LocalMachine.CreateSubKey(strRegKey);
					}
					catch(Exception ex)
					{
						rkRegKey.Close();
						throw ex;
					}
				}

				object o = rkRegKey.GetValue(strRegItem);

				if(o == null)
				{
					// An int is stored as a registry DWORD.
					rkRegKey.SetValue(strRegItem,RegValue);
					rkRegKey.Close();
					return RegValue;
				}
				else
				{
					rkRegKey.Close();
					// A DWORD comes back as a boxed Int32, whose hash code is the number itself,
					// so a stored 120 returns 120.
					return o.GetHashCode();
				}
			}
		    catch
		    {
				return RegValue;
		    }
		}

		public static bool SetRegistryValueEx(string strRegKey, string strRegItem,string RegValue)
		{
		    try
		    {
				// Opens the key for writing, creating it and any missing parent keys first.
				RegistryKey rkRegKey = Registry.LocalMachine.CreateSubKey(strRegKey);
				
				rkRegKey.SetValue(strRegItem,RegValue);

				rkRegKey.Close();

				return true;
		    }
		    catch
		    {
				// Errors are reported only through the false result.
				return false;
		    }
		}

		public static bool SetRegistryValueEx(string strRegKey, string strRegItem,int RegValue)
		{
			try
			{
				RegistryKey rkRegKey = Registry.LocalMachine.CreateSubKey(strRegKey);

				rkRegKey.SetValue(strRegItem,RegValue);

				rkRegKey.Close();

				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
