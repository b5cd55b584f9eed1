/*
 * Loads quest scenario rows from a binary stream into a static cache keyed by quest id, situation
 * type and priority. Gets flattens every row for one quest. The one-argument Get is shorthand for
 * situation type 0 and priority 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class QuestAdv
    {
        public int quest_id { get; private set; }
        public int situation_type { get; private set; }
        public int priority { get; private set; }
        public int situation_val_1 { get; private set; }
        public int situation_val_2 { get; private set; }
        public int situation_val_3 { get; private set; }
        public string script_file { get; private set; }

        /// <summary>
        /// Reads six Int32s in field order, followed by the script file as a length-prefixed
        /// string.
        /// </summary>
        public QuestAdv(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString()
        )
        {
        }

        public QuestAdv(
            int quest_id,
            int situation_type,
            int priority,
            int situation_val_1,
            int situation_val_2,
            int situation_val_3,
            string script_file)
        {
            this.quest_id = quest_id;
            this.situation_type = situation_type;
            this.priority = priority;
            this.situation_val_1 = situation_val_1;
            this.situation_val_2 = situation_val_2;
            this.situation_val_3 = situation_val_3;
            this.script_file = script_file;
        }

        private static Dictionary<int, Dictionary<int, Dictionary<int, QuestAdv>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, QuestAdv>>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestAdv(reader);
                // These three values form the key path, so each combination of quest id, situation
                // type and priority can hold only one row.
                cache.AddSafe(value.quest_id, value.situation_type, value.priority, value);
            }
        }

        /// <summary>
        /// Unknown quests yield an empty array rather than null. Otherwise every situation type's
        /// rows are concatenated, so two types with two priorities and one priority give three
        /// rows.
        /// </summary>
        public static QuestAdv[] Gets(int quest_id)
        {
            if (!cache.ContainsKey(quest_id))
            {
                return Array.Empty<QuestAdv>();
            }
            return cache[quest_id].SelectMany(v => v.Value).Select(v => v.Value).ToArray();
        }

        public static QuestAdv Get(int quest_id, int situation_type, int priority)
        {
            return cache.GetOrDefault(quest_id, situation_type, priority);
        }

        /// <summary>
        /// Finds only a row stored under situation type 0 and priority 0, and rows with other keys
        /// are not consulted.
        /// </summary>
        public static QuestAdv Get(int quest_id)
        {
            return Get(quest_id, 0, 0);
        }
    }
}
