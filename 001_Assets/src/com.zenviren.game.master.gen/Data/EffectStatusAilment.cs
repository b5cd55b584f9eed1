/*
 * Reads rows of four Int32 values from a binary stream into a static dictionary keyed by
 * effect_status_ailment_id, replacing whatever an earlier load stored; Get then returns the row
 * for an id, or null.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectStatusAilment
	{
		public EffectStatusAilment(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectStatusAilment(
			int effect_status_ailment_id,
			int active_time,
			int success_per,
			int status_ailment_type
		)
		{
			this.effect_status_ailment_id = effect_status_ailment_id;
			this.active_time = active_time;
			this.success_per = success_per;
			this.status_ailment_type = status_ailment_type;
		}
		private static Dictionary<int, EffectStatusAilment> cache = new Dictionary<int, EffectStatusAilment>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectStatusAilment(reader);
				// Dictionary.Add throws ArgumentException on a repeated id, so a stream with two
				// rows sharing an id stops the load partway and keeps the rows read before it in
				// the cache.
				cache.Add(item.effect_status_ailment_id, item);
			}
		}
		public static EffectStatusAilment Get(int effect_status_ailment_id)
		{
			EffectStatusAilment item = null;
			cache.TryGetValue(effect_status_ailment_id, out item);
			return item;
		}
		public int effect_status_ailment_id { get; private set; }
		public int active_time { get; private set; }
		public int success_per { get; private set; }
		public int status_ailment_type { get; private set; }
	}
}
