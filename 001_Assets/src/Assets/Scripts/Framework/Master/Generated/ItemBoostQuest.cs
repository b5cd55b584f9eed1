/*
 * Loads rows linking an item_id to an amount_box_id from a binary stream into a static dictionary
 * keyed by item_id, which Get reads after LoadAllBinary.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemBoostQuest {
		public ItemBoostQuest(int item_id, int amount_box_id) {
			this.item_id = item_id;
			this.amount_box_id = amount_box_id;
		}

		public ItemBoostQuest(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// The Int32 count precedes the pairs, and a duplicate item_id throws from Dictionary.Add.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemBoostQuest bizObj = new ItemBoostQuest(reader);
				cache.Add(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null when the item has no row here.
		/// </summary>
		public static ItemBoostQuest Get(int item_id) {
			ItemBoostQuest ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int amount_box_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemBoostQuest> cache = new Dictionary<int, ItemBoostQuest>();
	}
}
