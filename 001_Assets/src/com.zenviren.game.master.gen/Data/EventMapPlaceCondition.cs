/*
 * Groups place condition rows by event_id into lists, and Gets narrows one event's list to a
 * single place_id. Each row points at a condition through condition_id and condition_detail_id,
 * the pair that EventMapConditionDetail.Get takes.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventMapPlaceCondition
	{
		public EventMapPlaceCondition(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EventMapPlaceCondition(
			int event_id,
			int place_id,
			int condition_id,
			int condition_detail_id
		)
		{
			this.event_id = event_id;
			this.place_id = place_id;
			this.condition_id = condition_id;
			this.condition_detail_id = condition_detail_id;
		}
		private static Dictionary<int, List<EventMapPlaceCondition>> cache = new Dictionary<int, List<EventMapPlaceCondition>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventMapPlaceCondition(reader);
				// Rows are grouped only by event_id; place_id is filtered at query time instead of
				// being a second key.
				if(cache.ContainsKey(item.event_id))
				{
					cache[item.event_id].Add(item);
				}
				else
				{
					cache.Add(item.event_id, new List<EventMapPlaceCondition> { item });
				}
			}
		}
		public static IEnumerable<EventMapPlaceCondition> Gets(int event_id, int place_id)
		{
			if(!cache.ContainsKey(event_id))
				return Enumerable.Empty<EventMapPlaceCondition>();
			// Where is deferred, so the filter runs each time the result is enumerated, and it
			// yields nothing if no row has the place_id.
			return cache[event_id].Where(e => e.place_id == place_id);
		}
		public int event_id { get; private set; }
		public int place_id { get; private set; }
		public int condition_id { get; private set; }
		public int condition_detail_id { get; private set; }
	}
}
