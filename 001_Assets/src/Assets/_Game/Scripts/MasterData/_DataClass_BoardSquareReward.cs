/*
 * Caches square reward records by reward_id from a binary stream; Get returns the record or null
 * for an unknown id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class BoardSquareReward
	{
		static Dictionary<int, BoardSquareReward> cache = new Dictionary<int, BoardSquareReward>();

		public int reward_id { get; private set; }
		public int resource_type { get; private set; }
		public int resource_id { get; private set; }
		public int resource_value_id { get; private set; }
		public int amount { get; private set; }

		/// <summary>
		/// Five Int32 values in the order reward_id, resource_type, resource_id, resource_value_id,
		/// amount.
		/// </summary>
		public BoardSquareReward(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public BoardSquareReward(int reward_id, int resource_type, int resource_id, int resource_value_id, int amount)
		{
			this.reward_id = reward_id;
			this.resource_type = resource_type;
			this.resource_id = resource_id;
			this.resource_value_id = resource_value_id;
			this.amount = amount;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new BoardSquareReward(reader);
				// Records are filed under reward_id through AddSafe.
				cache.AddSafe(data.reward_id, data);
			}
		}

		public static BoardSquareReward Get(int reward_id)
		{
			BoardSquareReward data = null;
			// No error is logged for a missing id; callers receive null.
			cache.TryGetValue(reward_id, out data);
			return data;
		}
	}
}
