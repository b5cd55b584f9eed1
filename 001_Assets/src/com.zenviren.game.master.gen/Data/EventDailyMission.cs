/*
 * Groups daily mission rows by event_id into lists in a static dictionary, kept in stream order.
 * Gets returns one event's missions or an empty sequence, and GetByQuestId searches every event
 * for a quest id.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventDailyMission
	{
		public EventDailyMission(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EventDailyMission(
			int event_id,
			int quest_id,
			string title,
			int quest_num,
			int difficulty,
			int order
		)
		{
			this.event_id = event_id;
			this.quest_id = quest_id;
			this.title = title;
			this.quest_num = quest_num;
			this.difficulty = difficulty;
			this.order = order;
		}
		private static Dictionary<int, List<EventDailyMission>> cache = new Dictionary<int, List<EventDailyMission>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventDailyMission(reader);
				// The first row for an event_id creates its list; later rows with that id append
				// to it.
				if(cache.ContainsKey(item.event_id))
				{
					cache[item.event_id].Add(item);
				}
				else
				{
					cache.Add(item.event_id, new List<EventDailyMission> { item });
				}
			}
		}
		public static IEnumerable<EventDailyMission> Gets(int event_id)
		{
			if(!cache.ContainsKey(event_id))
				return Enumerable.Empty<EventDailyMission>();
			return cache[event_id];
		}
		public static EventDailyMission GetByQuestId(int quest_id)
		{
			// The inner Select passes rows through unchanged, so this is a flat scan of all rows,
			// and it returns null when no row has the quest_id.
			return cache.Values.SelectMany(c => c.Select(d => d)).FirstOrDefault(d => d.quest_id == quest_id);
		}
		public int event_id { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }
		public int quest_num { get; private set; }
		public int difficulty { get; private set; }
		public int order { get; private set; }
	}
}
