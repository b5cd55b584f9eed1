/*
 * Reads quest mission rows, five Int32 values each, from a binary stream after an Int32 count, and
 * stores them in a static dictionary keyed by quest_mission_id for lookup through Get.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestMission
    {
        public QuestMission(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public QuestMission(int quest_mission_id, int mission_category, int val_1, int val_2, int val_3)
        {
            this.quest_mission_id = quest_mission_id;
            this.mission_category = mission_category;
            this.val_1 = val_1;
            this.val_2 = val_2;
            this.val_3 = val_3;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Cleared first so calling LoadAllBinary again replaces the previous rows.
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestMission(reader);
                cache.AddSafe(record.quest_mission_id, record);
            }
        }

        private static Dictionary<int, QuestMission> cache = new Dictionary<int, QuestMission>();

        /// <summary>
        /// TryGetValue leaves the out variable at null on a miss, so an unknown id, or a call
        /// before loading, returns null instead of throwing.
        /// </summary>
        public static QuestMission Get(int quest_mission_id)
        {
            cache.TryGetValue(quest_mission_id, out var mission);
            return mission;
        }
        /// <summary>
        /// Private setters: the values are fixed by the constructor.
        /// </summary>
        public int quest_mission_id { get; private set; }
        public int mission_category { get; private set; }
        public int val_1 { get; private set; }
        public int val_2 { get; private set; }
        public int val_3 { get; private set; }
    }
}
