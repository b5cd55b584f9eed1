// Stands in for CodeStage AntiCheat's ObscuredBool: a bool kept XORed with a random key in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		readonly int key;
		readonly int hidden;

		ObscuredBool(bool value)
		{
			key = ObscuredKey.Next();
			hidden = (value ? 1 : 0) ^ key;
		}

		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
		public static implicit operator bool(ObscuredBool value) => (value.hidden ^ value.key) != 0;

		public bool Equals(ObscuredBool other) => (bool)this == (bool)other;
		public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);
		public override int GetHashCode() => ((bool)this).GetHashCode();
		public override string ToString() => ((bool)this).ToString();
	}
}
