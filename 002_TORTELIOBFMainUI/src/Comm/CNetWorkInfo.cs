/*
 * Parses a string of semicolon-separated records, each with four comma-separated fields, into
 * NET_INFO entries kept in lstNetInfo in input order. A null string leaves the list empty.
 */
using System;
using System.Collections;

namespace TORTELIO.BFMainUI.Comm
{
	/// <summary>
	/// 管理ネットワークアドレス情報クラス
	/// 「ネットワークID,管理IPアドレス,管理ネットマスク,管理ネットワークアドレス;」の繰り返しを解析する
	/// </summary>
	public class CNetWorkInfo
	{
		/// <summary>
		/// 管理ネットワークアドレス情報
		/// </summary>
		public struct NET_INFO
		{
			public string strNetID;		//ネットワークID
			public string strNetIP;		//管理IPアドレス
			public string strNetMask;	//管理ネットマスク
			public string strNetMgrIP;	//管理ネットワークアドレス
		}

		// 管理ネットワークアドレス情報リスト(NET_INFO)
		public ArrayList lstNetInfo = new ArrayList();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strNetInfo">管理ネットワークアドレス情報文字列</param>
		public CNetWorkInfo(string strNetInfo)
		{
			if(strNetInfo == null) return;

			// Example: "1,a,b,c;" splits into that record plus an empty trailing piece. The empty
			// piece has one field and is skipped. Fields past the fourth are ignored.
			foreach(string strOne in strNetInfo.Split(';'))
			{
				string[] astrItem = strOne.Split(',');
				// ４項目揃っていないものは読み飛ばす
				if(astrItem.Length < 4) continue;

				NET_INFO netInfo = new NET_INFO();
				netInfo.strNetID	= astrItem[0].Trim();
				netInfo.strNetIP	= astrItem[1].Trim();
				netInfo.strNetMask	= astrItem[2].Trim();
				netInfo.strNetMgrIP	= astrItem[3].Trim();
				lstNetInfo.Add(netInfo);
			}
		}
	}
}
