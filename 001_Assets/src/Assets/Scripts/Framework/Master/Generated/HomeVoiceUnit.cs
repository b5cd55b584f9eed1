/*
 * Loads voice rows for units from a binary stream and groups them by unit_id in a static
 * dictionary of lists. LoadAllBinary clears the cache and appends records to their unit's list in
 * stream order. After that, Gets returns one unit's list.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master {
	public class HomeVoiceUnit {
		public HomeVoiceUnit(int unit_id, int order, string voice, string face_anim_type, string body_amin_type, string char_spine_eye, string char_spine_cheek, int is_loop, int to_idle) {
			this.unit_id = unit_id;
			this.order = order;
			this.voice = voice;
			this.face_anim_type = face_anim_type;
			this.body_amin_type = body_amin_type;
			this.char_spine_eye = char_spine_eye;
			this.char_spine_cheek = char_spine_cheek;
			this.body_amin_type = body_amin_type;
			this.is_loop = is_loop;
			this.to_idle = to_idle;
		}

		/// <summary>
		/// Nine reads in parameter order. order is read from the stream, but nothing here sorts by
		/// it.
		/// </summary>
		public HomeVoiceUnit(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// The first row for a unit_id creates its list and later rows append, so each unit keeps
		/// its rows in the order the stream gave them.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				HomeVoiceUnit bizObj = new HomeVoiceUnit(reader);
				if (cache.ContainsKey(bizObj.unit_id)) {
					cache[bizObj.unit_id].Add(bizObj);
				} else {
					cache.Add(bizObj.unit_id, new List<HomeVoiceUnit>(){bizObj});
				}
			}
		}

		/// <summary>
		/// Returns the cached list itself, or an empty sequence for an unknown unit. A reload
		/// builds new lists, so a list obtained earlier keeps the old rows, and callers wanting
		/// rows ranked by order must sort them.
		/// </summary>
		public static IEnumerable<HomeVoiceUnit> Gets(int unit_id) { 
			if (!cache.ContainsKey(unit_id)) {
				return Enumerable.Empty<HomeVoiceUnit>();
			}
			return cache[unit_id];
		}


//----------- Begin of plumemo syntax block ---------------
		public int unit_id { get; private set; }
		public int order { get; private set; }
		public string voice { get; private set; }
		public string face_anim_type { get; private set; }
		public string body_amin_type { get; private set; }
		public string char_spine_eye { get; private set; }
		public string char_spine_cheek { get; private set; }
		public int is_loop { get; private set; }
		public int to_idle { get; private set; }
//----------- End of plumemo syntax block ---------------

		static Dictionary<int, List<HomeVoiceUnit>> cache = new Dictionary<int, List<HomeVoiceUnit>>();
	}
}
