/*
 * Loads quest master rows from a binary stream into a static cache keyed by quest id and serves
 * them singly, in batches or all at once. The constructor uses MasterDataUtil to turn the raw
 * start and end strings into nullable DateTime values and the unlock string into an int array, so
 * callers use those parsed members. Get logs a warning for an unknown id, while Gets and GetAll
 * also drop quests whose category is 99.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Jallalio.Master
{
    /// <summary>
    /// クエストマスタデータ
    /// </summary>
    public class Quest
    {
        private static Dictionary<int, Quest> cache = new Dictionary<int, Quest>();

        public int quest_id { get; private set; }
        public int quest_category { get; private set; }
        public int quest_type { get; private set; }
        /// <summary>
        /// Holds the raw unlock string as read from the stream. It is private and only feeds
        /// UnlockQuestIds.
        /// </summary>
        string unlock_quest_id { get; set; }
        public int stamina { get; private set; }
        public int friend_point { get; private set; }
        public int friendly_point { get; private set; }
        public int gold { get; private set; }
        public int user_exp { get; private set; }
        public int unit_exp { get; private set; }
        public int quest_mission_id_1 { get; private set; }
        public int quest_mission_id_2 { get; private set; }
        public int quest_mission_id_3 { get; private set; }
        public int quest_time { get; private set; }
        public int quest_gimmick_need_value_id { get; private set; }
        public int quest_warning_id { get; private set; }
        public int quest_score_id { get; private set; }
        public int quest_item_num { get; private set; }
        public DateTime? start_at { get; private set; }
        public DateTime? end_at { get; private set; }
        /// <summary>
        /// Parsed from unlock_quest_id by MasterDataUtil.CommaSeparatedStringToIntArray in the
        /// constructor.
        /// </summary>
        public int[] UnlockQuestIds { get; private set; }
        public int initial_warning_lv { get; private set; }

        /// <summary>
        /// Stream order differs from the property order above: three Int32s, the unlock string,
        /// fifteen Int32s ending with initial_warning_lv, then start_at and end_at as strings.
        /// Arguments are evaluated left to right, so this list must match the stream layout
        /// exactly.
        /// </summary>
        public Quest(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString(),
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
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadString(),
            reader.ReadString()
        )
        {
        }

        public Quest(
            int quest_id,
            int quest_category,
            int quest_type,
            string unlock_quest_id,
            int stamina,
            int friend_point,
            int friendly_point,
            int gold,
            int user_exp,
            int unit_exp,
            int quest_mission_id_1,
            int quest_mission_id_2,
            int quest_mission_id_3,
            int quest_time,
            int quest_gimmick_need_value_id,
            int quest_warning_id,
            int quest_score_id,
            int quest_item_num,
            int initial_warning_lv,
            string start_at,
            string end_at)
        {
            this.quest_id = quest_id;
            this.quest_category = quest_category;
            this.quest_type = quest_type;
            this.unlock_quest_id = unlock_quest_id;
            this.stamina = stamina;
            this.friend_point = friend_point;
            this.friendly_point = friendly_point;
            this.gold = gold;
            this.user_exp = user_exp;
            this.unit_exp = unit_exp;
            this.quest_mission_id_1 = quest_mission_id_1;
            this.quest_mission_id_2 = quest_mission_id_2;
            this.quest_mission_id_3 = quest_mission_id_3;
            this.quest_time = quest_time;
            this.quest_gimmick_need_value_id = quest_gimmick_need_value_id;
            this.quest_warning_id = quest_warning_id;
            this.quest_score_id = quest_score_id;
            this.quest_item_num = quest_item_num;
            this.initial_warning_lv = initial_warning_lv;
            // Dates are stored as strings in the stream and converted here once, at load time.
            this.start_at = MasterDataUtil.StringToDateTime(start_at);
            this.end_at = MasterDataUtil.StringToDateTime(end_at);
            UnlockQuestIds = MasterDataUtil.CommaSeparatedStringToIntArray(unlock_quest_id);
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new Quest(reader);
                // Uses Dictionary.Add rather than AddSafe, so a repeated quest_id throws
                // ArgumentException and stops the load with the cache only partly filled.
                cache.Add(value.quest_id, value);
            }
        }

        /// <summary>
        /// Unknown ids return null after a Unity warning, and quests of category 99 are still
        /// returned here.
        /// </summary>
        public static Quest Get(int quest_id)
        {
            Quest value = null;
            if (cache.TryGetValue(quest_id, out value))
            {
                return value;
            }
            Debug.LogWarning("存在しないQuestId " + quest_id);
            return null;
        }

        /// <summary>
        /// Deferred: Get runs, and logs its warnings, each time the result is enumerated. Missing
        /// ids and category 99 quests are dropped, so ids 1, 2 and 3 with id 2 missing yield at
        /// most two quests.
        /// </summary>
        public static IEnumerable<Quest> Gets(IEnumerable<int> quest_ids)
        {
            return quest_ids.Select(Get).Where(quest => quest != null && quest.quest_category != 99);
        }

        public static IEnumerable<Quest> GetAll()
        {
            // Also deferred, so it reads the cache as it stands when the result is enumerated.
            return cache.Values.Where(m_quest => m_quest.quest_category != 99);
        }
    }
}
