/*
 * Loads quest action ids from a binary stream into a static cache keyed by that id, where each
 * record is a single Int32.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestAction
    {
        public int action_id { get; private set; }

        public QuestAction(BinaryReader reader) : this
        (
            reader.ReadInt32()
        )
        {
        }

        public QuestAction(int action_id)
        {
            this.action_id = action_id;
        }

        private static Dictionary<int, QuestAction> cache = new Dictionary<int, QuestAction>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Clearing first makes each load replace the previous set rather than merge with it.
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestAction(reader);
                cache.AddSafe(value.action_id, value);
            }
        }

        /// <summary>
        /// Returns null when the id was not loaded, since TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public static QuestAction Get(int action_id)
        {
            QuestAction value = null;
            cache.TryGetValue(action_id, out value);
            return value;
        }
    }
}
