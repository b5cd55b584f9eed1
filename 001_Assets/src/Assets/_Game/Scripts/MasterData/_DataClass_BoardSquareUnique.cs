/*
 * Loads per-unit square overrides into a two-level static cache keyed first by unit_id and then by
 * square_id, with the same seven-column layout as the board-type squares. Get hands back all
 * squares for one unit id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class BoardSquareUnique
	{
		static Dictionary<int, Dictionary<int, BoardSquareUnique>> cache = new Dictionary<int, Dictionary<int, BoardSquareUnique>>();

		public int unit_id { get; private set; }
		public int square_id { get; private set; }
		public int square_id_from { get; private set; }
		public int square_type { get; private set; }
		public int square_type_value { get; private set; }
		public int condition_id { get; private set; }
		public int material_group_id { get; private set; }

		/// <summary>
		/// Seven Int32 values read in parameter order, with unit_id first where the board-type
		/// table has board_type.
		/// </summary>
		public BoardSquareUnique(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public BoardSquareUnique(int unit_id, int square_id, int square_id_from, int square_type, int square_type_value, int condition_id, int material_group_id
			)
		{
			this.unit_id = unit_id;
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
				var data = new BoardSquareUnique(reader);
				// Outer key unit_id, inner key square_id.
				cache.AddSafe(data.unit_id, data.square_id, data);
			}
		}

		public static Dictionary<int, BoardSquareUnique> Get(int board_id)
		{
			Dictionary<int, BoardSquareUnique> data = null;
			// The board_id argument is looked up among the unit_id keys; no match yields null. The
			// returned dictionary is the cached instance.
			cache.TryGetValue(board_id, out data);
			return data;
		}
	}
}
