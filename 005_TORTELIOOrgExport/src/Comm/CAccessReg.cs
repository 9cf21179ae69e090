using System;
using Microsoft.Win32;

namespace TORTELIO.OrgExport.Comm
{
	/// <summary>
	/// Windowsレジストリにアクセスするためのクラス
	/// </summary>
	public class CAccessReg
	{
		/// <summary>
		/// 指定したWindowsレジストリ情報を取得する
		/// </summary>
		/// <param name="strRegKey">
		/// レジストリの名前。
		/// </param>
		/// <param name="strRegItem">
		/// レジストリのキー
		/// </param>
		/// <param name="RegValue">
		/// 初期値。
		/// </param>
		/// <returns>
		/// レジストリに格納されている値
		/// </returns>			
		public static string GetRegistryValueEx(string strRegKey, string strRegItem,string RegValue)
		{
			try 
			{
				// Settings live under HKEY_LOCAL_MACHINE. A missing key is created so the default
				// can be stored.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(strRegKey,false);
				if (key == null) 
				{
				
					try
					{
						key= Registry.LocalMachine.CreateSubKey(strRegKey);
					}	
					catch(Exception e)
					{
						key.Close();
						throw e;
					}
				}
				object obj = key.GetValue(strRegItem);

				if (null == obj)
				{
					// A key that already existed was opened read-only, so this write throws and
					// the catch below returns the default unsaved. The default is stored only when
					// the key was just created.
					key.SetValue (strRegItem , RegValue);
					key.Close ();
					return RegValue;
				}	
				key.Close();
				return obj.ToString();
			}
			catch 
			{ 
				// Any failure, including missing rights to HKEY_LOCAL_MACHINE, yields the default
				// instead of an exception.
				return RegValue; 
			}
		}
		//<summary>
		/// 指定したWindowsレジストリ情報を取得する
		/// </summary>
		/// <param name="strRegKey">
		/// レジストリの名前。
		/// </param>
		/// <param name="strRegItem">
		/// レジストリのキー
		/// </param>
		/// <param name="RegValue">
		/// 初期値。
		/// </param>
		/// <returns>
		/// レジストリに格納されている値
		/// </returns>			
		public static int GetRegistryValueEx(string strRegKey, string strRegItem,int RegValue)
		{
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(strRegKey,false);
				if (key == null) 
				{
				
					try
					{
						key= Registry.LocalMachine.CreateSubKey(strRegKey);
					}	
					catch(Exception e)
					{
						key.Close();
						throw e;
					}
				}
			
				object obj = key.GetValue(strRegItem);
				if (null == obj)
				{
					key.SetValue (strRegItem , RegValue);
					key.Close ();
					return RegValue;
				}	
				key.Close();
				// For a DWORD value the boxed Int32 hash code is the stored number itself, so 5
				// comes back as 5.
				return obj.GetHashCode();
			}
			catch 
			{ 
				return RegValue; 
			}
		}		
		//<summary>
		/// レジストリ情報を設定する
		/// </summary>
		/// <param name="strRegKey">
		/// レジストリの名前。
		/// </param>
		/// <param name="strRegItem">
		/// レジストリのキー
		/// </param>
		/// <param name="RegValue">
		/// 設定する値。
		/// </param>
		/// <returns>
		/// true＝成功、false＝失敗
		/// </returns>			
		public static bool SetRegistryValueEx(string strRegKey, string strRegItem,string RegValue)
		{
			try 
			{
				// CreateSubKey opens an existing key writable or creates it, so one call covers
				// both cases.
				RegistryKey key = Registry.LocalMachine.CreateSubKey(strRegKey);
				key.SetValue (strRegItem , RegValue);
				key.Close ();
				return true;
			}
			catch 
			{ 
				// Failure is reported only through the return value, and the cause is discarded.
				return false; 
			}
		}
		//<summary>
		/// レジストリ情報を設定する
		/// </summary>
		/// <param name="strRegKey">
		/// レジストリの名前。
		/// </param>
		/// <param name="strRegItem">
		/// レジストリのキー
		/// </param>
		/// <param name="RegValue">
		/// 設定する値。
		/// </param>
		/// <returns>
		/// true＝成功、false＝失敗
		/// </returns>			
		public static bool SetRegistryValueEx(string strRegKey, string strRegItem,int RegValue)
		{
			try 
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(strRegKey);
				key.SetValue (strRegItem , RegValue);
				key.Close ();
				return true;
			}
			catch 
			{ 
				return false; 
			}
		}
	}
}
