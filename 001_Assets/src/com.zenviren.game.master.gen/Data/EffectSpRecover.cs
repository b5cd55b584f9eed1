/*
 * Reads SP recovery effect records from a binary stream into a static dictionary keyed by
 * effect_sp_recover_id, and returns one by id. Its seven-Int32 layout mirrors the HP recovery
 * table field for field, with sp_ in place of hp_.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectSpRecover
	{
		/// <summary>
		/// Seven Int32 values read in parameter order, 28 bytes per record; reordering these reads
		/// would shift every later field.
		/// </summary>
		public EffectSpRecover(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectSpRecover(
			int effect_sp_recover_id,
			int success_per,
			int active_time,
			int active_interval,
			int sp_recover_type,
			int sp_recover_status,
			int sp_recover_value
		)
		{
			this.effect_sp_recover_id = effect_sp_recover_id;
			this.success_per = success_per;
			this.active_time = active_time;
			this.active_interval = active_interval;
			this.sp_recover_type = sp_recover_type;
			this.sp_recover_status = sp_recover_status;
			this.sp_recover_value = sp_recover_value;
		}
		private static Dictionary<int, EffectSpRecover> cache = new Dictionary<int, EffectSpRecover>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			// The count is read once; a count of zero leaves an empty table, and Get then returns
			// null for every id.
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectSpRecover(reader);
				cache.Add(item.effect_sp_recover_id, item);
			}
		}
		public static EffectSpRecover Get(int effect_sp_recover_id)
		{
			EffectSpRecover item = null;
			cache.TryGetValue(effect_sp_recover_id, out item);
			return item;
		}
		public int effect_sp_recover_id { get; private set; }
		public int success_per { get; private set; }
		public int active_time { get; private set; }
		public int active_interval { get; private set; }
		public int sp_recover_type { get; private set; }
		public int sp_recover_status { get; private set; }
		public int sp_recover_value { get; private set; }
	}
}
