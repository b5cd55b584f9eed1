/*
 * Loads rows pairing an int id with two platform id strings from a binary stream into a static
 * dictionary keyed by id, which Get reads after LoadAllBinary.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master {
	public class Gamecenter {
		public Gamecenter(int id, string ios_id, string android_id) {
			this.id = id;
			this.ios_id = ios_id;
			this.android_id = android_id;
		}

		/// <summary>
		/// Reads the int first, then the two length-prefixed strings, ios_id before android_id.
		/// </summary>
		public Gamecenter(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString()
		){}

		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				Gamecenter bizObj = new Gamecenter(reader);
				cache.Add(bizObj.id, bizObj);
			}
		}

		/// <summary>
		/// Returns null when the id was not loaded.
		/// </summary>
		public static Gamecenter Get(int id) {
			Gamecenter ret = null;
			cache.TryGetValue(id, out ret);
			return ret;
		}


//----------- Begin of plumemo syntax block ---------------
		public int id { get; private set; }
		public string ios_id { get; private set; }
		public string android_id { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, Gamecenter> cache = new Dictionary<int, Gamecenter>();

	}
}
