/*
 * Keeps quest rank rows grouped into one list per quest_id after reading them from a binary
 * stream. Gets returns the rows of one quest. Get scans the rows of all quests with a
 * caller-supplied predicate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master 
{
    public class QuestRank
    {
        public QuestRank(BinaryReader reader) : 
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        {}

        public QuestRank(int quest_id, int rank, int drop_group_id, int drop_count)
        {
            this.quest_id = quest_id;
            this.rank = rank;
            this.drop_group_id = drop_group_id;
            this.drop_count = drop_count;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i=0; i<length; i++)
            {
                var record = new QuestRank(reader);
                // Records are appended in stream order, so several ranks under one quest_id are
                // all kept.
                if (cache.ContainsKey(record.quest_id))
                {
                    cache[record.quest_id].Add(record);
                }
                else
                {
                    cache.Add(record.quest_id, new List<QuestRank>() { record });
                }
            }
        }

        private static Dictionary<int, List<QuestRank>> cache = new Dictionary<int, List<QuestRank>>();

        public static IEnumerable<QuestRank> Gets(int quest_id) => cache.ContainsKey(quest_id) ? cache[quest_id] : Enumerable.Empty<QuestRank>();

        /// <summary>
        /// Deferred LINQ: the predicate runs only when the result is enumerated. It runs again on
        /// each enumeration, against whatever the cache holds at that moment, and an empty cache
        /// yields nothing.
        /// </summary>
        public static IEnumerable<QuestRank> Get(System.Predicate<QuestRank> predicate) => cache.SelectMany(m => m.Value).Where(value => predicate(value));

        public int quest_id { get; private set; }
        public int rank { get; private set; }
        public int drop_group_id { get; private set; }
        public int drop_count { get; private set; }
    }

}
