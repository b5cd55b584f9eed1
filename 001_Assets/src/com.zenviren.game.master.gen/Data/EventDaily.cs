/*
 * Loads one row per event_id holding a day_of_week string, and turns that string into a DayOfWeek
 * array when each row is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventDaily
	{
		public EventDaily(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){ }
		public EventDaily(
			int event_id,
			string day_of_week,
			string description
		)
		{
			this.event_id = event_id;
			this.day_of_week = day_of_week;
			this.description = description;
			// A null or empty string gives an empty array; otherwise each number from
			// MasterDataUtil.CommaSeparatedStringToIntArray is cast to DayOfWeek, where 0 is
			// Sunday and 6 is Saturday, and the cast does not check that range.
			if(string.IsNullOrEmpty(day_of_week))
				DayOfWeeks = Array.Empty<DayOfWeek>();
			else
				DayOfWeeks = MasterDataUtil.CommaSeparatedStringToIntArray(day_of_week).Select(w=>(DayOfWeek)w).ToArray();
		}
		private static Dictionary<int, EventDaily> cache = new Dictionary<int, EventDaily>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventDaily(reader);
				cache.Add(item.event_id, item);
			}
		}
		public static EventDaily Get(int event_id)
		{
			EventDaily item = null;
			cache.TryGetValue(event_id, out item);
			return item;
		}
		public int event_id { get; private set; }
		public string day_of_week { get; private set; }
		public DayOfWeek[] DayOfWeeks { get; private set; }
		public string description { get; private set; }
	}
}
