/*
 * Reads chapter rows from a binary stream into a static cache keyed by unit_id, then looks them up
 * by unit or by character. LoadAllBinary clears the cache first and adds with Dictionary.Add, so a
 * second row with the same unit_id throws ArgumentException. GetByUnitId returns null for an
 * unknown unit. GetsByCharacterId and GetAll are lazy views of the live cache, so they show the
 * latest load. start_at and end_at are kept as the raw strings read, not parsed.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CharacterquestChapter
	{
		static Dictionary<int, CharacterquestChapter> cache = new Dictionary<int, CharacterquestChapter>();

		public int character_id { get; private set; }
		public int unit_id { get; private set; }
		public string chapter_description { get; private set; }
		public string start_at { get; private set; }
		public string end_at { get; private set; }

		public CharacterquestChapter(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadString())
		{
		}

		public CharacterquestChapter(int character_id, int unit_id, string chapter_description, string start_at, string end_at)
		{
			this.character_id = character_id;
			this.unit_id = unit_id;
			this.chapter_description = chapter_description;
			this.start_at = start_at;
			this.end_at = end_at;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterquestChapter(reader);
				cache.Add(data.unit_id, data);
			}
		}

		public static CharacterquestChapter GetByUnitId(int unit_id)
		{
			CharacterquestChapter data = null;
			cache.TryGetValue(unit_id, out data);
			return data;
		}

		public static IEnumerable<CharacterquestChapter> GetsByCharacterId(int character_id)
		{
			return cache.Values.Where(c => c.character_id == character_id);
		}

		public static IEnumerable<CharacterquestChapter> GetAll()
		{
			return cache.Values;
		}
	}
}
