/*
 * Loads mission description text keyed by mission_category from a binary stream and serves it
 * through Get, which returns null for a category that was never loaded.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestMissionDescription
    {
        /// <summary>
        /// Each record is an Int32 followed by a length-prefixed string, read with
        /// BinaryReader.ReadString.
        /// </summary>
        public QuestMissionDescription(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadString()
            )
        { }

        public QuestMissionDescription(int mission_category, string description)
        {
            this.mission_category = mission_category;
            this.description = description;
        }

        /// <summary>
        /// Reads an Int32 record count, then that many records; the cache is cleared first so a
        /// reload starts empty.
        /// </summary>
        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestMissionDescription(reader);
                cache.AddSafe(record.mission_category, record);
            }
        }

        private static Dictionary<int, QuestMissionDescription> cache = new Dictionary<int, QuestMissionDescription>();

        public static QuestMissionDescription Get(int mission_category)
        {
            cache.TryGetValue(mission_category, out var description);
            return description;
        }
        public int mission_category { get; private set; }
        public string description { get; private set; }
    }
}
