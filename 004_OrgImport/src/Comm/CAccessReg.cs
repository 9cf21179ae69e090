/*
 * Reads and writes string and integer values under HKEY_LOCAL_MACHINE through static helpers. The
 * getters create a missing key and try to store the supplied default there, so a later read can
 * find it. Any failure in a getter returns the default, and any failure in a setter returns false,
 * so no exception reaches the caller.
 */
using System;

using Microsoft.Win32;


namespace OrgImport.Comm
{
    public class CAccessReg
    {
        /// <summary>
        /// 取得指定Registry的值
        /// </summary>
        /// <param name="strRegKey">Registry's key name</param>
        /// <param name="strRegItem">Registry's item name</param>
        /// <param name="RegValue">Default Value</param>
        /// <returns>Registry's value</returns>
        public static string GetRegistryValueEx(String strRegKey, string strRegItem, string RegValue)
        {
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(strRegKey, false);		//是否有開啟指定Registry.LocalMachine.GetSubKeyNames()
                if (regKey == null)
                {	//如果沒有指定Registry;
                    try
                    {
                        // CreateSubKey returns a writable key, so the default below can only be
                        // stored when the key was created in this branch.
                        regKey = Registry.LocalMachine.CreateSubKey(strRegKey);
                    }
                    catch (Exception e)
                    {	//操作寫入Registry參數,有問題丟出
                        regKey.Close();
                        throw (e);
                    }
                }

                object obj = regKey.GetValue(strRegItem);
                if (obj == null)
                {
                    // On a key that OpenSubKey opened read-only, this SetValue throws, and the
                    // outer catch returns the default without writing it.
                    regKey.SetValue(strRegItem, RegValue);
                    regKey.Close();
                    return RegValue;
                }
                else
                {
                    regKey.Close();
                    // A stored value of any registry type is returned as text through ToString,
                    // e.g. a DWORD 30 gives "30".
                    return obj.ToString();
                }
            }
            catch
            {
                // Every failure, including a key that cannot be created, yields the caller's
                // default.
                return RegValue;
            }
        }

        /// <summary>
        /// 取得指定Registry的值
        /// </summary>
        /// <param name="strRegKey">Registry's key name</param>
        /// <param name="strRegItem">Registry's item name</param>
        /// <param name="RegValue">Default Value</param>
        /// <returns>Registry's value</returns>
        public static int GetRegistryValueEx(String strRegKey, string strRegItem, int RegValue)
        {
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(strRegKey, false);		//是否有開啟指定Registry.LocalMachine.GetSubKeyNames()
                if (regKey == null)
                {	//如果沒有指定Registry;
                    try
                    {
                        regKey = Registry.LocalMachine.CreateSubKey(strRegKey);
                    }
                    catch (Exception exp)
                    {	//操作寫入Registry參數,有問題丟出
                        regKey.Close();
                        throw (exp);
                    }
                }

                object obj = regKey.GetValue(strRegItem);
                if (obj == null)
                {
                    // SetValue stores an int as a DWORD.
                    regKey.SetValue(strRegItem, RegValue);
                    regKey.Close();
                    return RegValue;
                }
                else
                {
                    regKey.Close();
                    // A DWORD comes back as a boxed Int32, whose hash code is the number itself,
                    // so 30 reads back as 30.
                    return obj.GetHashCode();
                }
            }
            catch
            {
                return RegValue;
            }
        }

        /// <summary>
        /// 更新指定Registry設定
        /// </summary>
        /// <param name="strRegKey">Registry's key name</param>
        /// <param name="strRegItem">Registry's item name</param>
        /// <param name="RegValue">Registry's value</param>
        /// <returns>True or False</returns>
        public static bool SetRegistryValueEx(String strRegKey, string strRegItem, string RegValue)
        {
            try
            {
                // CreateSubKey opens the key writable whether or not it already exists, and
                // creates any missing path levels.
                RegistryKey regKey = Registry.LocalMachine.CreateSubKey(strRegKey);
                regKey.SetValue(strRegItem, RegValue);
                regKey.Close();
                return true;

            }
            catch
            {
                // Any error returns false here, such as lacking rights to write under
                // HKEY_LOCAL_MACHINE, and nothing is rethrown.
                return false;
            }
        }

        /// <summary>
        /// 更新指定Registry設定
        /// </summary>
        /// <param name="strRegKey">Registry's key name</param>
        /// <param name="strRegItem">Registry's item name</param>
        /// <param name="RegValue">Registry's value</param>
        /// <returns>True or False</returns>
        public static bool SetRegistryValueEx(String strRegKey, string strRegItem, int RegValue)
        {
            try
            {
                RegistryKey regKey = Registry.LocalMachine.CreateSubKey(strRegKey);
                // The value is stored as a DWORD because it is an int.
                regKey.SetValue(strRegItem, RegValue);
                regKey.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
