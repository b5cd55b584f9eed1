/*
 * Keeps per-event state that several pages share, in a dictionary keyed by event id. Get creates
 * an entry on first access, so callers never need to check whether it exists.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class EventQuestSharedModel : IDisposable
    {
        Dictionary<int, EventQuest> data = new Dictionary<int, EventQuest> ();

        public EventQuest Get(int eventId) {
            if (!data.ContainsKey (eventId)) {
                // Repeated calls with the same id return this same instance.
                data.Add (eventId, new EventQuest());
            }
            return data [eventId];
        }

        public void Dispose() {
            // Disposes each entry's item-used list; the dictionary itself keeps its entries.
            data.Values.ForEach(e => e.Dispose());
        }

        public class EventQuest : IDisposable
        {
            public UserItemUsedList UserItemUsedList = new UserItemUsedList();
            public bool ExistsNewClearEventAchievement { get; set; }

            public void Dispose() {
                UserItemUsedList.Dispose();
            }
        }
    }
}
