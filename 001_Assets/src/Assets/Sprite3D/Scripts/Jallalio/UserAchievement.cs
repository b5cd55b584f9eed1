/*
 * Holds the client-side state of user achievements and achievement condition counters. Every
 * UserAchievement constructor and Update overload, whether fed a full, daily or weekly server
 * record or raw values, ends in the six-argument Update, which overwrites all six properties.
 * UserAchievementCount does the same for one condition counter. Both can be refreshed in place by
 * calling Update again.
 */
using System;
using System.Linq;
using UnityEngine;
using Spy.Common;
using Spy.Achievement;
using UserAchievements = Spy.Achievement.ResponseGetList.Types.UserAchievements;
using UserConditionCounts = Spy.Achievement.ResponseGetList.Types.UserConditionCounts;
using UserConditionCount = Spy.Achievement.ResponseGetList.Types.UserConditionCount;

namespace Jallalio
{
    public class UserAchievement : IUserAchievement
    {
        public UserAchievement(TUserAchievement userAchievement)
        {
            Update(userAchievement);
        }
        public UserAchievement(TUserAchievementDaily userAchievementDaily)
        {
            Update(userAchievementDaily);
        }
        public UserAchievement(TUserAchievementWeekly userAchievementWeekly)
        {
            Update(userAchievementWeekly);
        }
        public UserAchievement(int AchievementId, bool IsClear, bool IsReceive, int BaseCount, int TransitionValue, string UpdatedAt)
        {
            Update(AchievementId, IsClear, IsReceive, BaseCount, TransitionValue, UpdatedAt);
        }
        public int AchievementId { get; private set; }
        public bool IsClear { get; private set; }
        public bool IsReceive { get; private set; }
        public int BaseCount { get; private set; }
        public int TransitionValue { get; private set; }
        public string UpdatedAt { get; private set; }
        public void Update(TUserAchievement userAchievement)
        {
            // The server flags are ints: only 1 becomes true, so 0, 2 or any other value becomes
            // false.
            Update(userAchievement.AchievementId, userAchievement.ClearFlag == 1, userAchievement.ReceiveFlag == 1, userAchievement.BaseCount, userAchievement.TransitionValue, userAchievement.UpdatedAt);
        }
        public void Update(TUserAchievementDaily userAchievementDaily)
        {
            Update(userAchievementDaily.AchievementId, userAchievementDaily.ClearFlag == 1, userAchievementDaily.ReceiveFlag == 1, userAchievementDaily.BaseCount, userAchievementDaily.TransitionValue, userAchievementDaily.UpdatedAt);
        }
        public void Update(TUserAchievementWeekly userAchievementWeekly)
        {
            Update(userAchievementWeekly.AchievementId, userAchievementWeekly.ClearFlag == 1, userAchievementWeekly.ReceiveFlag == 1, userAchievementWeekly.BaseCount, userAchievementWeekly.TransitionValue, userAchievementWeekly.UpdatedAt);
        }
        /// <summary>
        /// Assigns the values as given, with no range checks; UpdatedAt stays the raw string from
        /// the record.
        /// </summary>
        public void Update(int AchievementId, bool IsClear, bool IsReceive, int BaseCount, int TransitionValue, string UpdatedAt)
        {
            this.AchievementId = AchievementId;
            this.IsClear = IsClear;
            this.IsReceive = IsReceive;
            this.BaseCount = BaseCount;
            this.TransitionValue = TransitionValue;
            this.UpdatedAt = UpdatedAt;
        }
    }

    /// <summary>
    /// One counter per ConditionId and ConditionDetailId pair, taken from the achievement list
    /// response.
    /// </summary>
    public class UserAchievementCount
    {
        public UserAchievementCount(UserConditionCount userConditionCount)
        {
            Update(userConditionCount);
        }

        public int ConditionId { get; private set; }
        public int ConditionDetailId { get; private set; }
        public int Count { get; private set; }
        public void Update(UserConditionCount userConditionCount)
        {
            Update(userConditionCount.ConditionId, userConditionCount.ConditionDetailId, userConditionCount.Count);
        }
        /// <summary>
        /// Replaces all three values at once, so a partial update isn't possible.
        /// </summary>
        public void Update(int ConditionId, int ConditionDetailId, int Count)
        {
            this.ConditionId = ConditionId;
            this.ConditionDetailId = ConditionDetailId;
            this.Count = Count;
        }
    }
}
