/*
 * Loads spy rows from a binary stream into a static cache keyed by spy_id and serves them by id.
 * Each row is an id, two strings, three Int32 values and two more strings, read in that order by
 * the reader constructor.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class Spy
	{
		private static Dictionary<int, Spy> cache = new Dictionary<int, Spy>();
		public int spy_id { get; private set; }
		public string title { get; private set; }
		public string description { get; private set; }
		public int time { get; private set; }
		public int unit_exp { get; private set; }
		public int rare_flg { get; private set; }
		/// <summary>
		/// start_at and end_at are kept as the raw strings from the stream; nothing here parses
		/// them.
		/// </summary>
		public string start_at { get; private set; }
		public string end_at { get; private set; }

		public Spy(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadString())
		{
		}

		public Spy(int spy_id, string title, string description, int time, int unit_exp, int rare_flg, string start_at, string end_at)
		{
			this.spy_id = spy_id;
			this.title = title;
			this.description = description;
			this.time = time;
			this.unit_exp = unit_exp;
			this.rare_flg = rare_flg;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Spy m = new Spy(reader);
				// Add throws on a repeated spy_id, which ends the load at that row.
				cache.Add(m.spy_id, m);
			}
		}

		public static Spy Get(int spy_id)
		{
			Spy m = null;
			// Returns null for an id that is not in the cache.
			cache.TryGetValue(spy_id, out m);
			return m;
		}
	}
}
