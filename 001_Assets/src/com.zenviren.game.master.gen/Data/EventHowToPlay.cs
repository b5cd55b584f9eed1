/*
 * Maps each event_id to one how_to_play_id, read as pairs of Int32 values into a static
 * dictionary; Get returns null for an unknown event.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventHowToPlay
	{
		public EventHowToPlay(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EventHowToPlay(
			int event_id,
			int how_to_play_id
		)
		{
			this.event_id = event_id;
			this.how_to_play_id = how_to_play_id;
		}
		private static Dictionary<int, EventHowToPlay> cache = new Dictionary<int, EventHowToPlay>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventHowToPlay(reader);
				// A repeated event_id makes Add throw, so each event can carry only one entry.
				cache.Add(item.event_id, item);
			}
		}
		public static EventHowToPlay Get(int event_id)
		{
			EventHowToPlay item = null;
			cache.TryGetValue(event_id, out item);
			return item;
		}
		public int event_id { get; private set; }
		public int how_to_play_id { get; private set; }
	}
}
