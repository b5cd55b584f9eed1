/*
 * Keeps a static dictionary of item_ids read from a binary stream, so Get can tell whether an item
 * is listed once LoadAllBinary has run.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemEvolve {
		public ItemEvolve(int item_id) {
			this.item_id = item_id;
		}

		public ItemEvolve(BinaryReader reader) : this(
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears, reads the Int32 count, then reads one Int32 per record. A repeated id throws
		/// from Dictionary.Add.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemEvolve bizObj = new ItemEvolve(reader);
				cache.Add(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null for an unlisted item.
		/// </summary>
		public static ItemEvolve Get(int item_id) {
			ItemEvolve ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemEvolve> cache = new Dictionary<int, ItemEvolve>();
	}
}
