/*
 * An Exception subclass that adds no fields or message, so only its type tells it apart when
 * caught.
 */
using System;

namespace TORTELIO.BFMainUI
{
	/// <summary>
	/// 検索中止例外クラス
	/// </summary>
	public class BFSearchStopException : Exception
	{
		public BFSearchStopException()
		{
		}
	}
}
