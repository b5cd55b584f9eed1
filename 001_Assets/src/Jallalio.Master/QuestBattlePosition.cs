/*
 * Loads battle placement coordinates from a binary stream into a static cache keyed by position
 * id. Each row carries x and y values plus a row and a column index.
 */
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
    /// <summary>
    /// クエスト戦闘の配置座標
    /// </summary>
    public class QuestBattlePosition
    {
        public int position_id { get; private set; }
        public int pos_x { get; private set; }
        public int pos_y { get; private set; }
        public int row_index { get; private set; }
        public int col_index { get; private set; }

        /// <summary>
        /// Reads five Int32s in field order: position id, x, y, row index, then column index.
        /// </summary>
        public QuestBattlePosition(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public QuestBattlePosition(
            int position_id,
            int pos_x,
            int pos_y,
            int row_index,
            int col_index)
        {
            this.position_id = position_id;
            this.pos_x = pos_x;
            this.pos_y = pos_y;
            this.row_index = row_index;
            this.col_index = col_index;
        }

        private static Dictionary<int, QuestBattlePosition> cache = new Dictionary<int, QuestBattlePosition>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            // Clearing first makes a reload replace the whole table, and a zero count leaves it
            // empty.
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestBattlePosition(reader);
                cache.AddSafe(value.position_id, value);
            }
        }

        /// <summary>
        /// Returns null for a position id that was not loaded, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public static QuestBattlePosition Get(int position_id)
        {
            QuestBattlePosition value = null;
            cache.TryGetValue(position_id, out value);
            return value;
        }
    }
}
