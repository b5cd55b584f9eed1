// The user's event points (TUserEvent) by event id, kept by LocalUser and read by the event quest pages.
using System;
using System.Collections.Generic;
using Spy.Common;
using UniRx;

namespace Jallalio.Model
{
    public class UserEventList : IDisposable
    {
        private Dictionary<int, TUserEvent> events = new Dictionary<int, TUserEvent>();
        private Subject<Unit> onUpdate = new Subject<Unit>();

        public IObservable<Unit> OnUpdate { get { return onUpdate; } }

        public void Update(IEnumerable<TUserEvent> t_user_event_list)
        {
            foreach (var t_user_event in t_user_event_list)
            {
                Update(t_user_event);
            }
        }

        public void Update(TUserEvent t_user_event)
        {
            events[t_user_event.EventId] = t_user_event;
            onUpdate.OnNext(Unit.Default);
        }

        public int GetEventPoint(int eventId)
        {
            return events.TryGetValue(eventId, out var t_user_event) ? t_user_event.Point : 0;
        }

        public int GetEventMaxPoint(int eventId)
        {
            return events.TryGetValue(eventId, out var t_user_event) ? t_user_event.MaxPoint : 0;
        }

        public void Dispose()
        {
            events.Clear();
        }
    }
}
