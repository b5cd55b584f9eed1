/*
 * Holds the state of the daily quest page: the event id and the quests built for it. Each
 * DayOfWeekQuestDTO carries one quest's progress flags and its daily mission row, and looks up its
 * quest master data on first use.
 */
using System;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class DayOfWeekQuestSelectPageModel : IDisposable
    {
        public int EventId { get; set; }
        public DayOfWeekQuestDTO[] DayOfWeekQuestModels { get; set; }

        public void Dispose()
        {
        }
    }

    public class DayOfWeekQuestDTO : IQuestDTO
    {
        private Master.Quest _mQuest;

        public int QuestId { get; set; }
        public Master.Quest mQuest
        {
            get
            {
                // The lookup runs once and is then cached, so QuestId must be set before the first
                // read; changing it later keeps the old quest.
                if (_mQuest == null) _mQuest = Master.Quest.Get(this.QuestId);
                return _mQuest;
            }
        }

        public EventDailyMission mEventDailyMission { get; set; }

        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        public bool[] Stars { get; set; }
        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public string UnreleasedReason { get; set; }

        /// <summary>
        /// Always empty, so no story title is shown for these quests.
        /// </summary>
        public string StoryTitle { get { return string.Empty; } }
    }
}
