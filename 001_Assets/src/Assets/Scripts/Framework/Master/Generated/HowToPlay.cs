/*
 * Loads image pages from a binary stream and groups them by how_to_play_id in a static dictionary
 * of lists. LoadAllBinary fills it in stream order and Gets hands back one group.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master {
	public class HowToPlay {
		public HowToPlay(int how_to_play_id, int order, string image_path) {
			this.how_to_play_id = how_to_play_id;
			this.order = order;
			this.image_path = image_path;
		}

		public HowToPlay(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString()
		){}

		/// <summary>
		/// Clears first, reads the Int32 count, then appends each page to its id's list, creating
		/// the list the first time the id appears.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				HowToPlay bizObj = new HowToPlay(reader);
				if (cache.ContainsKey(bizObj.how_to_play_id)) {
					cache[bizObj.how_to_play_id].Add(bizObj);
				} else {
					cache.Add(bizObj.how_to_play_id, new List<HowToPlay>(){bizObj});
				}
			}
		}

		/// <summary>
		/// Returns an empty sequence when the id is unknown. Otherwise it returns the cached list
		/// in stream order, not sorted by order.
		/// </summary>
		public static IEnumerable<HowToPlay> Gets(int how_to_play_id) { 
			if (!cache.ContainsKey(how_to_play_id)) {
				return Enumerable.Empty<HowToPlay>();
			}
			return cache[how_to_play_id];
		}


//----------- Begin of plumemo syntax block ---------------
		public int how_to_play_id { get; private set; }
		public int order { get; private set; }
		public string image_path { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, List<HowToPlay>> cache = new Dictionary<int, List<HowToPlay>>();
	}
}
