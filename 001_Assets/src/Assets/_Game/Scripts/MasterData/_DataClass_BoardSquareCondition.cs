/*
 * Loads square conditions keyed by condition_id into a static dictionary; Get returns the record
 * or null for an unknown id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class BoardSquareCondition
	{
		static Dictionary<int, BoardSquareCondition> cache = new Dictionary<int, BoardSquareCondition>();

		public int condition_id { get; private set; }
		public int type { get; private set; }
		public int value_1 { get; private set; }
		public int value_2 { get; private set; }

		/// <summary>
		/// Four Int32 values in the order condition_id, type, value_1, value_2.
		/// </summary>
		public BoardSquareCondition(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public BoardSquareCondition(int condition_id, int type, int value_1, int value_2)
		{
			this.condition_id = condition_id;
			this.type = type;
			this.value_1 = value_1;
			this.value_2 = value_2;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new BoardSquareCondition(reader);
				// Add throws on a duplicate condition_id, ending the load with only the records
				// read so far in the cache.
				cache.Add(data.condition_id, data);
			}
		}

		public static BoardSquareCondition Get(int condition_id)
		{
			BoardSquareCondition data = null;
			cache.TryGetValue(condition_id, out data);
			return data;
		}
	}
}
