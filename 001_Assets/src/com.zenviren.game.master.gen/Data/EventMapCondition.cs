/*
 * Loads condition descriptions keyed by condition_id into a static dictionary; Get returns the row
 * or null.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventMapCondition
	{
		/// <summary>
		/// The stream holds an Int32 id followed by a length-prefixed string, the form
		/// BinaryReader.ReadString expects.
		/// </summary>
		public EventMapCondition(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadString()
		){ }
		public EventMapCondition(
			int condition_id,
			string description
		)
		{
			this.condition_id = condition_id;
			this.description = description;
		}
		private static Dictionary<int, EventMapCondition> cache = new Dictionary<int, EventMapCondition>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			// Clearing first makes a second load replace the cache rather than merge into it, so
			// ids absent from the new stream disappear.
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventMapCondition(reader);
				cache.Add(item.condition_id, item);
			}
		}
		public static EventMapCondition Get(int condition_id)
		{
			EventMapCondition item = null;
			cache.TryGetValue(condition_id, out item);
			return item;
		}
		public int condition_id { get; private set; }
		public string description { get; private set; }
	}
}
