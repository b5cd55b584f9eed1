/*
 * Keeps version rows, each an Int32 version and a create_date string, in a static cache keyed by
 * version after reading a counted list from a binary stream. Get returns null for an unknown
 * version.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class SqliteVersion
	{
		private static Dictionary<int, SqliteVersion> cache = new Dictionary<int, SqliteVersion>();
		public int version { get; private set; }
		public string create_date { get; private set; }

		public SqliteVersion(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadString())
		{
		}

		public SqliteVersion(int version, string create_date)
		{
			this.version = version;
			this.create_date = create_date;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SqliteVersion m = new SqliteVersion(reader);
				// Add throws ArgumentException if the stream holds the same version twice.
				cache.Add(m.version, m);
			}
		}

		public static SqliteVersion Get(int version)
		{
			SqliteVersion m = null;
			cache.TryGetValue(version, out m);
			return m;
		}
	}
}
