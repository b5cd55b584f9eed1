/*
 * Collects the master data for one event, looked up once by event id in the constructor, together
 * with the page's scroll position and story DTOs.
 */
using System;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class EventQuestStoryPageModel : IDisposable
    {
        public EventQuestStoryPageModel(int eventId) {
            this.EventId = eventId;
            // The event, map and shop master records are all fetched here, so later reads don't
            // repeat the lookups.
            this.mEvent = Jallalio.Master.Event.Get (eventId);
            this.mEventMap = EventMap.Get (eventId);
            this.mEventShop = EventShop.Get (eventId);
        }

        public int EventId { get; private set; }

        public Jallalio.Master.Event mEvent { get; private set; }

        public EventMap mEventMap { get; private set; }

        public EventShop mEventShop { get; private set; }

        public Vector2 BgMapScrollPos { get; set; }

        /// <summary>
        /// Filled by the story page's Open, sorted by descending Order.
        /// </summary>
        public EventQuestStoryDTO[] EventQuestStoryModels { get; set; }

        public void Dispose() {
        }
    }
}
