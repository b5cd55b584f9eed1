/*
 * Loads quest gimmick rows from a binary stream into a static cache keyed by gimmick id. After
 * LoadAllBinary has run, each lookup returns one gimmick.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestGimmick
    {
        public int gimmick_id { get; private set; }
        public int item_id { get; private set; }
        public string gimmick_name { get; private set; }
        public int release_motion_id { get; private set; } = 1;
        public int need_gimmick_value_type { get; private set; }

        /// <summary>
        /// Stream order is gimmick id and item id as Int32s, the name as a length-prefixed string,
        /// then release motion id and need gimmick value type.
        /// </summary>
        public QuestGimmick(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public QuestGimmick(
            int gimmick_id,
            int item_id,
            string gimmick_name,
            int release_motion_id,
            int need_gimmick_value_type)
        {
            this.gimmick_id = gimmick_id;
            this.item_id = item_id;
            this.gimmick_name = gimmick_name;
            this.release_motion_id = release_motion_id;
            this.need_gimmick_value_type = need_gimmick_value_type;
        }

        private static Dictionary<int, QuestGimmick> cache = new Dictionary<int, QuestGimmick>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Clearing first makes a reload replace every gimmick rather than add to them.
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestGimmick(reader);
                cache.AddSafe(value.gimmick_id, value);
            }
        }

        /// <summary>
        /// Returns null for an unknown gimmick id, because TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public static QuestGimmick Get(int gimmick_id)
        {
            QuestGimmick value = null;
            cache.TryGetValue(gimmick_id, out value);
            return value;
        }
    }
}
