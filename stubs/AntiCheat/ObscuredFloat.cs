// Stands in for CodeStage AntiCheat's ObscuredFloat: a float's bits kept XORed with a random key in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		readonly int key;
		readonly int hidden;

		ObscuredFloat(float value)
		{
			key = ObscuredKey.Next();
			hidden = BitConverter.SingleToInt32Bits(value) ^ key;
		}

		public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
		public static implicit operator float(ObscuredFloat value) => BitConverter.Int32BitsToSingle(value.hidden ^ value.key);

		public bool Equals(ObscuredFloat other) => ((float)this).Equals((float)other);
		public override bool Equals(object obj) => obj is ObscuredFloat other && Equals(other);
		public override int GetHashCode() => ((float)this).GetHashCode();
		public override string ToString() => ((float)this).ToString();
	}
}
