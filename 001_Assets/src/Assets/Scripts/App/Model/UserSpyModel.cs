/*
 * Joins a user's spy assignment row with the spy master record and its rewards. The constructor
 * copies the master text, rarity, base duration and period, builds the reward array, and then
 * calls Update. Update refreshes the unit, state and flag fields and recomputes the duration. When
 * the row has the subscription flag set, the master duration is divided by a factor taken from the
 * local user's subscription master. EndTime is then StartTime plus that adjusted duration.
 */
using System;
using Jallalio.Master;
using Spy.Common;
using System.Linq;
using UnityEngine;

namespace Jallalio.Model
{
    public class UserSpyModel : IDisposable
    {
        //model
        public int SpyID { get; private set; }
        public int UserSpyID { get; private set; }
        public int IsLock { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public int UnitExp { get; private set; }
        public int Rare { get; private set; }
        public int Time { get; private set; }
        public ResourcePair[] Rewards { get; private set; }
        public string StartAt { get; private set; }
        public string EndAt { get; private set; }
        /// <summary>
        /// Parses EndAt on every read; DateTime.Parse throws if EndAt is null or not a recognisable
        /// date.
        /// </summary>
        public string DisplayEndAt { get { return DateTime.Parse(EndAt).ToString("yyyy/MM/dd HH:mm:ss"); } }

        //user
        public int State { get; private set; }
        public int UnitID { get; private set; }
        public int SubUnitID { get; private set; }
        public int StartTime { get; private set; }
        public int EndTime { get; private set; }
        public bool IsForceClear { get; private set; }
        public bool IsSubscription { get; private set; }

        public UserSpyModel(TUserSpy t_user_spy)
        {
            UserSpyID = t_user_spy.UserSpyId;
            SpyID = t_user_spy.SpyId;

            var spy = Jallalio.Master.Spy.Get(SpyID);
            var spy_rewards = SpyReward.Get(SpyID);
            Title = spy.title;
            Description = spy.description;
            UnitExp = spy.unit_exp;
            Rare = spy.rare_flg;
            Time = spy.time;
            StartAt = spy.start_at;
            EndAt = spy.end_at;
            IsSubscription = t_user_spy.SubscriptionFlag == 1;

            int count = spy_rewards.Count;
            Rewards = new ResourcePair[count];
            // Fills Rewards in ascending reward.order, so index 0 holds the reward with the lowest
            // order value.
            spy_rewards.Values.OrderBy(reward => reward.order).ForEachWithIncr((i, r) =>
            {
                Rewards[i] = new ResourcePair((ResourceType)r.resource_type, r.resource_id, r.amount_max, 0);
            });

            // Update must run last because EndTime depends on the Time value that Update
            // recomputes.
            Update(t_user_spy);
        }

        public void Update(TUserSpy t_user_spy)
        {
            var spy = Jallalio.Master.Spy.Get(SpyID);

            // Time is reloaded from the master on every Update, so the subscription reduction
            // always starts from the base duration and never compounds over repeated calls.
            Time = spy.time;
            UnitID = t_user_spy.UnitId;
            SubUnitID = t_user_spy.SubUnitId;
            State = t_user_spy.State;
            IsForceClear = t_user_spy.IsForceClear == 1;
            IsSubscription = t_user_spy.SubscriptionFlag == 1;

            if (IsSubscription)
            {
                // If the subscription master is not found, Time stays at the master duration.
                var subscription = Subscription.Get(LocalUser.Instance.UserSubscription.subscriptionId);
                if (subscription != null)
                {
                    var x = subscription.value_2 / 100;
                    // For example, a value_2 of 200 gives a factor of 2, so a 3600-second spy
                    // becomes FloorToInt(3600 / 2f) = 1800.
                    Time = Mathf.FloorToInt(Time / (float)x);
                }
            }

            StartTime = t_user_spy.StartTime;
            // EndTime uses the same units as StartTime and Time.
            EndTime = StartTime + Time;
        }

        public void Dispose()
        {
        }
    }
}
