/*
 * Loads stamina item rows from a binary stream into a static dictionary keyed by item_id, which
 * Get reads after LoadAllBinary.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class ItemStamina {
		public ItemStamina(int item_id, int recover_type, int add_stamina) {
			this.item_id = item_id;
			this.recover_type = recover_type;
			this.add_stamina = add_stamina;
		}

		/// <summary>
		/// Three Int32 reads in parameter order (item_id, recover_type, add_stamina), which makes
		/// 12 bytes per row.
		/// </summary>
		public ItemStamina(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears, reads an Int32 count, then builds and stores each row.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				ItemStamina bizObj = new ItemStamina(reader);
				cache.AddSafe(bizObj.item_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null for an item_id with no row.
		/// </summary>
		public static ItemStamina Get(int item_id) {
			ItemStamina ret = null;
			cache.TryGetValue(item_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int item_id { get; private set; }
		public int recover_type { get; private set; }
		public int add_stamina { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, ItemStamina> cache = new Dictionary<int, ItemStamina>();
	}
}
