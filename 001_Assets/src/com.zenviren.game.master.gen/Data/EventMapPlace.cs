/*
 * Loads map place rows grouped by event_id into lists in a static dictionary, keeping stream order
 * within each list. Each row has map coordinates, an object id, release ids and an optional time
 * window parsed into nullable DateTime values. Gets returns every place of an event, and Get finds
 * one place by event id and place id.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventMapPlace
	{
		/// <summary>
		/// Reads run left to right: two ints, two strings, six ints, then two strings for start_at
		/// and end_at. Any mismatch with the stream shifts every later field.
		/// </summary>
		public EventMapPlace(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){ }
		public EventMapPlace(
			int event_id,
			int place_id,
			string name,
			string description,
			int position_x,
			int position_y,
			int object_id,
			int release_place_id,
			int release_item_id,
			int view_unit_id,
			string start_at,
			string end_at
		)
		{
			this.event_id = event_id;
			this.place_id = place_id;
			this.name = name;
			this.description = description;
			this.position_x = position_x;
			this.position_y = position_y;
			this.object_id = object_id;
			this.release_place_id = release_place_id;
			this.release_item_id = release_item_id;
			this.view_unit_id = view_unit_id;
			this.start_at = MasterDataUtil.StringToDateTime(start_at);
			this.end_at = MasterDataUtil.StringToDateTime(end_at);
		}
		private static Dictionary<int, List<EventMapPlace>> cache = new Dictionary<int, List<EventMapPlace>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventMapPlace(reader);
				// Repeated event_ids are expected: the first row opens a list and later ones are
				// appended.
				if(cache.ContainsKey(item.event_id))
				{
					cache[item.event_id].Add(item);
				}
				else
				{
					cache.Add(item.event_id, new List<EventMapPlace> { item });
				}
			}
		}
		public static IEnumerable<EventMapPlace> Gets(int event_id)
		{
			if(!cache.ContainsKey(event_id))
				return Enumerable.Empty<EventMapPlace>();
			return cache[event_id];
		}
		public static EventMapPlace Get(int event_id, int place_id)
		{
			// Both an unknown event and an unknown place give null; if two rows share a place_id,
			// the one loaded first is returned.
			if(!cache.ContainsKey(event_id))
				return null;
			return cache[event_id].FirstOrDefault(c => c.place_id == place_id);
		}
		public int event_id { get; private set; }
		public int place_id { get; private set; }
		public string name { get; private set; }
		public string description { get; private set; }
		public int position_x { get; private set; }
		public int position_y { get; private set; }
		public int object_id { get; private set; }
		public int release_place_id { get; private set; }
		public int release_item_id { get; private set; }
		public int view_unit_id { get; private set; }
		public DateTime? start_at { get; private set; }
		public DateTime? end_at { get; private set; }
	}
}
