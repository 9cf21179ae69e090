/*
 * Defines two small types. CheckEventArgs carries the row, column and text of a check event. IP
 * wraps a dotted IPv4 string, checks it once in the constructor and keeps the string "-1.-1.-1.-1"
 * when the regex rejects it. IP re-parses the stored string on every octet access, and both
 * equality and hashing rely on that.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TORTELIO.BFMainUI.Comm.GridStyle
{
	/// <summary>
	/// チェックイベントクラス
	/// </summary>
	public class CheckEventArgs : EventArgs
	{
		/// <summary>
		/// The fields are readonly and set only by the constructors; the parameterless constructor
		/// leaves 0, 0 and an empty string.
		/// </summary>
		public readonly int    Row         = 0;
		public readonly int    Column      = 0;
		public readonly string Text        = "";
	       
		public CheckEventArgs()
		{
		}

		public CheckEventArgs( int nRow, int nColumn, string strText ) 
		{
			Row    = nRow;
			Column = nColumn;
			Text   = strText;
		}
	}

	/// <summary>
	/// IPアドレスクラス
	/// </summary>
	public class IP
	{
		/// <summary>
		/// This value is kept when validation fails, so two rejected inputs compare equal to each
		/// other.
		/// </summary>
		private string m_strIP = "-1.-1.-1.-1";
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strIP"></param>
		public IP( string strIP )
		{
			if ( Check( strIP ) ) m_strIP = strIP;
		}
		/// <summary>
		/// Equals
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			// This delegates to the overloaded ==, so equality depends on the octet values, not on
			// the reference.
			if ( this == ( IP )obj ) return true;
			return false;
		}
		/// <summary>
		/// GetHashCode
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return ( this[ 0 ] << 24 ) | ( this[ 1 ] << 16 ) | ( this[ 2 ] << 8 ) | this[ 3 ];
		}
		/// <summary>
		/// '==' operator
		/// </summary>
		/// <param name="ip1"></param>
		/// <param name="ip2"></param>
		/// <returns></returns>
		static public bool operator == ( IP ip1, IP ip2 )
		{
			if ( ReferenceEquals( ip1, ip2 ) ) return true;
			if ( ReferenceEquals( ip1, null ) || ReferenceEquals( ip2, null ) ) return false;
			bool b = true;
			// Octets are compared in order, and the loop stops at the first difference.
			for ( int i = 0; i < 4; i ++ ) if ( ip1[ i ] != ip2[ i ] ) {
				b = false;
				break;
			}
			return b;
		}
		/// <summary>
		/// '!=' operator
		/// </summary>
		/// <param name="ip1"></param>
		/// <param name="ip2"></param>
		/// <returns></returns>
		static public bool operator != ( IP ip1, IP ip2 )
		{
			if ( ReferenceEquals( ip1, ip2 ) ) return false;
			if ( ReferenceEquals( ip1, null ) || ReferenceEquals( ip2, null ) ) return true;
			bool b = true;
			for ( int i = 0; i < 4; i ++ ) if ( ip1[ i ] != ip2[ i ] ) {
				b = false;
				break;
			}
			// The comparison is the same as in ==, and the result is negated.
			return ! b;
		}
		/// <summary>
		/// i Index
		/// </summary>
		private int this[int index]
		{
			get
			{
				// An out-of-range index returns -1 instead of throwing, and the string is split
				// again on every call.
				if ( index > 3 || index < 0 ) return -1;
				string[] str = m_strIP.Split( new char[] { '.' } );
				return int.Parse( str[ index ] );
			}
		}
		/// <summary>
		/// IPアドレス文字列を検査する
		/// </summary>
		/// <param name="strAddr"></param>
		/// <returns></returns>
		private bool Check( string strAddr )
		{
			// 正規表現パターン
			string pattern = @"^(\d{1,2}|[01]?\d\d|2[0-4]\d|25[0-5])\." +
				@"(\d{1,2}|[01]?\d\d|2[0-4]\d|25[0-5])\." +
				@"(\d{1,2}|[01]?\d\d|2[0-4]\d|25[0-5])\." +
				@"(\d{1,2}|[01]?\d\d|2[0-4]\d|25[0-5])$";
			// 正規表現オブジェクトの作成
			Regex regex = new Regex( pattern );
			// 正規表現に一致する場合
			if ( regex.IsMatch( strAddr ) ) return true;
			return false;
		}
		/// <summary>
		/// To String
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the input exactly as given when it was valid, so leading zeros are kept;
			// otherwise it returns the -1 string.
			return m_strIP;
		}
	}
	
}
