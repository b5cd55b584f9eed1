/*
 * Reads character profiles from a binary stream into a static dictionary keyed by character_id.
 * Get returns one profile or null, and GetAll exposes all loaded profiles.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Character
	{
		static Dictionary<int, Character> cache = new Dictionary<int, Character>();

		public int character_id { get; private set; }
		public string name { get; private set; }
		public string ruby { get; private set; }
		public string code_name { get; private set; }
		public string height { get; private set; }
		public string birthday { get; private set; }
		public int division_id { get; private set; }
		public string description { get; private set; }
		public string cv { get; private set; }
		public int default_unit_id { get; private set; }

		/// <summary>
		/// Types alternate in the stream: Int32 id, five strings, Int32 division_id, two strings,
		/// then Int32 default_unit_id. Reordering the parameters would silently misread later
		/// fields.
		/// </summary>
		public Character(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadInt32())
		{
		}

		public Character(int character_id, string name, string ruby, string code_name, string height, string birthday, int division_id, string description, string cv, int default_unit_id)
		{
			this.character_id = character_id;
			this.name = name;
			this.ruby = ruby;
			this.code_name = code_name;
			this.height = height;
			this.birthday = birthday;
			this.division_id = division_id;
			this.description = description;
			this.cv = cv;
			this.default_unit_id = default_unit_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new Character(reader);
				// Records are filed under character_id through AddSafe.
				cache.AddSafe(data.character_id, data);
			}
		}

		public static Character Get(int character_id)
		{
			Character data = null;
			cache.TryGetValue(character_id, out data);
			// Null for an unknown id.
			return data;
		}

		public static IEnumerable<Character> GetAll()
		{
			// A live view of the cached values in no guaranteed order; a reload during enumeration
			// throws InvalidOperationException.
			return cache.Values;
		}
	}
}
