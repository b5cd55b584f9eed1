/*
 * Loads condition detail rows, each with three generic Int32 values, into a two-level static
 * dictionary keyed by condition_id and then condition_detail_id. EventMapPlaceCondition rows carry
 * the same pair of ids, which Get takes to reach a detail row.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class EventMapConditionDetail
	{
		public EventMapConditionDetail(BinaryReader reader) : this
		(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){ }
		public EventMapConditionDetail(
			int condition_id,
			int condition_detail_id,
			int val_1,
			int val_2,
			int val_3
		)
		{
			this.condition_id = condition_id;
			this.condition_detail_id = condition_detail_id;
			this.val_1 = val_1;
			this.val_2 = val_2;
			this.val_3 = val_3;
		}
		private static Dictionary<int, Dictionary<int, EventMapConditionDetail>> cache = new Dictionary<int, Dictionary<int, EventMapConditionDetail>>();
		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			var num = reader.ReadInt32();
			for(var i = 0; i < num; ++i)
			{
				var item = new EventMapConditionDetail(reader);
				// Rows are filed by condition_id first, the same key order Get passes to
				// GetOrDefault.
				cache.AddSafe(item.condition_id, item.condition_detail_id, item);
			}
		}
		public static EventMapConditionDetail Get(int condition_id, int condition_detail_id)
		{
			return cache.GetOrDefault(condition_id, condition_detail_id);
		}
		public int condition_id { get; private set; }
		public int condition_detail_id { get; private set; }
		public int val_1 { get; private set; }
		public int val_2 { get; private set; }
		public int val_3 { get; private set; }
	}
}
