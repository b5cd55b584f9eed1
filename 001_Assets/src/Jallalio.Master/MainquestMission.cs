/*
 * Loads main quest mission rows from a binary stream and groups them in a static cache as one list
 * per chapter id, in stream order. Lookups read those lists directly, either per chapter or by
 * scanning all chapters for a quest id.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master
{
    public class MainquestMission
    {
        /// <summary>
        /// Unlike a keyed cache, each chapter list keeps every row, including rows that repeat a
        /// quest id.
        /// </summary>
        private static Dictionary<int, List<MainquestMission>> cache = new Dictionary<int, List<MainquestMission>>();
        public int chapter_id { get; private set; }
        public int quest_id { get; private set; }
        public string title { get; private set; }
        public int quest_num { get; private set; }
        public int difficulty { get; private set; }
        public int order { get; private set; }

        public MainquestMission(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public MainquestMission(
            int chapter_id,
            int quest_id,
            string title,
            int quest_num,
            int difficulty,
            int order)
        {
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
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new MainquestMission(reader);
                // Creates a chapter's list on the first row for that chapter, so later rows for
                // the same chapter append to it.
                if (!cache.ContainsKey(value.chapter_id))
                {
                    cache.Add(value.chapter_id, new List<MainquestMission>());
                }
                cache[value.chapter_id].Add(value);
            }
        }

        /// <summary>
        /// An unknown chapter gets a fresh empty list, so callers can iterate without a null check.
        /// A known chapter returns the cached list itself.
        /// </summary>
        public static IReadOnlyList<MainquestMission> Gets(int chapter_id)
        {
            return cache.ContainsKey(chapter_id)
                ? cache[chapter_id]
                : new List<MainquestMission>();
        }

        /// <summary>
        /// Scans every chapter's list in turn and returns null when no mission has the quest id.
        /// </summary>
        public static MainquestMission GetByQuestId(int quest_id)
        {
            return cache.Values
                .SelectMany(m => m)
                .FirstOrDefault(m => m.quest_id == quest_id);
        }

        /// <summary>
        /// Hands out the cache instance itself, so changes made by a caller, or by the Clear in
        /// LoadAllBinary, show up in the returned dictionary.
        /// </summary>
        public static Dictionary<int, List<MainquestMission>> GetAll()
        {
            return cache;
        }
    }
}
