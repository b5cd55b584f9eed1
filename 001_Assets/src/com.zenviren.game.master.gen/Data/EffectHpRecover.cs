/*
 * Reads HP recovery effect records from a binary stream into a static dictionary keyed by
 * effect_hp_recover_id, and returns one by id. Each record is seven Int32 values covering
 * success_per, active_time, active_interval and the type, status and value of the recovery, all
 * stored unchanged.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectHpRecover
	{
		/// <summary>
		/// These reads must stay in this order, which is both the stream layout and the parameter
		/// order.
		/// </summary>
		public EffectHpRecover(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectHpRecover(
			int effect_hp_recover_id,
			int success_per,
			int active_time,
			int active_interval,
			int hp_recover_type,
			int hp_recover_status,
			int hp_recover_value
		)
		{
			this.effect_hp_recover_id = effect_hp_recover_id;
			this.success_per = success_per;
			this.active_time = active_time;
			this.active_interval = active_interval;
			this.hp_recover_type = hp_recover_type;
			this.hp_recover_status = hp_recover_status;
			this.hp_recover_value = hp_recover_value;
		}
		private static Dictionary<int, EffectHpRecover> cache = new Dictionary<int, EffectHpRecover>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			// A leading Int32 holds the record count; each pass of the loop consumes 28 bytes,
			// seven four-byte integers.
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectHpRecover(reader);
				cache.Add(item.effect_hp_recover_id, item);
			}
		}
		public static EffectHpRecover Get(int effect_hp_recover_id)
		{
			EffectHpRecover item = null;
			cache.TryGetValue(effect_hp_recover_id, out item);
			// Null when the id is absent.
			return item;
		}
		public int effect_hp_recover_id { get; private set; }
		public int success_per { get; private set; }
		public int active_time { get; private set; }
		public int active_interval { get; private set; }
		public int hp_recover_type { get; private set; }
		public int hp_recover_status { get; private set; }
		public int hp_recover_value { get; private set; }
	}
}
