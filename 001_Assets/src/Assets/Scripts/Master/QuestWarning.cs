/*
 * Stores quest warning rows read from a binary stream in a static lookup keyed by quest_warning_id
 * and then rank. Three readers share that cache. Gets returns all ranks of one id as an array. Get
 * with two arguments returns the row for one rank, and Get with one argument returns the whole
 * rank-keyed dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class QuestWarning
    {
        /// <summary>
        /// Reads seven Int32 values in parameter order, starting with quest_warning_id and rank.
        /// </summary>
        public QuestWarning(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public QuestWarning(int quest_warning_id, int rank, int gimmick_penalty, int enemy_lv_penalty, int increase_value_move, int increase_value_battle, int increase_value_gimmick)
        {
            this.quest_warning_id = quest_warning_id;
            this.rank = rank;
            this.gimmick_penalty = gimmick_penalty;
            this.enemy_lv_penalty = enemy_lv_penalty;
            this.increase_value_move = increase_value_move;
            this.increase_value_battle = increase_value_battle;
            this.increase_value_gimmick = increase_value_gimmick;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestWarning(reader);
                // Filed under quest_warning_id and then rank, the same key order both Get
                // overloads use.
                cache.AddSafe(record.quest_warning_id, record.rank, record);
            }
        }

        private static Dictionary<int, Dictionary<int, QuestWarning>> cache = new Dictionary<int, Dictionary<int, QuestWarning>>();

        /// <summary>
        /// Takes each KeyValuePair's Value into a new array; an unknown id yields an empty array.
        /// </summary>
        public static QuestWarning[] Gets(int quest_warning_id) => cache.ContainsKey(quest_warning_id) ? cache[quest_warning_id].Select(v => v.Value).ToArray() : System.Array.Empty<QuestWarning>();

        public static QuestWarning Get(int quest_warning_id, int rank) => cache.GetOrDefault(quest_warning_id, rank);

        /// <summary>
        /// The overload is chosen by argument count: one int selects the whole inner dictionary,
        /// two select a single row.
        /// </summary>
        public static Dictionary<int, QuestWarning> Get(int quest_warning_id) => cache.GetOrDefault(quest_warning_id);

        public int quest_warning_id { get; private set; }
        public int rank { get; private set; }
        public int gimmick_penalty { get; private set; }
        public int enemy_lv_penalty { get; private set; }
        public int increase_value_move { get; private set; }
        public int increase_value_battle { get; private set; }
        public int increase_value_gimmick { get; private set; }
    }
}
