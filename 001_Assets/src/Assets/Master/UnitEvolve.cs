/*
 * Indexes evolution rows by evolve_group_id and then rarity in a two-level static cache loaded
 * from a binary stream. Get(group) returns the rarity-keyed dictionary for one group or null.
 * Get(group, rarity) builds on it and returns one row, or null when either key is missing.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class UnitEvolve
	{
		/// <summary>
		/// Outer key is evolve_group_id, inner key is rarity.
		/// </summary>
		private static Dictionary<int, Dictionary<int, UnitEvolve>> cache = new Dictionary<int, Dictionary<int, UnitEvolve>>();
		public int evolve_group_id { get; private set; }
		public int rarity { get; private set; }
		public int max_level { get; private set; }
		public int need_coin { get; private set; }

		public UnitEvolve(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public UnitEvolve(int evolve_group_id, int rarity, int max_level, int need_coin)
		{
			this.evolve_group_id = evolve_group_id;
			this.rarity = rarity;
			this.max_level = max_level;
			this.need_coin = need_coin;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				UnitEvolve m = new UnitEvolve(reader);
				cache.AddSafe(m.evolve_group_id, m.rarity, m);
			}
		}

		public static Dictionary<int, UnitEvolve> Get(int evolve_group_id)
		{
			Dictionary<int, UnitEvolve> m = null;
			cache.TryGetValue(evolve_group_id, out m);
			return m;
		}

		public static UnitEvolve Get(int evolve_group_id, int rarity)
		{
			Dictionary<int, UnitEvolve> m = Get(evolve_group_id);
			// A missing group returns null before the inner lookup is tried.
			if (m == null) return null;

			UnitEvolve i = null;
			// Example: a group loaded with rarities 1 and 2 leaves i null when asked for rarity 3.
			m.TryGetValue(rarity, out i);
			return i;
		}
	}
}
