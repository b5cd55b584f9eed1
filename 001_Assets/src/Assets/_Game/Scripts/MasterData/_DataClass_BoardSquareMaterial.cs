/*
 * Groups material entries by material_group_id and, inside each group, by box_id. The one-argument
 * Get returns a whole group; the two-argument Get calls it and then narrows to one box.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class BoardSquareMaterial
	{
		static Dictionary<int, Dictionary<int, BoardSquareMaterial>> cache = new Dictionary<int, Dictionary<int, BoardSquareMaterial>>();

		public int material_group_id { get; private set; }
		public int box_id { get; private set; }
		public int resource_type { get; private set; }
		public int resource_id { get; private set; }
		public int resource_value_id { get; private set; }
		public int amount { get; private set; }

		/// <summary>
		/// Six Int32 values read in parameter order, starting with material_group_id and ending
		/// with amount.
		/// </summary>
		public BoardSquareMaterial(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public BoardSquareMaterial(int material_group_id, int box_id, int resource_type, int resource_id, int resource_value_id, int amount)
		{
			this.material_group_id = material_group_id;
			this.box_id = box_id;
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
				var data = new BoardSquareMaterial(reader);
				// Outer key material_group_id, inner key box_id.
				cache.AddSafe(data.material_group_id, data.box_id, data);
			}
		}
		public static Dictionary<int, BoardSquareMaterial> Get(int material_group_id)
		{
			Dictionary<int, BoardSquareMaterial> data = null;
			// An unknown group gives null, not an empty dictionary.
			cache.TryGetValue(material_group_id, out data);
			return data;
		}

		public static BoardSquareMaterial Get(int material_group_id, int box_id)
		{
			var boxes = Get(material_group_id);
			// Get(3, 2) first finds group 3; if that group is missing it returns null without
			// looking for box 2, and a missing box 2 also gives null.
			if (boxes == null) return null;

			BoardSquareMaterial data = null;
			boxes.TryGetValue(box_id, out data);
			return data;
		}
	}
}
