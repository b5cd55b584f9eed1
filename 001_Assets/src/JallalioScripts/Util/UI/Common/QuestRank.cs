using System;

namespace Jallalio
{
	public enum QuestRank : Int32
	{
		/// <summary>
		/// Values rise from D = 1 to S = 5, so ranks can be compared as integers. None is 0.
		/// </summary>
		None = 0,	///< なし
		D = 1,	///< D
		C = 2,	///< C
		B = 3,	///< B
		A = 4,	///< A
		S = 5,	///< S
	}
}
