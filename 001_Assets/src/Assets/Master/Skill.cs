/*
 * Keeps a static table of skill rows read from a binary stream, keyed by skill_id. The reader
 * constructor consumes one row in field order. LoadAllBinary clears the cache, reads a row count
 * and adds each row through AddSafe. Get and HasId then query the cache, and Get returns null for
 * an unknown id.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class Skill
	{
		/// <summary>
		/// Static and shared, and empty until LoadAllBinary runs.
		/// </summary>
		private static Dictionary<int, Skill> cache = new Dictionary<int, Skill>();
		public int skill_id { get; private set; }
		public string name { get; private set; }
		public string description { get; private set; }
		public int sp { get; private set; }
		public int skill_effect_id { get; private set; }
		public int skill_trigger_id { get; private set; }
		public int recast_time { get; private set; }
		/// <summary>
		/// is_always_hit and is_jallalio_burst are stored as int, not bool, to match the Int32
		/// values read from the stream.
		/// </summary>
		public int is_always_hit { get; private set; }
		public int is_jallalio_burst { get; private set; }
		public int icon_id { get; private set; }
		public int performance_id { get; private set; }

		/// <summary>
		/// Two length-prefixed strings from BinaryReader.ReadString follow the id, then eight Int32
		/// values; whatever writes the stream must use the same order.
		/// </summary>
		public Skill(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public Skill(int skill_id, string name, string description, int sp, int skill_effect_id, int skill_trigger_id, int recast_time, int is_always_hit, int is_jallalio_burst, int icon_id, int performance_id)
		{
			this.skill_id = skill_id;
			this.name = name;
			this.description = description;
			this.sp = sp;
			this.skill_effect_id = skill_effect_id;
			this.skill_trigger_id = skill_trigger_id;
			this.recast_time = recast_time;
			this.is_always_hit = is_always_hit;
			this.is_jallalio_burst = is_jallalio_burst;
			this.icon_id = icon_id;
			this.performance_id = performance_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				Skill m = new Skill(reader);
				cache.AddSafe(m.skill_id, m);
			}
		}

		public static Skill Get(int skill_id)
		{
			// Checking the key first avoids the KeyNotFoundException the indexer would throw, and
			// returns null instead.
			if (!cache.ContainsKey(skill_id))
			{
				return null;
			}
			return cache[skill_id];
		}
		/// <summary>
		/// Lets callers test for an id without checking Get's result for null.
		/// </summary>
		public static bool HasId(int skill_id)
		{
			return cache.ContainsKey(skill_id);
		}
	}
}
