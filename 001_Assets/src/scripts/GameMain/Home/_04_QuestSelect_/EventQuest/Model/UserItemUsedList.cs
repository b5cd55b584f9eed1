/*
 * Tracks how many items the user has used at each place of an event map, keyed by the pair of
 * event id and place id. Each Update overload feeds UpdateCore and then raises OnUpdate once, so
 * subscribers redraw after a whole batch rather than per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using TUserEventMapItemUsed = Spy.Eventmap.ResponseGet.Types.TUserEventMapItemUsed;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class UserItemUsedList : IDisposable
    {
        /// <summary>
        /// Holds at most one entry per event and place pair, because UpdateCore overwrites an
        /// existing match instead of adding another.
        /// </summary>
        List<UserItemUsed> models = new List<UserItemUsed> ();

        Subject<Unit> _onUpdate = new Subject<Unit> ();

        public IObservable<Unit> OnUpdate {
            get {
                return _onUpdate;
            }
        }

        /// <summary>
        /// Fires OnUpdate once after the whole batch, even when the batch is empty.
        /// </summary>
        public void Update(IEnumerable<TUserEventMapItemUsed> t_user_event_map_item_used_list) {
            t_user_event_map_item_used_list
                .ForEach(t => {  UpdateCore (t.EventId, t.PlaceId, t.Amount); });
            _onUpdate.OnNext(Unit.Default);
        }

        public void Update(TUserEventMapItemUsed t_user_event_map_item_used) {
            UpdateCore (
                t_user_event_map_item_used.EventId,
                t_user_event_map_item_used.PlaceId,
                t_user_event_map_item_used.Amount
            );
            _onUpdate.OnNext(Unit.Default);
        }

        /// <summary>
        /// Same as the other single-item overload, but for the use-item response type.
        /// </summary>
        public void Update(Spy.Eventmap.ResponseUseItem.Types.TUserEventMapItemUsed t_user_event_map_item_used) {
            UpdateCore (
                t_user_event_map_item_used.EventId,
                t_user_event_map_item_used.PlaceId,
                t_user_event_map_item_used.Amount
            );
            _onUpdate.OnNext(Unit.Default);
        }


        /// <summary>
        /// Linear search by both ids; an existing entry has its amount replaced, not added to. For
        /// example, amount 2 followed by amount 3 gives 3.
        /// </summary>
        void UpdateCore(int eventId, int placeId, int amount) {
            var target = models.FirstOrDefault (m => m.EventId == eventId && m.PlaceId == placeId);
            if (target == null) {
                models.Add(new UserItemUsed(eventId, placeId, amount));
            }else {
                target.Update (eventId, placeId, amount);
            }
        }

        /// <summary>
        /// False when no entry exists for the pair, or when the stored amount is zero or below.
        /// </summary>
        public bool IsUsed(int eventId, int placeId) {
            var model = models.FirstOrDefault (m => m.EventId == eventId && m.PlaceId == placeId);
            if (model == null) {
                return false;
            }

            return model.Amount > 0;
        }

        public void Dispose() {
            _onUpdate.Dispose ();
        }

        class UserItemUsed
        {
            public UserItemUsed(int eventId, int placeId, int amount) {
                Update (eventId, placeId, amount);
            }

            public int EventId { get; private set; }

            public int PlaceId { get; private set; }

            public int Amount { get; private set; }

            public void Update(int eventId, int placeId, int amount) {
                EventId = eventId;
                PlaceId = placeId;
                Amount = amount;
            }
        }
    }
}
