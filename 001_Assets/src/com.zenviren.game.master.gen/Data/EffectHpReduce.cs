/*
 * Reads HP reduction effect records of five Int32 fields into a static dictionary keyed by
 * effect_hp_reduce_id, and looks one up by id. Unlike the recovery table, it has no active_time or
 * active_interval field.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectHpReduce
	{
		/// <summary>
		/// Stream layout per record: id, success_per, hp_reduce_type, hp_reduce_status and
		/// hp_reduce_value, each an Int32, so 20 bytes in all.
		/// </summary>
		public EffectHpReduce(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectHpReduce(
			int effect_hp_reduce_id,
			int success_per,
			int hp_reduce_type,
			int hp_reduce_status,
			int hp_reduce_value
		)
		{
			this.effect_hp_reduce_id = effect_hp_reduce_id;
			this.success_per = success_per;
			this.hp_reduce_type = hp_reduce_type;
			this.hp_reduce_status = hp_reduce_status;
			this.hp_reduce_value = hp_reduce_value;
		}
		private static Dictionary<int, EffectHpReduce> cache = new Dictionary<int, EffectHpReduce>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectHpReduce(reader);
				// A repeated id throws from Dictionary.Add.
				cache.Add(item.effect_hp_reduce_id, item);
			}
		}
		public static EffectHpReduce Get(int effect_hp_reduce_id)
		{
			EffectHpReduce item = null;
			// Missing ids return null.
			cache.TryGetValue(effect_hp_reduce_id, out item);
			return item;
		}
		public int effect_hp_reduce_id { get; private set; }
		public int success_per { get; private set; }
		public int hp_reduce_type { get; private set; }
		public int hp_reduce_status { get; private set; }
		public int hp_reduce_value { get; private set; }
	}
}
