/*
 * Holds the state of one sub-quest chapter page: the ids and flags taken from the navigation data,
 * plus one SubQuestDTO per mission with the progress flags worked out when the page opens.
 */
using System;
using Jallalio.Master;
using Jallalio.Home.QuestSelect.Model;

namespace Jallalio.Home.QuestSelect.SubQuest.Model
{
    public class SubQuestQuestSelectPageModel : IDisposable
    {
        public int SubQuestId { get; set; }

        public int ChapterId { get; set; }

        public bool BackFromQuestScene { get; set; }
        public bool IsNew { get; set; }

        /// <summary>
        /// Holds every mission of the chapter, sorted by descending mission order; the list view
        /// receives only the entries with IsView set.
        /// </summary>
        public SubQuestDTO[] QuestDTOs;

        public void Dispose()
        {
        }
    }

    public struct SubQuestDTO : IQuestDTO
    {
        public int QuestId { get; set; }

        public SubquestMission mSubquestMission;
        Master.Quest _mQuest;
        /// <summary>
        /// Loads the master quest on first read and caches it in the field; because this is a
        /// struct, each copy keeps its own cache.
        /// </summary>
        public Master.Quest mQuest
        {
            get
            {
                if (_mQuest == null)
                {
                    _mQuest = Master.Quest.Get(QuestId);
                }
                return _mQuest;
            }
        }

        public bool IsNew { get; set; }

        public bool IsClear { get; set; }

        public bool IsComplete { get; set; }

        public bool[] Stars { get; set; }

        public bool IsRelease { get; set; }

        public bool IsView { get; set; }

        public string UnreleasedReason { get; set; }

        public string StoryTitle { get { return mSubquestMission.title; } }
    }
}
