/*
 * Reads records of an effect_debuff_recover_id and a debuff_target from a binary stream into a
 * static dictionary, and returns one by id, or null when no record has that id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EffectDebuffRecover
	{
		public EffectDebuffRecover(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EffectDebuffRecover(
			int effect_debuff_recover_id,
			int debuff_target
		)
		{
			this.effect_debuff_recover_id = effect_debuff_recover_id;
			this.debuff_target = debuff_target;
		}
		/// <summary>
		/// Cleared and refilled by each LoadAllBinary call; a Get made before the first load finds
		/// nothing.
		/// </summary>
		private static Dictionary<int, EffectDebuffRecover> cache = new Dictionary<int, EffectDebuffRecover>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EffectDebuffRecover(reader);
				// Ids must be unique, or Dictionary.Add throws.
				cache.Add(item.effect_debuff_recover_id, item);
			}
		}
		public static EffectDebuffRecover Get(int effect_debuff_recover_id)
		{
			EffectDebuffRecover item = null;
			cache.TryGetValue(effect_debuff_recover_id, out item);
			return item;
		}
		public int effect_debuff_recover_id { get; private set; }
		public int debuff_target { get; private set; }
	}
}
