/*
 * Reads records pairing an effect_buff_recover_id with a buff_target from a binary stream into a
 * static dictionary, and looks one up by id, giving null when it is absent.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectBuffRecover
	{
		/// <summary>
		/// The stream holds two Int32 values per record, with the id first.
		/// </summary>
		public EffectBuffRecover(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectBuffRecover(
			int effect_buff_recover_id,
			int buff_target
		)
		{
			this.effect_buff_recover_id = effect_buff_recover_id;
			this.buff_target = buff_target;
		}
		private static Dictionary<int, EffectBuffRecover> cache = new Dictionary<int, EffectBuffRecover>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			// A leading Int32 gives the record count; a count of zero leaves the table empty.
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectBuffRecover(reader);
				cache.Add(item.effect_buff_recover_id, item);
			}
		}
		public static EffectBuffRecover Get(int effect_buff_recover_id)
		{
			EffectBuffRecover item = null;
			cache.TryGetValue(effect_buff_recover_id, out item);
			return item;
		}
		public int effect_buff_recover_id { get; private set; }
		public int buff_target { get; private set; }
	}
}
