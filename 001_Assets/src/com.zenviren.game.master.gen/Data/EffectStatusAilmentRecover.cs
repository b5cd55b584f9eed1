/*
 * Loads rows of three Int32 values from a binary stream into a static dictionary keyed by
 * effect_status_ailment_recover_id, and answers lookups by that id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectStatusAilmentRecover
	{
		public EffectStatusAilmentRecover(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectStatusAilmentRecover(
			int effect_status_ailment_recover_id,
			int success_per,
			int status_ailment_type
		)
		{
			this.effect_status_ailment_recover_id = effect_status_ailment_recover_id;
			this.success_per = success_per;
			this.status_ailment_type = status_ailment_type;
		}
		private static Dictionary<int, EffectStatusAilmentRecover> cache = new Dictionary<int, EffectStatusAilmentRecover>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			// The count is the first Int32 of the stream; a count of zero leaves the cache empty,
			// and a count larger than the rows present makes ReadInt32 throw EndOfStreamException.
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectStatusAilmentRecover(reader);
				cache.Add(item.effect_status_ailment_recover_id, item);
			}
		}
		public static EffectStatusAilmentRecover Get(int effect_status_ailment_recover_id)
		{
			// TryGetValue leaves item null on a miss, so an unknown id yields null rather than an
			// exception.
			EffectStatusAilmentRecover item = null;
			cache.TryGetValue(effect_status_ailment_recover_id, out item);
			return item;
		}
		public int effect_status_ailment_recover_id { get; private set; }
		public int success_per { get; private set; }
		public int status_ailment_type { get; private set; }
	}
}
