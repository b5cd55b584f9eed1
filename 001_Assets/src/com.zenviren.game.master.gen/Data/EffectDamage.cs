/*
 * Reads damage effect records of seven Int32 fields from a binary stream into a static dictionary
 * keyed by effect_damage_id, and returns one by id. success_per, active_time, active_interval and
 * the damage fields are kept as raw integers, with no checks or scaling here.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectDamage
	{
		/// <summary>
		/// Field order in the stream must match the parameter order: id, success_per, active_time,
		/// active_interval, damage_type, damage_base, damage_value.
		/// </summary>
		public EffectDamage(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectDamage(
			int effect_damage_id,
			int success_per,
			int active_time,
			int active_interval,
			int damage_type,
			int damage_base,
			int damage_value
		)
		{
			this.effect_damage_id = effect_damage_id;
			this.success_per = success_per;
			this.active_time = active_time;
			this.active_interval = active_interval;
			this.damage_type = damage_type;
			this.damage_base = damage_base;
			this.damage_value = damage_value;
		}
		private static Dictionary<int, EffectDamage> cache = new Dictionary<int, EffectDamage>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectDamage(reader);
				// A duplicate id throws from Dictionary.Add; records read before it stay cached.
				cache.Add(item.effect_damage_id, item);
			}
		}
		public static EffectDamage Get(int effect_damage_id)
		{
			EffectDamage item = null;
			cache.TryGetValue(effect_damage_id, out item);
			return item;
		}
		public int effect_damage_id { get; private set; }
		public int success_per { get; private set; }
		public int active_time { get; private set; }
		public int active_interval { get; private set; }
		public int damage_type { get; private set; }
		public int damage_base { get; private set; }
		public int damage_value { get; private set; }
	}
}
