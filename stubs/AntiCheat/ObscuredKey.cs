// The random keys that the AntiCheat stand-ins XOR their values with.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class ObscuredKey
	{
		public static int Next() => Random.Shared.Next(1, int.MaxValue);
	}
}
