/*
 * Groups mission rows by sub_quest_id in a static dictionary of lists and keeps stream order
 * within each list. LoadAllBinary builds the lists itself, appending to an existing list or
 * starting a new one. The Gets overloads read one list, optionally filtered by chapter_id, and
 * fall back to an empty sequence. GetAll flattens every list, and GetByQuestId scans that flat
 * sequence for the first match.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Master
{
	public class SubquestMission
	{
		/// <summary>
		/// A list rather than an inner dictionary, so missions in one subquest can share a
		/// chapter_id and no row is dropped for a repeated key.
		/// </summary>
		private static Dictionary<int, List<SubquestMission>> cache = new Dictionary<int, List<SubquestMission>>();
		public int sub_quest_id { get; private set; }
		public int chapter_id { get; private set; }
		public int quest_id { get; private set; }
		public string title { get; private set; }
		public int quest_num { get; private set; }
		public int difficulty { get; private set; }
		public int order { get; private set; }

		public SubquestMission(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public SubquestMission(int sub_quest_id, int chapter_id, int quest_id, string title, int quest_num, int difficulty, int order)
		{
			this.sub_quest_id = sub_quest_id;
			this.chapter_id = chapter_id;
			this.quest_id = quest_id;
			this.title = title;
			this.quest_num = quest_num;
			this.difficulty = difficulty;
			this.order = order;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SubquestMission m = new SubquestMission(reader);
				// Example: rows with sub_quest_id 1, 1 and 2 give key 1 a two-item list and key 2
				// a one-item list.
				if (cache.ContainsKey(m.sub_quest_id))
				{
					cache[m.sub_quest_id].Add(m);
				}
				else
				{
					cache.Add(m.sub_quest_id, new List<SubquestMission>(){m});
				}
			}
		}
		public static IEnumerable<SubquestMission> GetAll()
		{
			return cache.Values.SelectMany(m => m);
		}


		public static IEnumerable<SubquestMission> Gets(int sub_quest_id, int chapter_id)
		{
			if (!cache.ContainsKey(sub_quest_id))
			{
				return Enumerable.Empty<SubquestMission>();
			}
			// Where is lazy, so filtering happens on enumeration; a chapter with no missions gives
			// an empty sequence, not null.
			return cache[sub_quest_id].Where(m => m.chapter_id == chapter_id);
		}

		public static IEnumerable<SubquestMission> Gets(int sub_quest_id)
		{
			if (!cache.ContainsKey(sub_quest_id))
			{
				return Enumerable.Empty<SubquestMission>();
			}

			// Returns the cached List typed as IEnumerable.
			return cache[sub_quest_id];
		}
		public static SubquestMission GetByQuestId(int quest_id)
		{
			// Linear scan over every mission that returns null when no row has that quest_id, and
			// the first row in dictionary-then-list order when several do.
			return GetAll().FirstOrDefault(m => m.quest_id == quest_id);
		}
	}
}
