/*
 * Reads resurrection effect records of four Int32 fields from a binary stream into a static
 * dictionary keyed by effect_resurrection_id, and returns one by id, or null when it is absent.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectResurrection
	{
		/// <summary>
		/// Four Int32 reads in parameter order: id, success_per, resurrection_type,
		/// resurrection_value, so 16 bytes per record.
		/// </summary>
		public EffectResurrection(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectResurrection(
			int effect_resurrection_id,
			int success_per,
			int resurrection_type,
			int resurrection_value
		)
		{
			this.effect_resurrection_id = effect_resurrection_id;
			this.success_per = success_per;
			this.resurrection_type = resurrection_type;
			this.resurrection_value = resurrection_value;
		}
		private static Dictionary<int, EffectResurrection> cache = new Dictionary<int, EffectResurrection>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			// Clearing first makes each load a full replacement of the table.
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectResurrection(reader);
				// Duplicate ids throw.
				cache.Add(item.effect_resurrection_id, item);
			}
		}
		public static EffectResurrection Get(int effect_resurrection_id)
		{
			EffectResurrection item = null;
			cache.TryGetValue(effect_resurrection_id, out item);
			return item;
		}
		public int effect_resurrection_id { get; private set; }
		public int success_per { get; private set; }
		public int resurrection_type { get; private set; }
		public int resurrection_value { get; private set; }
	}
}
