/*
 * Reads buff effect records of six Int32 fields from a binary stream into a static dictionary
 * keyed by effect_buff_id, and returns one by id. LoadAllBinary clears the table first, so a
 * second load replaces the data rather than merging with it.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectBuff
	{
		/// <summary>
		/// Six Int32 values in parameter order, because C# evaluates the arguments left to right.
		/// </summary>
		public EffectBuff(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectBuff(
			int effect_buff_id,
			int active_time,
			int buff_type,
			int buff_status,
			int buff_value,
			int buff_target
		)
		{
			this.effect_buff_id = effect_buff_id;
			this.active_time = active_time;
			this.buff_type = buff_type;
			this.buff_status = buff_status;
			this.buff_value = buff_value;
			this.buff_target = buff_target;
		}
		private static Dictionary<int, EffectBuff> cache = new Dictionary<int, EffectBuff>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectBuff(reader);
				// A repeated id makes Dictionary.Add throw.
				cache.Add(item.effect_buff_id, item);
			}
		}
		public static EffectBuff Get(int effect_buff_id)
		{
			EffectBuff item = null;
			// TryGetValue leaves item null when the id is missing.
			cache.TryGetValue(effect_buff_id, out item);
			return item;
		}
		public int effect_buff_id { get; private set; }
		public int active_time { get; private set; }
		public int buff_type { get; private set; }
		public int buff_status { get; private set; }
		public int buff_value { get; private set; }
		public int buff_target { get; private set; }
	}
}
