/*
 * Loads per-floor detail rows from a binary stream into a static cache keyed by floor id and then
 * floor detail id. One floor can therefore hold several details, each with an interval and three
 * effect values.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    public class QuestFloorDetail
    {
        public int floor_id { get; private set; }
        public int floor_detail_id { get; private set; }
        public int interval { get; private set; }
        public int effect_value_1 { get; private set; }
        public int effect_value_2 { get; private set; }
        public int effect_value_3 { get; private set; }

        /// <summary>
        /// Reads six Int32s in field order: floor id, detail id, interval, then the three effect
        /// values.
        /// </summary>
        public QuestFloorDetail(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {

        }

        public QuestFloorDetail(
            int floor_id,
            int floor_detail_id,
            int interval,
            int effect_value_1,
            int effect_value_2,
            int effect_value_3)
        {
            this.floor_id = floor_id;
            this.floor_detail_id = floor_detail_id;
            this.interval = interval;
            this.effect_value_1 = effect_value_1;
            this.effect_value_2 = effect_value_2;
            this.effect_value_3 = effect_value_3;
        }

        /// <summary>
        /// Because the floor detail id is the inner key, it only needs to be unique within its
        /// floor.
        /// </summary>
        private static Dictionary<int, Dictionary<int, QuestFloorDetail>> cache = new Dictionary<int, Dictionary<int, QuestFloorDetail>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestFloorDetail(reader);
                cache.AddSafe(value.floor_id, value.floor_detail_id, value);
            }
        }

        /// <summary>
        /// Both ids are needed to reach a row, and a missing pair returns whatever GetOrDefault
        /// yields.
        /// </summary>
        public static QuestFloorDetail Get(int floor_id, int floor_detail_id)
        {
            return cache.GetOrDefault(floor_id, floor_detail_id);
        }
    }
}
