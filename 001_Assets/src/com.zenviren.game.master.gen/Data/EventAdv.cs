/*
 * Groups rows by event_id into lists in a static dictionary, keeping stream order within each
 * list. Gets returns one event's list or an empty sequence, and GetByQuestId searches all events
 * for a quest.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventAdv
	{
		public EventAdv(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadInt32()
		){ }
		public EventAdv(
			int event_id,
			int quest_id,
			string title,
			int order
		)
		{
			this.event_id = event_id;
			this.quest_id = quest_id;
			this.title = title;
			this.order = order;
		}
		private static Dictionary<int, List<EventAdv>> cache = new Dictionary<int, List<EventAdv>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventAdv(reader);
				// Repeated event_ids are expected here: the first row creates the list and later
				// rows append to it.
				if(cache.ContainsKey(item.event_id))
				{
					cache[item.event_id].Add(item);
				}
				else
				{
					cache.Add(item.event_id, new List<EventAdv> { item });
				}
			}
		}
		public static IEnumerable<EventAdv> Gets(int event_id)
		{
			if(!cache.ContainsKey(event_id))
				return Enumerable.Empty<EventAdv>();
			return cache[event_id];
		}
		public static EventAdv GetByQuestId(int quest_id)
		{
			// Scans every list on each call; if two events share a quest_id, which row is returned
			// depends on dictionary enumeration order.
			return cache.Values.SelectMany(v => v).FirstOrDefault(v => v.quest_id == quest_id);
		}
		public int event_id { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }
		public int order { get; private set; }
	}
}
