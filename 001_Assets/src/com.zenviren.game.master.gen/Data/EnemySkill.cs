/*
 * Loads one row of four Int32 values per enemy into a static dictionary keyed by enemy_id, so each
 * enemy has at most one row here; Get returns that row or null.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EnemySkill
	{
		public EnemySkill(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EnemySkill(
			int enemy_id,
			int passive_skill_id,
			int normal_attack_id,
			int counter_skill_id
		)
		{
			this.enemy_id = enemy_id;
			this.passive_skill_id = passive_skill_id;
			this.normal_attack_id = normal_attack_id;
			this.counter_skill_id = counter_skill_id;
		}
		private static Dictionary<int, EnemySkill> cache = new Dictionary<int, EnemySkill>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EnemySkill(reader);
				// A second row with the same enemy_id makes Add throw, which ends the load before
				// any later rows are read.
				cache.Add(item.enemy_id, item);
			}
		}
		public static EnemySkill Get(int enemy_id)
		{
			EnemySkill item = null;
			cache.TryGetValue(enemy_id, out item);
			return item;
		}
		public int enemy_id { get; private set; }
		public int passive_skill_id { get; private set; }
		public int normal_attack_id { get; private set; }
		public int counter_skill_id { get; private set; }
	}
}
