/*
 * Stores skill effect rows in a two-level static cache: the outer key is skill_effect_id and the
 * inner key is skill_no, so one effect id groups several numbered rows. LoadAllBinary clears the
 * cache, reads a count and that many rows, and files each row through the two-key AddSafe
 * extension. Gets flattens one group to an array. Get(id) returns the inner dictionary via
 * GetOrDefault, and Get(id, no) returns one row the same way.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Master
{
	public class SkillEffect
	{
		/// <summary>
		/// Outer key is skill_effect_id, inner key is skill_no.
		/// </summary>
		private static Dictionary<int, Dictionary<int, SkillEffect>> cache = new Dictionary<int, Dictionary<int, SkillEffect>>();
		public int skill_effect_id { get; private set; }
		public int skill_no { get; private set; }
		public int need_skill_no { get; private set; }
		public int target_copy_skill_no { get; private set; }
		public int target { get; private set; }
		public int target_add { get; private set; }
		public int target_add_value { get; private set; }
		public int target_type { get; private set; }
		public int target_type_value { get; private set; }
		public int effect_type { get; private set; }
		public int effect_id { get; private set; }

		/// <summary>
		/// Eleven Int32 values, read in constructor parameter order.
		/// </summary>
		public SkillEffect(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public SkillEffect(int skill_effect_id, int skill_no, int need_skill_no, int target_copy_skill_no, int target, int target_add, int target_add_value, int target_type, int target_type_value, int effect_type, int effect_id)
		{
			this.skill_effect_id = skill_effect_id;
			this.skill_no = skill_no;
			this.need_skill_no = need_skill_no;
			this.target_copy_skill_no = target_copy_skill_no;
			this.target = target;
			this.target_add = target_add;
			this.target_add_value = target_add_value;
			this.target_type = target_type;
			this.target_type_value = target_type_value;
			this.effect_type = effect_type;
			this.effect_id = effect_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SkillEffect m = new SkillEffect(reader);
				cache.AddSafe(m.skill_effect_id, m.skill_no, m);
			}
		}

		public static SkillEffect[] Gets(int skill_effect_id)
		{
			// An unknown id yields an empty array, not null, so callers can iterate the result
			// directly.
			if (!cache.ContainsKey(skill_effect_id))
			{
				return Array.Empty<SkillEffect>();
			}
			// No sort is applied, so the array follows the inner dictionary's enumeration order,
			// which is not necessarily ascending skill_no.
			return cache[skill_effect_id].Select(e => e.Value).ToArray();
		}

		public static Dictionary<int, SkillEffect> Get(int skill_effect_id)
		{
			return cache.GetOrDefault(skill_effect_id);
		}

		public static SkillEffect Get(int skill_effect_id, int skill_no)
		{
			// Both keys are resolved by GetOrDefault, so this overload never indexes the cache
			// directly.
			SkillEffect m = cache.GetOrDefault(skill_effect_id, skill_no);
			return m;
		}
	}
}
