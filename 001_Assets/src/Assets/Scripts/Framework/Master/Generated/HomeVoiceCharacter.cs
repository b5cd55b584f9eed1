/*
 * Loads voice rows for pairs of characters from a binary stream into a static list with no key, so
 * duplicate rows and any number of rows per pair are kept. LoadAllBinary clears and refills that
 * list in stream order. Gets then filters it for a pair given in either order.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master {
	public class HomeVoiceCharacter {
		public HomeVoiceCharacter(int character_id_1, int character_id_2, int scene_no, int phrase_no, string voice, string face_anim_type, string body_amin_type, string char_spine_eye, string char_spine_cheek, int is_loop, int to_idle, int speaker) {
			this.character_id_1 = character_id_1;
			this.character_id_2 = character_id_2;
			this.scene_no = scene_no;
			this.phrase_no = phrase_no;
			this.voice = voice;
			this.face_anim_type = face_anim_type;
			this.body_amin_type = body_amin_type;
			this.char_spine_eye = char_spine_eye;
			this.char_spine_cheek = char_spine_cheek;
			this.is_loop = is_loop;
			this.to_idle = to_idle;
			this.speaker = speaker;
		}

		/// <summary>
		/// Twelve reads in parameter order: four ints, five strings, then three ints.
		/// </summary>
		public HomeVoiceCharacter(BinaryReader reader) : this(
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadString(),
			reader.ReadInt32(),
			reader.ReadInt32(),
			reader.ReadInt32()
		){}

		/// <summary>
		/// Appends each record with no key check, so repeated pairs never throw here. The Int32
		/// count still comes first.
		/// </summary>
		public static void LoadAllBinary(BinaryReader reader) {
			cache.Clear();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; ++i) {
				HomeVoiceCharacter bizObj = new HomeVoiceCharacter(reader);
				cache.Add(bizObj);
			}
		}

		/// <summary>
		/// Matches rows whose two ids equal the arguments in either order, so Gets(3, 7) returns
		/// rows stored as (3, 7) and as (7, 3). The result is deferred over the shared list, so it
		/// reads whatever the list holds when enumerated. If the list is reloaded partway through
		/// an enumeration, the enumerator throws.
		/// </summary>
		public static IEnumerable<HomeVoiceCharacter> Gets(int character_id_1, int character_id_2) {
			return cache.Where(d =>
				(d.character_id_1 == character_id_1 && d.character_id_2 == character_id_2)
				|| (d.character_id_1 == character_id_2 && d.character_id_2 == character_id_1));
		}


//----------- Begin of plumemo syntax block ---------------
		public int character_id_1 { get; private set; }
		public int character_id_2 { get; private set; }
		public int scene_no { get; private set; }
		public int phrase_no { get; private set; }
		public string voice { get; private set; }
		public string face_anim_type { get; private set; }
		public string body_amin_type { get; private set; }
		public string char_spine_eye { get; private set; }
		public string char_spine_cheek { get; private set; }
		public int is_loop { get; private set; }
		public int to_idle { get; private set; }
		public int speaker { get; private set; }
//----------- End of plumemo syntax block ---------------

		static List<HomeVoiceCharacter> cache = new List<HomeVoiceCharacter>();
	}
}
