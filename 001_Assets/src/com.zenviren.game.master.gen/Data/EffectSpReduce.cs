/*
 * Holds rows of one master table read from a binary stream and keeps them in a static dictionary
 * keyed by effect_sp_reduce_id. LoadAllBinary reads a row count and then builds each row through
 * the reader constructor. Get looks rows up afterward, so it returns null until a load has run.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectSpReduce
	{
		/// <summary>
		/// C# evaluates arguments left to right, so the five Int32 values are consumed in parameter
		/// order; reordering them would shift every field.
		/// </summary>
		public EffectSpReduce(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectSpReduce(
			int effect_sp_reduce_id,
			int success_per,
			int sp_reduce_type,
			int sp_reduce_status,
			int sp_reduce_value
		)
		{
			this.effect_sp_reduce_id = effect_sp_reduce_id;
			this.success_per = success_per;
			this.sp_reduce_type = sp_reduce_type;
			this.sp_reduce_status = sp_reduce_status;
			this.sp_reduce_value = sp_reduce_value;
		}
		private static Dictionary<int, EffectSpReduce> cache = new Dictionary<int, EffectSpReduce>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectSpReduce(reader);
				cache.Add(item.effect_sp_reduce_id, item);
			}
		}
		public static EffectSpReduce Get(int effect_sp_reduce_id)
		{
			EffectSpReduce item = null;
			cache.TryGetValue(effect_sp_reduce_id, out item);
			return item;
		}
		public int effect_sp_reduce_id { get; private set; }
		public int success_per { get; private set; }
		public int sp_reduce_type { get; private set; }
		public int sp_reduce_status { get; private set; }
		public int sp_reduce_value { get; private set; }
	}
}
