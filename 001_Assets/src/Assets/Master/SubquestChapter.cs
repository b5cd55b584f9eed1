/*
 * Two-level static cache of chapter rows, with sub_quest_id as the outer key and chapter_id as the
 * inner key, filled from a binary stream by LoadAllBinary through the two-key AddSafe. Gets lists
 * the chapters of one subquest and returns an empty sequence for an unknown id. Get fetches one
 * chapter via GetOrDefault.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Master
{
	public class SubquestChapter
	{
		private static Dictionary<int, Dictionary<int, SubquestChapter>> cache = new Dictionary<int, Dictionary<int, SubquestChapter>>();
		public int sub_quest_id { get; private set; }
		public int chapter_id { get; private set; }
		public string chapter_name { get; private set; }
		public string chapter_description { get; private set; }
		/// <summary>
		/// order is stored, but Gets does not sort by it.
		/// </summary>
		public int order { get; private set; }

		/// <summary>
		/// Reads Int32, Int32, two strings and an Int32, matching the constructor's parameter
		/// order.
		/// </summary>
		public SubquestChapter(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32())
		{
		}

		public SubquestChapter(int sub_quest_id, int chapter_id, string chapter_name, string chapter_description, int order)
		{
			this.sub_quest_id = sub_quest_id;
			this.chapter_id = chapter_id;
			this.chapter_name = chapter_name;
			this.chapter_description = chapter_description;
			this.order = order;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				SubquestChapter m = new SubquestChapter(reader);
				cache.AddSafe(m.sub_quest_id, m.chapter_id, m);
			}
		}

		public static IEnumerable<SubquestChapter> Gets(int sub_quest_id)
		{
			if (!cache.ContainsKey(sub_quest_id))
			{
				return Enumerable.Empty<SubquestChapter>();
			}
			// Select(m => m) wraps the inner Values in a lazy sequence, so callers get a plain
			// IEnumerable that reads the cache when it is enumerated.
			return cache[sub_quest_id].Values.Select(m => m);
		}

		public static SubquestChapter Get(int sub_quest_id, int chapter_id)
		{
			return cache.GetOrDefault(sub_quest_id, chapter_id);
		}
	}
}
