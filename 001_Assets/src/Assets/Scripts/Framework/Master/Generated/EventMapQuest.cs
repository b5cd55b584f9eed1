/*
 * Holds quest rows read from a binary stream and indexes them by event_id in a static dictionary
 * of lists, so one event maps to many quests. LoadAllBinary must run before any lookup: it empties
 * the shared cache, builds each record through the reader constructor and appends it to its
 * event's list in stream order. The lookups read that cache by event, by event and place, or by
 * quest_id through a scan of every list.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master {
	public class EventMapQuest {
		public EventMapQuest(int event_id, int place_id, int quest_id, string title, int quest_num, int difficulty, int order) {
			this.event_id = event_id;
			this.place_id = place_id;
			this.quest_id = quest_id;
			this.title = title;
			this.quest_num = quest_num;
			this.difficulty = difficulty;
			this.order = order;
		}

		/// <summary>
		/// Arguments are evaluated left to right, so the stream must hold the seven fields in
		/// parameter order, and ReadString expects a length-prefixed string.
		/// </summary>
		public EventMapQuest(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Reads an Int32 count first, then that many records. A stream that ends early throws and
		/// leaves the cache holding only the records read so far.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				EventMapQuest bizObj = new EventMapQuest(reader);
				if (cache.ContainsKey(bizObj.event_id)) {
					cache[bizObj.event_id].Add(bizObj);
				} else {
					cache.Add(bizObj.event_id, new List<EventMapQuest>(){bizObj});
				}
			}
		}

		public static IEnumerable<EventMapQuest> GetsByEventId(int event_id) { 
			if (!cache.ContainsKey(event_id)) {
				return Enumerable.Empty<EventMapQuest>();
			}
			return cache[event_id];
		}

		/// <summary>
		/// The filter is deferred. It runs when enumerated, over the list this event held at call
		/// time, so a later reload, which builds new lists, is not seen.
		/// </summary>
		public static IEnumerable<EventMapQuest> GetsByEventIdAndPlaceId(int event_id, int place_id) { 
			if (!cache.ContainsKey(event_id)) {
				return Enumerable.Empty<EventMapQuest>();
			}
			return cache[event_id].Where(e => e.place_id == place_id);
		}

		/// <summary>
		/// Walks every event's list and returns the first record whose quest_id matches, or null
		/// when none does. The cost grows with the total record count.
		/// </summary>
		public static EventMapQuest GetByQuestId(int quest_id) {
			return cache.Values
				.SelectMany(c => c.Select(d => d))
				.FirstOrDefault(d => d.quest_id == quest_id);
		}


//----------- Begin of plumemo syntax block ---------------
		public int event_id { get; private set; }
		public int place_id { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }
		public int quest_num { get; private set; }
		public int difficulty { get; private set; }
		public int order { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, List<EventMapQuest>> cache = new Dictionary<int, List<EventMapQuest>>();
	}
}
