/*
 * Loads floor names from a binary stream into a static cache keyed by floor id and returns one
 * floor per lookup.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestFloor
    {
        public int floor_id { get; private set; }
        public string floor_name { get; private set; }

        /// <summary>
        /// Reads the floor id as an Int32, then the name as a length-prefixed string.
        /// </summary>
        public QuestFloor(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadString()
        )
        {

        }

        public QuestFloor(
            int floor_id,
            string floor_name)
        {
            this.floor_id = floor_id;
            this.floor_name = floor_name;
        }

        private static Dictionary<int, QuestFloor> cache = new Dictionary<int, QuestFloor>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestFloor(reader);
                cache.AddSafe(value.floor_id, value);
            }
        }

        /// <summary>
        /// Returns null for an unknown floor id, since TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public static QuestFloor Get(int floor_id)
        {
            QuestFloor value = null;
            cache.TryGetValue(floor_id, out value);
            return value;
        }
    }
}
