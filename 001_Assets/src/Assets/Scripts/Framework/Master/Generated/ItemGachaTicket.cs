/*
 * Loads rows tying an item_id to a gacha_id from a binary stream into a static dictionary keyed by
 * item_id. Lookups go by item through the key, or by gacha through a scan of all values.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master {
	public class ItemGachaTicket {
		public ItemGachaTicket(int item_id, int gacha_id) {
			this.item_id = item_id;
			this.gacha_id = gacha_id;
		}

		public ItemGachaTicket(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemGachaTicket bizObj = new ItemGachaTicket(reader);
				cache.AddSafe(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// A direct key lookup that returns null when the item is absent.
		/// </summary>
		public static ItemGachaTicket GetByItemId(int item_id) {
			ItemGachaTicket ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}

		/// <summary>
		/// Scans all values and returns the first ticket whose gacha_id matches, or null. If
		/// several items point at one gacha, only one comes back, picked by dictionary enumeration
		/// order.
		/// </summary>
		public static ItemGachaTicket GetByGachaId(int gacha_id) {
			return cache.Values.FirstOrDefault(c => c.gacha_id == gacha_id);
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int gacha_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemGachaTicket> cache = new Dictionary<int, ItemGachaTicket>();
	}
}
