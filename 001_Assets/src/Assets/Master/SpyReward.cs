/*
 * Groups reward rows by spy_id, with each group keyed by order, in a two-level static cache loaded
 * from a binary stream. LoadAllBinary clears the cache, reads a count and that many rows of seven
 * Int32 values, and files each row through the two-key AddSafe. Get returns the whole group for
 * one spy, or null when none was loaded.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class SpyReward
	{
		/// <summary>
		/// Outer key is spy_id, inner key is order.
		/// </summary>
		private static Dictionary<int, Dictionary<int, SpyReward>> cache = new Dictionary<int, Dictionary<int, SpyReward>>();
		public int spy_id { get; private set; }
		public int order { get; private set; }
		public int resource_type { get; private set; }
		public int resource_id { get; private set; }
		public int resource_value_id { get; private set; }
		/// <summary>
		/// amount_min and amount_max are stored per row as a pair; this class does not pick a value
		/// between them.
		/// </summary>
		public int amount_min { get; private set; }
		public int amount_max { get; private set; }

		public SpyReward(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public SpyReward(int spy_id, int order, int resource_type, int resource_id, int resource_value_id, int amount_min, int amount_max)
		{
			this.spy_id = spy_id;
			this.order = order;
			this.resource_type = resource_type;
			this.resource_id = resource_id;
			this.resource_value_id = resource_value_id;
			this.amount_min = amount_min;
			this.amount_max = amount_max;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SpyReward m = new SpyReward(reader);
				cache.AddSafe(m.spy_id, m.order, m);
			}
		}

		public static Dictionary<int, SpyReward> Get(int spy_id)
		{
			Dictionary<int, SpyReward> m = null;
			// There is no empty-dictionary fallback, so callers must check the result for null.
			cache.TryGetValue(spy_id, out m);
			return m;
		}
	}
}
