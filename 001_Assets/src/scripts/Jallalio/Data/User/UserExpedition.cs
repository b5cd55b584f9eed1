/*
 * Keeps the user's expedition spies and playing slots in step with server rows. The list Update
 * merges each spy row into UserSpyList, optionally drops spies absent from the batch, then merges
 * the slot rows into UserSpyPlayingList. Only after both merges does it recompute each slot's hold
 * state and the list of units used by held spies, because both steps read the merged spy data. The
 * count pair is set on its own through the two-int Update and is not touched by the list merge.
 */
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Jallalio.Home.Expedition;
using Jallalio.Model;

namespace Jallalio
{
    public class UserExpedition
    {
        /// <summary>
        /// Spy records keyed by UserSpyId; the single-row Update creates an entry or updates the
        /// existing one in place.
        /// </summary>
        public Dictionary<int, UserSpyModel> UserSpyList { get; private set; } = new Dictionary<int, UserSpyModel>();

        /// <summary>
        /// Playing slots keyed by Idx, which UpdatePlaying also casts to ExpeditionSpyIndex to get
        /// the slot's unlock state.
        /// </summary>
        public Dictionary<int, UserSpyPlayingModel> UserSpyPlayingList { get; private set; } = new Dictionary<int, UserSpyPlayingModel>();

        public UserExpedition()
        {
        }

        /// <summary>
        /// Stays null until the first list Update, then holds the distinct nonzero unit ids of held
        /// spies.
        /// </summary>
        public List<int> SpyUnitIdList { get; private set; }

        public int CurrentCount { get; private set; }

        public int MaxCount { get; private set; }

        /// <summary>
        /// With isRemove false, spies missing from this batch stay in UserSpyList.
        /// </summary>
        public void Update(IEnumerable<TUserSpy> t_user_spy_list, IEnumerable<TUserSpyPlaying> t_user_spy_playing_list, bool isRemove = true)
        {
            t_user_spy_list.ForEach(t_user_spy => Update(t_user_spy));

            // Example: stored ids {1,2,3} and batch ids {2,3} put 1 in remove_id_list, so only spy
            // 1 is dropped; ids are gathered first and removed afterwards.
            if(isRemove == true)
            {
                var update_id_list = t_user_spy_list.Select(t_user_spy => t_user_spy.UserSpyId);
                var remove_id_list = new List<int>();

                UserSpyList.ForEach(userSpy =>
                {
                    if (!update_id_list.Contains(userSpy.Key)) remove_id_list.Add(userSpy.Key);
                });

                if (!remove_id_list.IsNullOrNotAny()) remove_id_list.ForEach(remove_id => UserSpyList.Remove(remove_id));
            }

            // Slot entries are only added or updated here and are never removed.
            t_user_spy_playing_list.ForEach(t_user_spy_playing => Update(t_user_spy_playing));

            UpdatePlaying();

            UpdateSpyUnitIdList();
        }

        public void Update(int current_count, int max_count)
        {
            CurrentCount = current_count;
            MaxCount = max_count;
        }

        void Update(TUserSpy t_user_spy)
        {
            UserSpyModel userSpy = null;
            UserSpyList.TryGetValue(t_user_spy.UserSpyId, out userSpy);

            if (userSpy != null)
            {
                userSpy.Update(t_user_spy);
            }
            else
            {
                userSpy = new UserSpyModel(t_user_spy);
                UserSpyList.Add(userSpy.UserSpyID, userSpy);
            }
        }

        void Update(TUserSpyPlaying t_user_spy_playing)
        {
            UserSpyPlayingModel userSpyPlaying = null;
            UserSpyPlayingList.TryGetValue(t_user_spy_playing.Idx, out userSpyPlaying);

            if (userSpyPlaying != null)
            {
                userSpyPlaying.Update(t_user_spy_playing);
            }
            else
            {
                userSpyPlaying = new UserSpyPlayingModel(t_user_spy_playing);
                UserSpyPlayingList.Add(t_user_spy_playing.Idx, userSpyPlaying);
            }
        }

        /// <summary>
        /// Each slot gets the times of a held spy with the same UserSpyID; a slot without one is
        /// marked not held, with its unlock flag taken from its index.
        /// </summary>
        void UpdatePlaying()
        {
            var isHoldList = UserSpyList.Values.Where(offer => ExpeditionUtility.IsHold((ExpeditionState)(offer.State)));

            // With no held spy at all, every slot is reset to not held.
            if (isHoldList.IsNullOrNotAny())
            {
                UserSpyPlayingList.ForEach(kvp =>
                {
                    var index = kvp.Key;
                    var model = kvp.Value;
                    SetSpyModel(model, ExpeditionUtility.IsUnlock((ExpeditionSpyIndex)(index)));
                });
            }
            else
            {
                UserSpyPlayingList.ForEach(kvp =>
                {
                    var index = kvp.Key;
                    var model = kvp.Value;

                    var holdList = isHoldList.Where(hold => hold.UserSpyID == model.UserSpyID);

                    if (holdList.IsNullOrNotAny())
                    {
                        SetSpyModel(model, ExpeditionUtility.IsUnlock((ExpeditionSpyIndex)(index)));
                    }
                    else
                    {
                        // If several held spies share the slot's UserSpyID, the first one in the
                        // dictionary's order is used.
                        var userSpy = holdList.First();
                        SetSpyModel(model, userSpy.SpyID, userSpy.Time, userSpy.StartTime, userSpy.EndTime, userSpy.IsForceClear);
                    }
                });
            }
        }

        /// <summary>
        /// Hold is tested here by comparing State with ExpeditionState.HOLD directly, not through
        /// ExpeditionUtility.IsHold.
        /// </summary>
        void UpdateSpyUnitIdList()
        {
            // Example: held spies with units (5,0) and (5,7) give [5,7], since zeros are dropped
            // and duplicates merged.
            try
            {
                //自分が入っている編成で使われているユニットと、その特殊武器を抽出
                SpyUnitIdList = UserSpyList.Values
                                           .Where(spy => spy.State == (int)ExpeditionState.HOLD)
                                           .SelectMany(offer => new int[]{ offer.UnitID, offer.SubUnitID })
                                           .Where(id => id != 0)
                                           .Distinct()
                                           .ToList();
            }
            catch
            {
                SpyUnitIdList.Clear();
            }
        }

        void SetSpyModel(UserSpyPlayingModel model, bool isUnlock)
        {
            model.SetNotHold(isUnlock);
        }

        void SetSpyModel(UserSpyPlayingModel model, int spy_id, int time, int start_time, int end_time, bool isForceClear)
        {
            model.SetHold(spy_id, time, start_time, end_time, isForceClear);
        }
    }
}
