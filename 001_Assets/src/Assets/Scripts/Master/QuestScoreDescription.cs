/*
 * Maps each score_category to a description string read from a binary stream and returns it
 * through Get, with null for an unknown category.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestScoreDescription
    {
        /// <summary>
        /// Reads an Int32 followed by a length-prefixed string.
        /// </summary>
        public QuestScoreDescription(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadString()
            )
        { }

        public QuestScoreDescription(int score_category, string description)
        {
            this.score_category = score_category;
            this.description = description;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new QuestScoreDescription(reader);
                // Dictionary.Add throws ArgumentException when a score_category repeats, so each
                // category must appear only once in the stream.
                cache.Add(record.score_category, record);
            }
        }

        private static Dictionary<int, QuestScoreDescription> cache = new Dictionary<int, QuestScoreDescription>();

        public static QuestScoreDescription Get(int score_category)
        {
            cache.TryGetValue(score_category, out var description);
            return description;
        }
        public int score_category { get; private set; }
        public string description { get; private set; }
    }
}
