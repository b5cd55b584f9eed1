/*
 * Loads event rows from a binary stream into a static dictionary keyed by event_id. The two time
 * strings are converted through MasterDataUtil.StringToDateTime into nullable DateTime values. Get
 * finds one event, and GetAll exposes every loaded event.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Event
	{
		public Event(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){ }
		public Event(
			int event_id,
			int event_type,
			string banner_img,
			string title,
			int introduction_pattern,
			int order,
			string start_at,
			string end_at
		)
		{
			this.event_id = event_id;
			this.event_type = event_type;
			this.banner_img = banner_img;
			this.title = title;
			this.introduction_pattern = introduction_pattern;
			this.order = order;
			// start_at and end_at are stored as DateTime?, so callers must handle a missing value;
			// the raw strings are not kept.
			this.start_at = MasterDataUtil.StringToDateTime(start_at);
			this.end_at = MasterDataUtil.StringToDateTime(end_at);
		}
		private static Dictionary<int, Event> cache = new Dictionary<int, Event>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new Event(reader);
				cache.Add(item.event_id, item);
			}
		}
		public static Event Get(int event_id)
		{
			Event item = null;
			cache.TryGetValue(event_id, out item);
			return item;
		}
		public static IEnumerable<Event> GetAll()
		{
			// This returns the dictionary's live value collection, not a copy, so it reflects a
			// later LoadAllBinary, and clearing the cache while it is being enumerated throws
			// InvalidOperationException.
			return cache.Values;
		}
		public int event_id { get; private set; }
		public int event_type { get; private set; }
		public string banner_img { get; private set; }
		public string title { get; private set; }
		public int introduction_pattern { get; private set; }
		public int order { get; private set; }
		public DateTime? start_at { get; private set; }
		public DateTime? end_at { get; private set; }
	}
}
