/*
 * Reads division records from a binary stream into a static dictionary keyed by division_id, and
 * serves lookups by id or returns them all at once. LoadAllBinary must run first, and it clears
 * earlier data.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Division
	{
		/// <summary>
		/// Reads one Int32 and then four length-prefixed strings; start_at and end_at are stored as
		/// read, not parsed.
		/// </summary>
		public Division(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString()
		){ }
		public Division(
			int division_id,
			string name,
			string color_code,
			string start_at,
			string end_at
		)
		{
			this.division_id = division_id;
			this.name = name;
			this.color_code = color_code;
			this.start_at = start_at;
			this.end_at = end_at;
		}
		private static Dictionary<int, Division> cache = new Dictionary<int, Division>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new Division(reader);
				// Dictionary.Add throws on a repeated division_id, which stops the load partway.
				cache.Add(item.division_id, item);
			}
		}
		public static Division Get(int division_id)
		{
			Division item = null;
			cache.TryGetValue(division_id, out item);
			return item;
		}
		public static IEnumerable<Division> GetAll()
		{
			// Returns the live value collection, so enumerating it while LoadAllBinary runs
			// throws; Dictionary promises no fixed order.
			return cache.Values;
		}
		public int division_id { get; private set; }
		public string name { get; private set; }
		public string color_code { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }
	}
}
