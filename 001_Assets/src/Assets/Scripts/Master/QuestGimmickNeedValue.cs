/*
 * Loads quest gimmick need value rows from a binary stream into a static three-level lookup keyed
 * by quest_gimmick_need_value_id, start_value and end_value. Gets returns every row under one id
 * as a flat array. Get finds one row by all three keys. Both depend on LoadAllBinary having filled
 * the cache.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class QuestGimmickNeedValue
    {
        /// <summary>
        /// Four Int32 values are read in parameter order, so the stream must hold id, start, end
        /// and second in that sequence.
        /// </summary>
        public QuestGimmickNeedValue(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public QuestGimmickNeedValue(int quest_gimmick_need_value_id, int start_value, int end_value, int second)
        {
            this.quest_gimmick_need_value_id = quest_gimmick_need_value_id;
            this.start_value = start_value;
            this.end_value = end_value;
            this.second = second;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestGimmickNeedValue(reader);
                cache.AddSafe(record.quest_gimmick_need_value_id, record.start_value, record.end_value, record);
            }
        }

        private static Dictionary<int, Dictionary<int, Dictionary<int, QuestGimmickNeedValue>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, QuestGimmickNeedValue>>>();

        /// <summary>
        /// Flattens the start_value and end_value levels with SelectMany into a new array; an
        /// unknown id gives an empty array, never null.
        /// </summary>
        public static QuestGimmickNeedValue[] Gets(int quest_gimmick_need_value_id) => cache.ContainsKey(quest_gimmick_need_value_id) ? cache[quest_gimmick_need_value_id].SelectMany(v => v.Value).Select(v => v.Value).ToArray() : System.Array.Empty<QuestGimmickNeedValue>();

        public static QuestGimmickNeedValue Get(int quest_gimmick_need_value_id, int start_value, int end_value) => cache.GetOrDefault(quest_gimmick_need_value_id, start_value, end_value);
        
        public int quest_gimmick_need_value_id { get; private set; }
        public int start_value { get; private set; }
        public int end_value { get; private set; }
        public int second { get; private set; }
    }
}
