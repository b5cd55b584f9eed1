/*
 * Loads experience item rows from a binary stream into a static dictionary keyed by item_id. Get,
 * GetAll and EffectRate all depend on LoadAllBinary having run first.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemUnitExp {
		public ItemUnitExp(int item_id, int add_exp, int effective_style, int effect_rate) {
			this.item_id = item_id;
			this.add_exp = add_exp;
			this.effective_style = effective_style;
			this.effect_rate = effect_rate;
		}

		/// <summary>
		/// Four Int32 reads in parameter order, which makes 16 bytes per row.
		/// </summary>
		public ItemUnitExp(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemUnitExp bizObj = new ItemUnitExp(reader);
				cache.AddSafe(bizObj.item_id, bizObj);
			}
		}

		public static ItemUnitExp Get(int item_id) {
			ItemUnitExp ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}

		/// <summary>
		/// Returns the live cache dictionary, not a copy. LoadAllBinary clears and refills that
		/// same instance, so a held reference always shows the latest load.
		/// </summary>
		public static Dictionary<int, ItemUnitExp> GetAll() {
			return cache;
		}

		/// <summary>
		/// Turns the stored integer into a factor by dividing it by 100 as a float, so 150 gives
		/// 1.5f and 5 gives 0.05f.
		/// </summary>
		public float EffectRate {
			get {
				return effect_rate / 100f;
			}	
		}

//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int add_exp { get; private set; }
		public int effective_style { get; private set; }
		public int effect_rate { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemUnitExp> cache = new Dictionary<int, ItemUnitExp>();
	}
}
