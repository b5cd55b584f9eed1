/*
 * Keeps per-user counters from the server, grouped first by count type and then by target id. This
 * lets one target id hold separate counts for enemy kills and for items possessed. Update adds or
 * overwrites counters, and the getters return a counter's value, or 0 when none was received.
 */
using System.Collections.Generic;
using Spy.Common;

namespace Jallalio
{
    /// <summary>
    /// ユーザーカウント一覧を保持し、管理する
    /// </summary>
    public class UserCountList
    {
        /// <summary>
        /// Values match the integer CountType in server rows. Any other integer is cast without a
        /// check and stored under an unnamed value that neither getter reads.
        /// </summary>
        public enum CountType
        {
            EnemyKilledCount = 1,  //!< 撃破数
            ItemPossessedCount = 2 //!< アイテム所持数
        }

        /// <summary>
        /// The outer key is the count type and the inner key is the target id.
        /// </summary>
        private Dictionary<CountType, Dictionary<int, UserCountModel>> models = new Dictionary<CountType, Dictionary<int, UserCountModel>>();

        public UserCountList() {}

        public void Update(IEnumerable<TUserCount> t_user_count_list)
        {
            foreach (var t_user_count in t_user_count_list)
            {
                Update(t_user_count);
            }
        }

        public void Update(TUserCount t_user_count)
        {
            var type = (CountType) t_user_count.CountType;
            if (models.ContainsKey(type, t_user_count.TargetId))
            {
                // The newest Count replaces the stored one; it is not added to it.
                models[type][t_user_count.TargetId].Update(t_user_count);
            }
            else
            {
                models.AddSafe(type, t_user_count.TargetId, new UserCountModel(t_user_count));
            }
        }

        public int GetEnemyKilledCount(int enemyId)
        {
            // A null result, meaning no counter was received for this type and id, becomes 0.
            var user_count_model = models.GetOrDefault(CountType.EnemyKilledCount, enemyId);
            if (user_count_model == null)
            {
                return 0;
            }
            else
            {
                return user_count_model.Count;
            }
        }

        public int GetItemProssessedCount(int itemId)
        {
            // Same lookup as GetEnemyKilledCount, under the item possession type.
            var user_count_model = models.GetOrDefault(CountType.ItemPossessedCount, itemId);
            if (user_count_model == null)
            {
                return 0;
            }
            else
            {
                return user_count_model.Count;
            }
        }

        /// <summary>
        /// Type and target are fixed at construction, and Count is overwritten by each Update.
        /// </summary>
        class UserCountModel
        {
            public CountType Type { get; private set; }

            public int TargetId { get; private set; }

            public int Count { get; private set; }

            public UserCountModel(TUserCount t_user_count)
            {
                Type = (CountType) t_user_count.CountType;
                TargetId = t_user_count.TargetId;

                Update(t_user_count);
            }

            public void Update(TUserCount t_user_count)
            {
                Count = t_user_count.Count;
            }
        }
    }
}
