// Stands in for CodeStage AntiCheat's ObscuredString: a string's characters kept XORed with a random key in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly char key;
		readonly char[] hidden;

		ObscuredString(string value)
		{
			key = (char)ObscuredKey.Next();
			hidden = Array.ConvertAll(value.ToCharArray(), c => (char)(c ^ key));
		}

		public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
		public static implicit operator string(ObscuredString value) => value == null ? null : new string(Array.ConvertAll(value.hidden, c => (char)(c ^ value.key)));

		public bool Equals(ObscuredString other) => other != null && (string)this == (string)other;
		public override bool Equals(object obj) => Equals(obj as ObscuredString);
		public override int GetHashCode() => ((string)this).GetHashCode();
		public override string ToString() => this;
	}
}
