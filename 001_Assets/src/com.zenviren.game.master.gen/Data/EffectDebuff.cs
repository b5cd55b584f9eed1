/*
 * Reads debuff effect records from a binary stream into a static dictionary keyed by
 * effect_debuff_id, and looks them up by id. The layout matches the buff table, except that the
 * last field is debuff_target.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectDebuff
	{
		/// <summary>
		/// Six Int32 values, read in parameter order.
		/// </summary>
		public EffectDebuff(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectDebuff(
			int effect_debuff_id,
			int active_time,
			int buff_type,
			int buff_status,
			int buff_value,
			int debuff_target
		)
		{
			this.effect_debuff_id = effect_debuff_id;
			this.active_time = active_time;
			this.buff_type = buff_type;
			this.buff_status = buff_status;
			this.buff_value = buff_value;
			this.debuff_target = debuff_target;
		}
		private static Dictionary<int, EffectDebuff> cache = new Dictionary<int, EffectDebuff>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			// The count comes first; a stream holding fewer records than that count makes
			// ReadInt32 throw EndOfStreamException.
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectDebuff(reader);
				cache.Add(item.effect_debuff_id, item);
			}
		}
		public static EffectDebuff Get(int effect_debuff_id)
		{
			EffectDebuff item = null;
			// A missing id returns null.
			cache.TryGetValue(effect_debuff_id, out item);
			return item;
		}
		public int effect_debuff_id { get; private set; }
		public int active_time { get; private set; }
		public int buff_type { get; private set; }
		public int buff_status { get; private set; }
		public int buff_value { get; private set; }
		public int debuff_target { get; private set; }
	}
}
