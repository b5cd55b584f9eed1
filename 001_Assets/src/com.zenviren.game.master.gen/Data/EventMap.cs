/*
 * Loads one map row per event_id, each holding a map_id, unit_id and map_effect_id, into a static
 * dictionary; Get returns the row for an event, or null if none was loaded.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventMap
	{
		/// <summary>
		/// The four ReadInt32 calls run left to right, in the parameter order event_id, map_id,
		/// unit_id, map_effect_id.
		/// </summary>
		public EventMap(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EventMap(
			int event_id,
			int map_id,
			int unit_id,
			int map_effect_id
		)
		{
			this.event_id = event_id;
			this.map_id = map_id;
			this.unit_id = unit_id;
			this.map_effect_id = map_effect_id;
		}
		private static Dictionary<int, EventMap> cache = new Dictionary<int, EventMap>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventMap(reader);
				cache.Add(item.event_id, item);
			}
		}
		public static EventMap Get(int event_id)
		{
			EventMap item = null;
			cache.TryGetValue(event_id, out item);
			return item;
		}
		public int event_id { get; private set; }
		public int map_id { get; private set; }
		public int unit_id { get; private set; }
		public int map_effect_id { get; private set; }
	}
}
