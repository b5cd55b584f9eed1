/*
 * Reads quest release condition rows, four Int32 values each, from a binary stream and groups them
 * by quest_id. Gets returns every condition listed for one quest, in the order they appeared in
 * the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master 
{
    public class QuestReleaseCondition
    {
        /// <summary>
        /// Reads quest_id, condition_type, target_id and count in that order.
        /// </summary>
        public QuestReleaseCondition(BinaryReader reader) : 
            this(
                reader.ReadInt32(), 
                reader.ReadInt32(), 
                reader.ReadInt32(), 
                reader.ReadInt32()
            )
        {}

        public QuestReleaseCondition(int quest_id, int condition_type, int target_id, int count)
        {
            this.quest_id = quest_id;
            this.condition_type = condition_type;
            this.target_id = target_id;
            this.count = count;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Clearing before reading means a second load does not append to the lists from the
            // first.
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i=0; i<length; i++)
            {
                var record = new QuestReleaseCondition(reader);
                if (cache.ContainsKey(record.quest_id))
                {
                    cache[record.quest_id].Add(record);
                }
                else
                {
                    cache.Add(record.quest_id, new List<QuestReleaseCondition>() { record });
                }
            }
        }

        private static Dictionary<int, List<QuestReleaseCondition>> cache = new Dictionary<int, List<QuestReleaseCondition>>();

        /// <summary>
        /// A quest with no conditions gives an empty sequence rather than null, so callers can
        /// iterate without a check.
        /// </summary>
        public static IEnumerable<QuestReleaseCondition> Gets(int quest_id) => cache.ContainsKey(quest_id) ? cache[quest_id] : Enumerable.Empty<QuestReleaseCondition>();

        public int quest_id { get; private set; }
        public int condition_type { get; private set; }
        public int target_id { get; private set; }
        public int count { get; private set; }
    }

}
