/*
 * Holds item_ids read from a binary stream in a static dictionary keyed by item_id, so Get answers
 * whether an item is listed once LoadAllBinary has run.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemMaterial {
		public ItemMaterial(int item_id) {
			this.item_id = item_id;
		}

		public ItemMaterial(BinaryReader reader) : this(
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears the cache, then reads an Int32 count followed by one Int32 per record.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemMaterial bizObj = new ItemMaterial(reader);
				cache.AddSafe(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null for an item not in the set.
		/// </summary>
		public static ItemMaterial Get(int item_id) {
			ItemMaterial ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemMaterial> cache = new Dictionary<int, ItemMaterial>();
	}
}
