// Stands in for CodeStage AntiCheat's ObscuredInt: an int kept XORed with a random key in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		readonly int key;
		readonly int hidden;

		ObscuredInt(int value)
		{
			key = ObscuredKey.Next();
			hidden = value ^ key;
		}

		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.hidden ^ value.key;

		public bool Equals(ObscuredInt other) => (int)this == (int)other;
		public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);
		public override int GetHashCode() => ((int)this).GetHashCode();
		public override string ToString() => ((int)this).ToString();
	}
}
