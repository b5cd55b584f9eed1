/*
 * Loads enemy placement rows from a binary stream into a static cache keyed by enemy group id and
 * then position id, so each group maps a position to one enemy entry. Gets returns a whole group
 * and Get returns a single slot.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Jallalio.Master
{
    /// <summary>
    /// クエストバトルマスタデータ
    /// </summary>
    public class QuestBattle
    {
        public int enemy_group_id { get; private set; }
        public int enemy_id { get; private set; }
        public int enemy_detail_id { get; private set; }
        public int lv { get; private set; }
        public int position_id { get; private set; }
        public int drop_rate { get; private set; }

        /// <summary>
        /// Reads six Int32s in field order: group, enemy, detail, level, position, then drop rate.
        /// </summary>
        public QuestBattle(BinaryReader reader) : this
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

        public QuestBattle(
            int enemy_group_id,
            int enemy_id,
            int enemy_detail_id,
            int lv,
            int position_id,
            int drop_rate)
        {
            this.enemy_group_id = enemy_group_id;
            this.enemy_id = enemy_id;
            this.enemy_detail_id = enemy_detail_id;
            this.lv = lv;
            this.position_id = position_id;
            this.drop_rate = drop_rate;
        }

        /// <summary>
        /// Because position id is the inner key, a group holds at most one row per position.
        /// </summary>
        private static Dictionary<int, Dictionary<int, QuestBattle>> cache = new Dictionary<int, Dictionary<int, QuestBattle>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new QuestBattle(reader);
                cache.AddSafe(value.enemy_group_id, value.position_id, value);
            }
        }

        /// <summary>
        /// Returns an empty array for an unknown group. Otherwise it returns the group's rows in
        /// the inner dictionary's enumeration order, which is not guaranteed to follow position id.
        /// </summary>
        public static QuestBattle[] Gets(int enemy_group_id)
        {
            if (!cache.ContainsKey(enemy_group_id))
            {
                return System.Array.Empty<QuestBattle>();
            }
            return cache[enemy_group_id].Select(m => m.Value).ToArray();
        }

        public static QuestBattle Get(int enemy_group_id, int position_id)
        {
            return cache.GetOrDefault(enemy_group_id, position_id);
        }
    }
}
