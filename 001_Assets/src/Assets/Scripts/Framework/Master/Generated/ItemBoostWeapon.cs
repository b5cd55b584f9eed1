/*
 * Loads a set of item_ids from a binary stream into a static dictionary, so Get returns a non-null
 * record only for listed items.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemBoostWeapon {
		public ItemBoostWeapon(int item_id) {
			this.item_id = item_id;
		}

		public ItemBoostWeapon(BinaryReader reader) : this(
			reader.ReadInt32()
		){}

		/// <summary>
		/// Each record is a single Int32, and a duplicate item_id throws from Dictionary.Add.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemBoostWeapon bizObj = new ItemBoostWeapon(reader);
				cache.Add(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// A null result means the item is not in this set.
		/// </summary>
		public static ItemBoostWeapon Get(int item_id) {
			ItemBoostWeapon ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemBoostWeapon> cache = new Dictionary<int, ItemBoostWeapon>();
	}
}
