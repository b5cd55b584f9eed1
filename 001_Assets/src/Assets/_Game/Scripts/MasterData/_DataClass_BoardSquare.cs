/*
 * Reads board squares into a two-level static cache, grouped by board_type and keyed within a
 * group by square_id, so a whole board's squares come back in one call. Each LoadAllBinary call
 * clears the cache before refilling it.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class BoardSquare
	{
		static Dictionary<int, Dictionary<int, BoardSquare>> cache = new Dictionary<int, Dictionary<int, BoardSquare>>();

		public int board_type { get; private set; }
		public int square_id { get; private set; }
		public int square_id_from { get; private set; }
		public int square_type { get; private set; }
		public int square_type_value { get; private set; }
		public int condition_id { get; private set; }
		public int material_group_id { get; private set; }

		/// <summary>
		/// Seven Int32 values are read in parameter order, so the binary layout must follow
		/// board_type, square_id, square_id_from, square_type, square_type_value, condition_id,
		/// material_group_id.
		/// </summary>
		public BoardSquare(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public BoardSquare(int board_type, int square_id, int square_id_from, int square_type, int square_type_value, int condition_id, int material_group_id
			)
		{
			this.board_type = board_type;
			this.square_id = square_id;
			this.square_id_from = square_id_from;
			this.square_type = square_type;
			this.square_type_value = square_type_value;
			this.condition_id = condition_id;
			this.material_group_id = material_group_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new BoardSquare(reader);
				// Outer key board_type, inner key square_id.
				cache.AddSafe(data.board_type, data.square_id, data);
			}
		}

		public static Dictionary<int, BoardSquare> Get(int board_type)
		{
			Dictionary<int, BoardSquare> data = null;
			// An unknown board_type yields null rather than an empty dictionary. The dictionary
			// returned is the cached instance, so changes made to it are seen by every later
			// caller.
			cache.TryGetValue(board_type, out data);
			return data;
		}
	}
}
