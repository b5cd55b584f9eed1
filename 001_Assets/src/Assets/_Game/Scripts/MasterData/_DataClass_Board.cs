/*
 * Loads board records into a static list and finds one by a linear search over it.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Board
	{
		static List<Board> cache = new List<Board>();

		public int unit_id { get; private set; }
		public int board_type { get; private set; }
		

		public Board(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public Board(int unit_id, int board_type)
		{
			this.unit_id = unit_id;
			this.board_type = board_type;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new Board(reader);
				cache.Add(data);
			}
		}

		public static Board Get(int board_id)
		{
			// The argument is compared with unit_id; the first match in load order wins, and null
			// comes back when none matches.
			var data = cache.Find((data2) => data2.unit_id == board_id);
			return data;
		}
	}
}
