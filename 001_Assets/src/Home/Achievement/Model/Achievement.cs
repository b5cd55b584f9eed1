/*
 * Builds the view model of one achievement from its master record and the user's progress record.
 * The constructor gathers everything once: description, current and target counts, transition,
 * rewards, the active period and a countdown observable. Later reads are plain property gets.
 * Daily and weekly categories take their period from the user's UpdatedAt, and other categories
 * take it from the master start and end.
 */
using System;
using System.Linq;
using Jallalio.Master;

namespace Jallalio.Home.Achievement.Model {
    public class Achievement {
        public Achievement (int achievementId, IUserAchievement userAchievement) {
            mAchievement = Jallalio.Master.Achievement.Get (achievementId);
            Description = AchievementDescriptionGenerator.Instance.SetUp (mAchievement).Generate ();

            // A missing count record means no progress yet, so it counts as zero.
            var count = LocalUser.Instance.UserAchievementList.GetUserAchievementCount (mAchievement.condition_id, mAchievement.condition_detail_id);
            CurrentCount = (count != null) ? count.Count : 0;
            BaseCount = userAchievement.BaseCount;
            // Clamps progress, e.g. 12 of 10 becomes 10. A cleared achievement always shows full,
            // even when its counter is lower.
            if (CurrentCount > BaseCount || userAchievement.IsClear) {
                CurrentCount = BaseCount;
            }

            var achievementCondition = AchievementCondition.Get (mAchievement.condition_id);
            TransitionType = (TransitionType) achievementCondition.transition_id;
            TransitionValue = userAchievement.TransitionValue;

            IsClear = userAchievement.IsClear;
            IsReceive = userAchievement.IsReceive;
            Rewards = AchievementReward.Gets (mAchievement.id)
                .Select (m => new ResourcePair () {
                    resource_type = (ResourceType) m.resource_type,
                        resource_id = m.resource_id,
                        resource_value_id = m.resource_value_id,
                        amount = m.amount
                }).ToArray ();

            // Parsed with DateTime.Parse, so a string it cannot read throws here.
            UpdatedAt = DateTime.Parse (userAchievement.UpdatedAt);
            if (Category == CategoryType.Daily) {
                StartAt = GetDailyStartDate (UpdatedAt);
                EndAt = GetDailyEndDate (UpdatedAt);
            } else if (Category == CategoryType.Weekly) {
                StartAt = GetWeeklyStartDate (UpdatedAt);
                EndAt = GetWeeklyEndDate (UpdatedAt);
            } else {
                StartAt = mAchievement.start_at;
                EndAt = mAchievement.end_at;
            }

            if (EndAt.HasValue) {
                // The remaining seconds are measured once, at construction, and truncated to int;
                // an end already in the past gives a negative value.
                EndTimer = TimeEx.CreateTimer ((int) (EndAt.Value - TimeEx.NowDateTime ()).TotalSeconds);
            } else {
                // Never emits or completes, so an achievement without an end never expires.
                EndTimer = UniRx.Observable.Never<int> ();
            }
        }

        public int AchievementId {
            get {
                return mAchievement.id;
            }
        }

        public CategoryType Category {
            get {
                return (CategoryType) mAchievement.category;
            }
        }

        public DateTime? StartAt { get; private set; }

        public DateTime? EndAt { get; private set; }

        public string Description { get; private set; }

        public int CurrentCount { get; private set; }

        public int BaseCount { get; private set; }

        public bool IsClear { get; private set; }

        public bool IsReceive { get; private set; }

        public DateTime UpdatedAt { get; private set; }

        public ResourcePair[] Rewards { get; private set; }

        public TransitionType TransitionType { get; private set; }

        public int TransitionValue { get; private set; }

        public Jallalio.Master.Achievement mAchievement { get; private set; }

        public IObservable<int> EndTimer { get; private set; }

        /// <summary>
        /// Half-open check [start, end), where a missing bound is left open; a time equal to EndAt
        /// already counts as outside.
        /// </summary>
        public bool IsWithinPeriod (DateTime targetTime) {
            if (!StartAt.HasValue && !EndAt.HasValue) {
                return true;
            }

            DateTime start = default (DateTime);
            if (!StartAt.HasValue) {
                start = DateTime.MinValue;
            } else {
                start = StartAt.Value;
            }

            DateTime end = default (DateTime);
            if (!EndAt.HasValue) {
                end = DateTime.MaxValue;
            } else {
                end = EndAt.Value;
            }

            return start <= targetTime && targetTime < end;
        }

        private DateTime GetDailyStartDate (DateTime updatedAt) {
            return updatedAt.Date;
        }

        /// <summary>
        /// The next midnight, which is the exclusive end of the daily window.
        /// </summary>
        private DateTime GetDailyEndDate (DateTime updatedAt) {
            return updatedAt.AddDays (1).Date;
        }

        private DateTime GetWeeklyStartDate (DateTime updatedAt) {
            if (updatedAt.DayOfWeek == DayOfWeek.Monday) {
                return updatedAt.Date;
            }

            // Steps back to the Monday on or before the date: Wednesday (3) gives (7-3)%7-6 = -2,
            // and Sunday (0) gives 0-6 = -6.
            var seed = (6 - (int) updatedAt.DayOfWeek + 1) % 7 - 6;
            DateTime startDate = updatedAt.Date.AddDays (seed);
            return startDate.Date;
        }

        private DateTime GetWeeklyEndDate (DateTime updatedAt) {
            // Returns midnight of the next Monday, the exclusive end: Wednesday (3) adds 4+1 = 5
            // days, Sunday (0) adds 1, and Monday adds 7.
            return updatedAt.AddDays ((6 - (int) updatedAt.DayOfWeek + 1) % 7 + 1).Date;
        }
    }
}
