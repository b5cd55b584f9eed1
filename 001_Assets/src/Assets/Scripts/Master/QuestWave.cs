/*
 * Loads quest wave rows from a binary stream into a static lookup keyed by quest_id and then
 * wave_id. Each record holds eleven Int32 values followed by two strings, cue_sheet and cue_name.
 * Gets returns the waves of one quest as an array. Get with two arguments returns one wave, and
 * Get with one argument returns the wave_id-keyed dictionary for a quest.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class QuestWave
    {
        /// <summary>
        /// Eleven Int32 reads come before the two ReadString calls, matching the constructor's
        /// parameters. The strings are length-prefixed, so a record's byte size varies, and any
        /// mismatch in field order corrupts every record after it.
        /// </summary>
        public QuestWave(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString()
            )
        { }

        public QuestWave(int quest_id, int wave_id, int next_wave_id, int wave_type, int action_id, int floor_id, int floor_detail_id, int background_id, int value_id_1, int value_id_2, int value_id_3, string cue_sheet, string cue_name)
        {
            this.quest_id = quest_id;
            this.wave_id = wave_id;
            this.next_wave_id = next_wave_id;
            this.wave_type = wave_type;
            this.action_id = action_id;
            this.floor_id = floor_id;
            this.floor_detail_id = floor_detail_id;
            this.background_id = background_id;
            this.value_id_1 = value_id_1;
            this.value_id_2 = value_id_2;
            this.value_id_3 = value_id_3;
            this.cue_sheet = cue_sheet;
            this.cue_name = cue_name;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i=0; i<length; i++)
            {
                var record = new QuestWave(reader);
                // Keyed by quest_id, then wave_id, the pair Get expects.
                cache.AddSafe(record.quest_id, record.wave_id, record);
            }
        }

        private static Dictionary<int, Dictionary<int, QuestWave>> cache = new Dictionary<int, Dictionary<int, QuestWave>>();

        /// <summary>
        /// Array order follows the inner dictionary's enumeration, not wave_id or next_wave_id; an
        /// unknown quest gives an empty array.
        /// </summary>
        public static QuestWave[] Gets(int quest_id) => cache.ContainsKey(quest_id) ? cache[quest_id].Values.ToArray() : System.Array.Empty<QuestWave>();

        public static QuestWave Get(int quest_id, int wave_id) => cache.GetOrDefault(quest_id, wave_id);
        
        public static Dictionary<int, QuestWave> Get(int quest_id) => cache.GetOrDefault(quest_id);

        public int quest_id { get; private set; }
        public int wave_id { get; private set; }
        /// <summary>
        /// Only stored here; nothing in this class follows next_wave_id.
        /// </summary>
        public int next_wave_id { get; private set; }
        public int wave_type { get; private set; }
        public int action_id { get; private set; }
        public int floor_id { get; private set; }
        public int floor_detail_id { get; private set; }
        public int background_id { get; private set; }
        public int value_id_1 { get; private set; }
        public int value_id_2 { get; private set; }
        public int value_id_3 { get; private set; }
        public string cue_sheet { get; private set; }
        public string cue_name { get; private set; }
    }

}
