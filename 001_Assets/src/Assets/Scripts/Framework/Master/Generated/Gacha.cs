/*
 * Loads gacha rows from a binary stream into a static dictionary keyed by gacha_id, which Get
 * reads once LoadAllBinary has filled it. The reader constructor passes the raw stream values to
 * the main constructor, which does the only conversion.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class Gacha {
		public Gacha(int gacha_id, int gacha_type, string name, string header, string description, int background_id, int order, int disp_term_flag, int end_of_tutorial_from, string start_at, string end_at) {
			this.gacha_id = gacha_id;
			this.gacha_type = gacha_type;
			this.name = name;
			this.header = header;
			this.description = description;
			this.background_id = background_id;
			this.order = order;
			// Only the value 1 maps to true; 0, 2 or -1 all give false.
			this.disp_term_flag = disp_term_flag == 1;
			this.end_of_tutorial_from = end_of_tutorial_from;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		/// <summary>
		/// Eleven reads in parameter order. disp_term_flag arrives as an Int32 and becomes a bool
		/// in the main constructor, while start_at and end_at stay as strings with no parsing here.
		/// </summary>
		public Gacha(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){}

		/// <summary>
		/// A duplicate gacha_id throws from Dictionary.Add and leaves the cache partly filled,
		/// since it was cleared first.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				Gacha bizObj = new Gacha(reader);
				cache.Add(bizObj.gacha_id, bizObj);
			}
		}

		/// <summary>
		/// Returns null for an unknown gacha_id.
		/// </summary>
		public static Gacha Get(int gacha_id) {
			Gacha ret = null;
			cache.TryGetValue(gacha_id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int gacha_id { get; private set; }
		public int gacha_type { get; private set; }
		public string name { get; private set; }
		public string header { get; private set; }
		public string description { get; private set; }
		public int background_id { get; private set; }
		public int order { get; private set; }
		public bool disp_term_flag { get; private set; }
		public int end_of_tutorial_from { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, Gacha> cache = new Dictionary<int, Gacha>();
	}
}
