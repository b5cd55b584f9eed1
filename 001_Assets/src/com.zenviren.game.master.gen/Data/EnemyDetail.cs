/*
 * Loads enemy stat rows of thirteen Int32 values into a static two-level dictionary keyed first by
 * enemy_id and then by enemy_detail_id, so one enemy can hold several detail rows. Get reads a row
 * back through both keys.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EnemyDetail
	{
		/// <summary>
		/// All thirteen reads are evaluated left to right, so the stream must match the parameter
		/// list: two ids, the six base values from hp to critical_per, then the five max values.
		/// </summary>
		public EnemyDetail(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EnemyDetail(
			int enemy_id,
			int enemy_detail_id,
			int hp,
			int sp,
			int attack,
			int defense,
			int speed,
			int critical_per,
			int max_hp,
			int max_sp,
			int max_attack,
			int max_defense,
			int max_speed
		)
		{
			this.enemy_id = enemy_id;
			this.enemy_detail_id = enemy_detail_id;
			this.hp = hp;
			this.sp = sp;
			this.attack = attack;
			this.defense = defense;
			this.speed = speed;
			this.critical_per = critical_per;
			this.max_hp = max_hp;
			this.max_sp = max_sp;
			this.max_attack = max_attack;
			this.max_defense = max_defense;
			this.max_speed = max_speed;
		}
		private static Dictionary<int, Dictionary<int, EnemyDetail>> cache = new Dictionary<int, Dictionary<int, EnemyDetail>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EnemyDetail(reader);
				// The row is filed under enemy_id and then enemy_detail_id, the same key order Get
				// passes to GetOrDefault.
				cache.AddSafe(item.enemy_id, item.enemy_detail_id, item);
			}
		}
		public static EnemyDetail Get(int enemy_id, int enemy_detail_id)
		{
			return cache.GetOrDefault(enemy_id, enemy_detail_id);
		}
		public int enemy_id { get; private set; }
		public int enemy_detail_id { get; private set; }
		public int hp { get; private set; }
		public int sp { get; private set; }
		public int attack { get; private set; }
		public int defense { get; private set; }
		public int speed { get; private set; }
		public int critical_per { get; private set; }
		public int max_hp { get; private set; }
		public int max_sp { get; private set; }
		public int max_attack { get; private set; }
		public int max_defense { get; private set; }
		public int max_speed { get; private set; }
	}
}
