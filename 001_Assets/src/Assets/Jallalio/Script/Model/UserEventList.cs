/*
 * Keeps each event's current points and best points keyed by event id, and notifies subscribers
 * through OnUpdate. Both Update overloads go through UpdateCore, which updates or adds the entry
 * and then emits one notification per row, so a batch of n rows fires n times. The getters return
 * 0 for an event that has not been received. Dispose releases the notification subject.
 */
using System;
using System.Collections.Generic;
using Spy.Common;
using UniRx;

namespace Jallalio.Model
{
    /// <summary>
    /// ユーザーイベント一覧のクライアント側管理クラス
    /// </summary>
    public class UserEventList : IDisposable
    {
        class UserEvent
        {
            public int EventId { get; private set; }

            public int Point { get; private set; }

            public int MaxPoint { get; private set; }

            public UserEvent(TUserEvent userEvent)
            {
                Update(userEvent);
            }

            /// <summary>
            /// Builds an entry with zero points for an event id without a server row.
            /// </summary>
            public UserEvent(int eventId)
            {
                this.EventId = eventId;
                this.Point = 0;
                this.MaxPoint = 0;
            }

            public void Update(TUserEvent userEvent)
            {
                this.EventId = userEvent.EventId;
                this.Point = userEvent.Point;
                this.MaxPoint = userEvent.MaxPoint;
            }
        }

        /// <summary>
        /// Carries no data, so subscribers read the new values back through the getters.
        /// </summary>
        Subject<Unit> _onUpdate = new Subject<Unit>();
        /// <summary>
        /// 更新時に発火するイベント
        /// </summary>
        public IObservable<Unit> OnUpdate
        {
            get { return _onUpdate; }
        }

        Dictionary<int, UserEvent> models = new Dictionary<int, UserEvent>();

        public void Update(IEnumerable<TUserEvent> t_user_event_list)
        {
            // Each row goes straight to UpdateCore; only the single-row overload checks for null.
            t_user_event_list.ForEach(t => UpdateCore(t));
        }

        public void Update(TUserEvent t_user_event)
        {
            // A null row is ignored and fires no notification.
            if (t_user_event == null)
            {
                return;
            }

            UpdateCore(t_user_event);
        }

        /// <summary>
        /// イベントの情報をアップデートします
        /// </summary>
        void UpdateCore(TUserEvent t_user_event)
        {
            if (models.ContainsKey(t_user_event.EventId))
            {
                models[t_user_event.EventId].Update(t_user_event);
            }
            else
            {
                models.Add(t_user_event.EventId, new UserEvent(t_user_event));
            }

            // Fires after every row, even when the values did not change.
            _onUpdate.OnNext(Unit.Default);
        }

        /// <summary>
        /// イベントポイントを返す
        /// </summary>
        public int GetEventPoint(int eventId)
        {
            // An unknown event id yields 0 instead of throwing on the dictionary lookup.
            if (!models.ContainsKey(eventId))
            {
                return 0;
            }

            return models[eventId].Point;
        }

        /// <summary>
        /// イベントの最高スコアを返す
        /// </summary>
        public int GetEventMaxPoint(int eventId)
        {
            if (!models.ContainsKey(eventId))
            {
                return 0;
            }

            return models[eventId].MaxPoint;
        }

        public void Dispose()
        {
            // Only the subject is released; the dictionary holds plain data.
            _onUpdate.DisposeSafe();
        }
    }
}
