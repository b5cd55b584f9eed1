/*
 * Loads one shop row per event from a binary stream into a static dictionary keyed by event_id.
 * LoadAllBinary fills the dictionary and Get reads it.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class EventShop {
		public EventShop(int event_id, int shop_id, int end_time_lag) {
			this.event_id = event_id;
			this.shop_id = shop_id;
			this.end_time_lag = end_time_lag;
		}

		public EventShop(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears first, so a reload replaces the old set. The Int32 count comes before the rows,
		/// and a duplicate event_id throws from Dictionary.Add.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				EventShop bizObj = new EventShop(reader);
				cache.Add(bizObj.event_id, bizObj);
			}
		}

		/// <summary>
		/// Gives null for an event with no shop row.
		/// </summary>
		public static EventShop Get(int event_id) {
			EventShop ret = null;
			cache.TryGetValue(event_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int event_id { get; private set; }
		public int shop_id { get; private set; }
		public int end_time_lag { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, EventShop> cache = new Dictionary<int, EventShop>();

	}
}
