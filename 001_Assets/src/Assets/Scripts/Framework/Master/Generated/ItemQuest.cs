/*
 * Loads rows of an item_id, a type and five plain ints from a binary stream into a static
 * dictionary keyed by item_id, which Get reads after LoadAllBinary. Nothing here reads type or the
 * five values beyond storing them.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemQuest {
		public ItemQuest(int item_id, int type, int value_1, int value_2, int value_3, int value_4, int value_5) {
			this.item_id = item_id;
			this.type = type;
			this.value_1 = value_1;
			this.value_2 = value_2;
			this.value_3 = value_3;
			this.value_4 = value_4;
			this.value_5 = value_5;
		}

		/// <summary>
		/// Seven Int32 reads in parameter order, so each row in the stream is exactly 28 bytes.
		/// </summary>
		public ItemQuest(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears first, so a reload replaces every row. The count is an Int32 read before the
		/// rows.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemQuest bizObj = new ItemQuest(reader);
				cache.AddSafe(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null when the item has no row.
		/// </summary>
		public static ItemQuest Get(int item_id) {
			ItemQuest ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int type { get; private set; }
		public int value_1 { get; private set; }
		public int value_2 { get; private set; }
		public int value_3 { get; private set; }
		public int value_4 { get; private set; }
		public int value_5 { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemQuest> cache = new Dictionary<int, ItemQuest>();
	}
}
