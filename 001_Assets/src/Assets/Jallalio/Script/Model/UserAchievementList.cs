/*
 * Keeps the client copy of a user's achievements, keyed by achievement id, plus a flat list of
 * condition counts, and merges server rows into them. Each Update overload walks its input and
 * either updates the matching entry in place or adds a new one, so feeding the same ids again
 * never creates duplicates. Plain, daily and weekly rows all share one dictionary, so rows with
 * the same AchievementId from different kinds land on the same entry. Counts are matched on the
 * pair of condition id and condition detail id through GetUserAchievementCount. LastUpadatedAt
 * reads the dictionary to report the latest non-empty update time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using static Spy.Achievement.ResponseGetList.Types;

namespace Jallalio
{
    public class UserAchievementList
    {
        /// <summary>
        /// Keyed by AchievementId. Every value is created as UserAchievement by the Update
        /// overloads below, which cast back to that type when they update an entry.
        /// </summary>
        Dictionary<int, IUserAchievement> dic = new Dictionary<int, IUserAchievement>();

        /// <summary>
        /// This is a list rather than a dictionary, so lookups are linear scans. Each (ConditionId,
        /// ConditionDetailId) pair stays unique only because the count Update looks for a match
        /// before adding.
        /// </summary>
        List<UserAchievementCount> userAchievementCounts = new List<UserAchievementCount>();

        /// <summary>
        /// Hands out the live dictionary behind a read-only interface, so callers see later updates
        /// but cannot add or remove entries.
        /// </summary>
        public IReadOnlyDictionary<int, IUserAchievement> Dic
        {
            get { return dic; }
        }

        public IEnumerable<IUserAchievement> All
        {
            get { return dic.Values; }
        }

        /// <summary>
        /// Returns the stored UpdatedAt string whose parsed time sorts last, unchanged and not
        /// reformatted. It returns an empty string when there are no entries or when every
        /// UpdatedAt is null or empty. Any non-empty value that DateTime.Parse cannot read throws
        /// while the sequence is being sorted.
        /// </summary>
        public string LastUpadatedAt()
        {
            if (!dic.Any())
            {
                return string.Empty;
            }

            // The query is lazy, so the Any() and Last() calls below each run the filter and the
            // sort again.
            var sorted = dic.Select(t => t.Value.UpdatedAt).Where(update => !string.IsNullOrEmpty(update)).OrderBy(DateTime.Parse);
            if (!sorted.Any())
            {
                return string.Empty;
            }

            return sorted.Last();
        }

        public UserAchievementCount GetUserAchievementCount(int conditionId, int conditionDetailId)
        {
            // Returns null when no count has this exact pair.
            return userAchievementCounts.FirstOrDefault(u => u.ConditionId == conditionId && u.ConditionDetailId == conditionDetailId);
        }

        /// <summary>
        /// Rows for an id already present update that entry. Other rows add a new UserAchievement.
        /// A repeated id within one input list updates the entry created earlier in the same pass.
        /// </summary>
        public void Update(IEnumerable<TUserAchievement> t_user_achievement_list)
        {
            t_user_achievement_list.ForEach(t_user_achievement =>
                {
                    if (dic.ContainsKey(t_user_achievement.AchievementId))
                    {
                        (dic[t_user_achievement.AchievementId] as UserAchievement).Update(t_user_achievement);
                    }
                    else
                    {
                        // The ContainsKey check above keeps Dictionary.Add from ever seeing a
                        // duplicate key.
                        dic.Add(t_user_achievement.AchievementId, new UserAchievement(t_user_achievement));
                    }
                }
            );
        }

        /// <summary>
        /// Works the same way as the plain overload and writes into the same dictionary, so a daily
        /// row refreshes an entry that may first have come from another kind of row.
        /// </summary>
        public void Update(IEnumerable<TUserAchievementDaily> t_user_achievement_daily_list)
        {
            t_user_achievement_daily_list.ForEach(t_user_achievement_daily =>
                {
                    if (dic.ContainsKey(t_user_achievement_daily.AchievementId))
                    {
                        (dic[t_user_achievement_daily.AchievementId] as UserAchievement).Update(t_user_achievement_daily);
                    }
                    else
                    {
                        dic.Add(t_user_achievement_daily.AchievementId, new UserAchievement(t_user_achievement_daily));
                    }
                }
            );
        }

        /// <summary>
        /// Works the same way for weekly rows, again sharing the one dictionary.
        /// </summary>
        public void Update(IEnumerable<TUserAchievementWeekly> t_user_achievement_weekly_list)
        {
            t_user_achievement_weekly_list.ForEach(t_user_achievement_weekly =>
                {
                    if (dic.ContainsKey(t_user_achievement_weekly.AchievementId))
                    {
                        (dic[t_user_achievement_weekly.AchievementId] as UserAchievement).Update(t_user_achievement_weekly);
                    }
                    else
                    {
                        dic.Add(t_user_achievement_weekly.AchievementId, new UserAchievement(t_user_achievement_weekly));
                    }
                }
            );
        }

        public void Update(IEnumerable<UserConditionCount> user_condition_count_list)
        {
            user_condition_count_list.ForEach(user_condition_count =>
            {
                // The lookup uses both ids, so two rows that share ConditionId but differ in
                // ConditionDetailId are kept as separate counts.
                UserAchievementCount userAchievementCount = GetUserAchievementCount(user_condition_count.ConditionId, user_condition_count.ConditionDetailId);
                if (userAchievementCount != null)
                {
                    userAchievementCount.Update(user_condition_count);
                }
                else
                {
                    // A new pair is appended. Later rows with the same pair, even within this same
                    // list, then hit the update branch.
                    userAchievementCounts.Add(new UserAchievementCount(user_condition_count));
                }
            });
        }
    }
}
