/*
 * Groups quest mission reward rows by quest_id so one quest can carry several rewards.
 * LoadAllBinary reads a count and then five-Int32 records, appending each to the list for its
 * quest in stream order. Gets returns that list or an empty sequence.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master 
{
    public class QuestMissionReward
    {
        public QuestMissionReward(BinaryReader reader) : 
            this(
                reader.ReadInt32(), 
                reader.ReadInt32(), 
                reader.ReadInt32(), 
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        {}

        public QuestMissionReward(int quest_id, int resource_type, int resource_id, int resource_value_id, int amount)
        {
            this.quest_id = quest_id;
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.resource_value_id = resource_value_id;
            this.amount = amount;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i=0; i<length; i++)
            {
                var record = new QuestMissionReward(reader);
                // The first record for a quest creates its list; later records with the same
                // quest_id are appended, so duplicates are all kept and list order follows the
                // stream.
                if (cache.ContainsKey(record.quest_id))
                {
                    cache[record.quest_id].Add(record);
                }
                else
                {
                    cache.Add(record.quest_id, new List<QuestMissionReward>() { record });
                }
            }
        }

        private static Dictionary<int, List<QuestMissionReward>> cache = new Dictionary<int, List<QuestMissionReward>>();

        /// <summary>
        /// Returns the cached list itself, not a copy; an unknown quest_id gives Enumerable.Empty
        /// rather than null.
        /// </summary>
        public static IEnumerable<QuestMissionReward> Gets(int quest_id) => cache.ContainsKey(quest_id) ? cache[quest_id] : Enumerable.Empty<QuestMissionReward>();

        public int quest_id { get; private set; }
        public int resource_type { get; private set; }
        public int resource_id { get; private set; }
        public int resource_value_id { get; private set; }
        public int amount { get; private set; }
    }

}
