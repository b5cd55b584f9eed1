/*
 * Loads quest score rows from a binary stream into a static lookup keyed first by quest_score_id
 * and then by order. Gets hands back the rows for one id as an array. Get hands back the inner
 * order-keyed dictionary itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class QuestScore
    {
        /// <summary>
        /// Seven Int32 values are read in parameter order: id, order, category, score and three
        /// values.
        /// </summary>
        public QuestScore(BinaryReader reader) :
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

        public QuestScore(int quest_score_id, int order, int score_category, int score, int val_1, int val_2, int val_3)
        {
            this.quest_score_id = quest_score_id;
            this.order = order;
            this.score_category = score_category;
            this.score = score;
            this.val_1 = val_1;
            this.val_2 = val_2;
            this.val_3 = val_3;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestScore(reader);
                cache.AddSafe(record.quest_score_id, record.order, record);
            }
        }

        private static Dictionary<int, Dictionary<int, QuestScore>> cache = new Dictionary<int, Dictionary<int, QuestScore>>();

        /// <summary>
        /// Builds a new array from the inner dictionary's values; an unknown id gives an empty
        /// array.
        /// </summary>
        public static QuestScore[] Gets(int quest_score_id) => cache.ContainsKey(quest_score_id) ? cache[quest_score_id].Values.ToArray() : System.Array.Empty<QuestScore>();

        /// <summary>
        /// Returns null when the id is missing, because TryGetValue leaves the out variable at its
        /// default. Otherwise the dictionary returned is the cached one, not a copy.
        /// </summary>
        public static Dictionary<int, QuestScore> Get(int quest_score_id)
        {
            cache.TryGetValue(quest_score_id, out var warning);
            return warning;
        }

        public int quest_score_id { get; private set; }
        public int order { get; private set; }
        public int score_category { get; private set; }
        public int score { get; private set; }
        public int val_1 { get; private set; }
        public int val_2 { get; private set; }
        public int val_3 { get; private set; }
    }
}
