/*
 * Holds the state of a mini event quest page: the event id and the visible quest DTOs that the
 * page builds. Each DTO carries one mission's progress flags for the shared quest list.
 */
using System;

using UniRx;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class MiniEventQuestSelectPageModel : IDisposable
    {
        public MiniEventQuestSelectPageModel()
        {
        }

        public int EventId { get; set; }
        public MiniEventQuestDTO[] MiniEventQuestModels { get; set; }

        public void Dispose()
        {
        }
    }

    public class MiniEventQuestDTO : Home.QuestSelect.Model.IQuestDTO
    {
        private Master.Quest _mQuest;
        public Master.Quest mQuest
        {
            get
            {
                // The quest master row is fetched on first access and cached; a null result is
                // fetched again on the next access.
                if (_mQuest == null)
                {
                    _mQuest = Master.Quest.Get(QuestId);
                }
                return _mQuest;
            }
        }

        public Master.EventMiniMission mEventMiniMission { get; set; }

        public int QuestId { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        public bool[] Stars { get; set; }
        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public string UnreleasedReason { get; set; }
        /// <summary>
        /// Reads the mission title, so mEventMiniMission must be set first.
        /// </summary>
        public string StoryTitle { get { return mEventMiniMission.title; } }
    }
}
