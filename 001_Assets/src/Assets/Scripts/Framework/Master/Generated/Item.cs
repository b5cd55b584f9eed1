/*
 * Loads item rows from a binary stream into a static dictionary keyed by item_id, which Get reads
 * once LoadAllBinary has run. The reader constructor builds each record from nine fields in
 * parameter order.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class Item {
		public Item(int item_id, int rarity, string item_name, string item_description, int item_category, int sell_price, int bg_id, string start_at, string end_at) {
			this.item_id = item_id;
			this.rarity = rarity;
			this.item_name = item_name;
			this.item_description = item_description;
			this.item_category = item_category;
			this.sell_price = sell_price;
			this.bg_id = bg_id;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		/// <summary>
		/// Reads ints and length-prefixed strings in the exact order of the main constructor's
		/// parameters, and keeps start_at and end_at as raw strings.
		/// </summary>
		public Item(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){}

		/// <summary>
		/// Clears, then refills. A repeated item_id throws from Dictionary.Add and an early end of
		/// stream throws too, either way leaving only the records read so far.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				Item bizObj = new Item(reader);
				cache.Add(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null for an item_id that was not loaded.
		/// </summary>
		public static Item Get(int item_id) {
			Item ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int rarity { get; private set; }
		public string item_name { get; private set; }
		public string item_description { get; private set; }
		public int item_category { get; private set; }
		public int sell_price { get; private set; }
		public int bg_id { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, Item> cache = new Dictionary<int, Item>();
	}
}
