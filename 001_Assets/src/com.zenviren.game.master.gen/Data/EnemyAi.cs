/*
 * Loads enemy AI rows into a three-level static dictionary keyed by enemy_id, then
 * enemy_detail_id, then priority. Gets lists every row under one enemy and detail pair, and Get
 * picks one row by all three keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EnemyAi
	{
		public EnemyAi(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EnemyAi(
			int enemy_id,
			int enemy_detail_id,
			int priority,
			int condition_type,
			int condition_value,
			int skill_id,
			int skill_category
		)
		{
			this.enemy_id = enemy_id;
			this.enemy_detail_id = enemy_detail_id;
			this.priority = priority;
			this.condition_type = condition_type;
			this.condition_value = condition_value;
			this.skill_id = skill_id;
			this.skill_category = skill_category;
		}
		private static Dictionary<int, Dictionary<int, Dictionary<int, EnemyAi>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, EnemyAi>>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EnemyAi(reader);
				// The keys are passed in the same order that Get and Gets use to look them up.
				cache.AddSafe(item.enemy_id, item.enemy_detail_id, item.priority, item);
			}
		}
		public static EnemyAi[] Gets(int enemy_id, int enemy_detail_id)
		{
			// Each missing level returns an empty array rather than null, so callers can iterate
			// the result without a check.
			if(!cache.ContainsKey(enemy_id)) return Array.Empty<EnemyAi>();
			if(!cache[enemy_id].ContainsKey(enemy_detail_id)) return Array.Empty<EnemyAi>();
			// Rows come out in the inner dictionary's enumeration order; nothing here sorts them
			// by priority, and each call builds a new array.
			return cache[enemy_id][enemy_detail_id].Select(v =>v.Value).ToArray();
		}
		public static EnemyAi Get(int enemy_id, int enemy_detail_id, int priority)
		{
			return cache.GetOrDefault(enemy_id, enemy_detail_id, priority);
		}
		public int enemy_id { get; private set; }
		public int enemy_detail_id { get; private set; }
		public int priority { get; private set; }
		public int condition_type { get; private set; }
		public int condition_value { get; private set; }
		public int skill_id { get; private set; }
		public int skill_category { get; private set; }
	}
}
