/*
 * Loads pair growth curves keyed by growth_type from a binary stream; CharacterFriendly records
 * refer to them through their own growth_type.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CharacterFriendlyGrowth
	{
		static Dictionary<int, CharacterFriendlyGrowth> cache = new Dictionary<int, CharacterFriendlyGrowth>();

		public int growth_type { get; private set; }
		public int max_lv { get; private set; }
		public int exp { get; private set; }
		public int exp_max { get; private set; }
		public int exp_min { get; private set; }

		/// <summary>
		/// Five Int32 values in the order growth_type, max_lv, exp, exp_max, exp_min.
		/// </summary>
		public CharacterFriendlyGrowth(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public CharacterFriendlyGrowth(int growth_type, int max_lv, int exp, int exp_max, int exp_min)
		{
			this.growth_type = growth_type;
			this.max_lv = max_lv;
			this.exp = exp;
			this.exp_max = exp_max;
			this.exp_min = exp_min;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterFriendlyGrowth(reader);
				// Add throws on a repeated growth_type.
				cache.Add(data.growth_type, data);
			}
		}

		public static CharacterFriendlyGrowth Get(int growth_type)
		{
			CharacterFriendlyGrowth data = null;
			// An unknown growth_type returns null without logging.
			cache.TryGetValue(growth_type, out data);
			return data;
		}
	}
}
