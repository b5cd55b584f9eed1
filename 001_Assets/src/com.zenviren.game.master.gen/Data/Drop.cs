/*
 * Reads drop records and groups them by drop_group_id in a static dictionary of lists, keeping
 * stream order within each group. Lookups go by group through the dictionary, or by resource_id
 * through a scan of every group.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Drop
	{
		public Drop(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public Drop(
			int drop_group_id,
			int resource_type,
			int resource_id
		)
		{
			this.drop_group_id = drop_group_id;
			this.resource_type = resource_type;
			this.resource_id = resource_id;
		}
		private static Dictionary<int, List<Drop>> cache = new Dictionary<int, List<Drop>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new Drop(reader);
				// The first record of a group creates its list; later records of that group are
				// appended to it.
				if(cache.ContainsKey(item.drop_group_id))
				{
					cache[item.drop_group_id].Add(item);
				}
				else
				{
					cache.Add(item.drop_group_id, new List<Drop> { item });
				}
			}
		}
		public static IEnumerable<Drop> GetsByDropGroupId(int drop_group_id)
		{
			if(!cache.ContainsKey(drop_group_id))
				return Enumerable.Empty<Drop>();
			return cache[drop_group_id];
		}
		public static IEnumerable<Drop> Get(int resource_id)
		{
			// This query is deferred: each enumeration walks all groups, so its cost grows with
			// the whole table.
			return cache.Values.SelectMany(drops => drops).Where(drop => drop.resource_id == resource_id);
		}
		public int drop_group_id { get; private set; }
		public int resource_type { get; private set; }
		public int resource_id { get; private set; }
	}
}
