/*
 * Static lookup of skill trigger rows keyed by skill_trigger_id, loaded from a binary stream as a
 * count followed by rows of five Int32 values. Get returns null for ids that were not loaded.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class SkillTrigger
	{
		/// <summary>
		/// Shared across callers; cleared and refilled on each load.
		/// </summary>
		private static Dictionary<int, SkillTrigger> cache = new Dictionary<int, SkillTrigger>();
		public int skill_trigger_id { get; private set; }
		public int trigger_type { get; private set; }
		public int type_value_1 { get; private set; }
		public int type_value_2 { get; private set; }
		public int active_type { get; private set; }

		public SkillTrigger(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public SkillTrigger(int skill_trigger_id, int trigger_type, int type_value_1, int type_value_2, int active_type)
		{
			this.skill_trigger_id = skill_trigger_id;
			this.trigger_type = trigger_type;
			this.type_value_1 = type_value_1;
			this.type_value_2 = type_value_2;
			this.active_type = active_type;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SkillTrigger m = new SkillTrigger(reader);
				// Dictionary.Add throws ArgumentException if two rows share a skill_trigger_id,
				// which stops the load at that row and keeps only the rows read before it.
				cache.Add(m.skill_trigger_id, m);
			}
		}

		public static SkillTrigger Get(int skill_trigger_id)
		{
			SkillTrigger m = null;
			// A missing id leaves m null.
			cache.TryGetValue(skill_trigger_id, out m);
			return m;
		}
	}
}
