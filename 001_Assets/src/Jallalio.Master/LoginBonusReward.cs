/*
 * Loads login bonus reward rows from a binary stream into a static five-level cache keyed by login
 * bonus id, sheet id, day, resource type and resource id. The GetFirst overloads walk down that
 * nesting and take the first entry the inner dictionaries enumerate, so a day with several rewards
 * is reduced to one. Get reaches a single reward only when all five keys are given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class LoginBonusReward
    {
        public int login_bonus_id { get; private set; }
        public int sheet_id { get; private set; }
        public int day { get; private set; }
        public int message_id { get; private set; }
        public int resource_type { get; private set; }
        public int resource_id { get; private set; }
        public int resource_value_id { get; private set; }
        public int amount { get; private set; }

        /// <summary>
        /// All eight fields are Int32s read in constructor parameter order, and message_id and
        /// amount are not part of the cache key.
        /// </summary>
        public LoginBonusReward(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public LoginBonusReward(int login_bonus_id, int sheet_id, int day, int message_id, int resource_type, int resource_id, int resource_value_id, int amount)
        {
            this.login_bonus_id = login_bonus_id;
            this.sheet_id = sheet_id;
            this.day = day;
            this.message_id = message_id;
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.resource_value_id = resource_value_id;
            this.amount = amount;
        }

        private static Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, LoginBonusReward>>>>> cache = new Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, LoginBonusReward>>>>>();

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new LoginBonusReward(reader);
                cache.AddSafe(value.login_bonus_id, value.sheet_id, value.day, value.resource_type, value.resource_id, value);
            }
        }

        /// <summary>
        /// Returns one reward per day on the sheet: for each day it takes the first resource type,
        /// then that type's first resource id. A sheet with days 1 to 7 holding two rewards each
        /// therefore yields seven rewards. It returns null when the sheet is absent.
        /// </summary>
        public static LoginBonusReward[] GetFirst(int login_bonus_id, int sheet_id)
        {
            var list1 = cache.GetOrDefault(login_bonus_id, sheet_id);
            if (list1 == null)
            {
                return null;
            }

            var rewardList = new List<LoginBonusReward>();
            foreach (var d1 in list1)
            {
                rewardList.Add(d1.Value.First().Value.First().Value);
            }
            return rewardList.ToArray();
        }

        /// <summary>
        /// Does the same reduction as the two-key overload but for one day only, and returns null
        /// when that day is not cached.
        /// </summary>
        public static LoginBonusReward GetFirst(int login_bonus_id, int sheet_id, int day)
        {
            var list1 = cache.GetOrDefault(login_bonus_id, sheet_id, day);
            if (list1 == null)
            {
                return null;
            }
            var list2 = list1.First().Value;
            return list2.First().Value;
        }

        public static LoginBonusReward Get(int login_bonus_id, int sheet_id, int day, int resource_type, int resource_id)
        {
            return cache.GetOrDefault(login_bonus_id, sheet_id, day, resource_type, resource_id);
        }
    }
}
