/*
 * Loads event rows of an event_id and a view_unit_id from a binary stream into a static dictionary
 * keyed by event_id, which Get reads after LoadAllBinary has run.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class EventMini {
		public EventMini(int event_id, int view_unit_id) {
			this.event_id = event_id;
			this.view_unit_id = view_unit_id;
		}

		public EventMini(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Clears the cache, then reads an Int32 count and that many pairs. A repeated event_id
		/// makes Dictionary.Add throw.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				EventMini bizObj = new EventMini(reader);
				cache.Add(bizObj.event_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null rather than throwing when the event_id is absent.
		/// </summary>
		public static EventMini Get(int event_id) {
			EventMini ret = null;
			cache.TryGetValue(event_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int event_id { get; private set; }
		public int view_unit_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, EventMini> cache = new Dictionary<int, EventMini>();

	}
}
