/*
 * Reads mission rows from a binary stream into a static cache that groups them by unit_id, in file
 * order within each unit. GetsByUnitId returns that unit's rows, or an empty sequence when the
 * unit is absent, and does not sort them by order, quest_num or difficulty. GetByQuestId scans
 * every unit's list and returns the first match in dictionary enumeration order, or null if none
 * matches.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CharacterquestMission
	{
		static Dictionary<int, List<CharacterquestMission>> cache = new Dictionary<int, List<CharacterquestMission>>();

		public int character_id { get; private set; }
		public int unit_id { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }
		public int quest_num { get; private set; }
		public int difficulty { get; private set; }
		public int order { get; private set; }

		public CharacterquestMission(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public CharacterquestMission(int character_id, int unit_id, int quest_id, string title, int quest_num, int difficulty, int order)
		{
			this.character_id = character_id;
			this.unit_id = unit_id;
			this.quest_id = quest_id;
			this.title = title;
			this.quest_num = quest_num;
			this.difficulty = difficulty;
			this.order = order;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CharacterquestMission(reader);
				if (!cache.ContainsKey(data.unit_id))
				{
					cache.Add(data.unit_id, new List<CharacterquestMission>());
				}
				cache[data.unit_id].Add(data);
			}
		}

		public static IEnumerable<CharacterquestMission> GetsByUnitId(int unit_id)
		{
			if (!cache.ContainsKey(unit_id)) return Enumerable.Empty<CharacterquestMission>();
			// Returns the cached List itself, typed as IEnumerable, so casting it back and
			// changing it changes the cache.
			return cache[unit_id];
		}

		public static CharacterquestMission GetByQuestId(int quest_id)
		{
			return cache.Values.SelectMany(m => m).FirstOrDefault(m => m.quest_id == quest_id);
		}
	}
}
