/*
 * Holds one event-map quest's display data for the quest list through the IQuestDTO interface. It
 * is a struct of plain flag properties that the caller fills in. mQuest fetches the master quest
 * on demand, and StoryTitle reads its title from the event-map quest entry.
 */
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public struct EventQuestDTO : IQuestDTO
    {
        int _questId;
        Master.Quest _mQuest;
        EventMapQuest _mEventMapQuest;
        bool _isNew;
        bool _isClear;
        bool _isComplete;
        bool[] _stars;
        bool _isRelease;
        bool _isView;
        string _unreleasedReason;

        public int QuestId
        {
            get { return _questId; }
            set { _questId = value; }
        }

        public Master.Quest mQuest
        {
            // On a read while _mQuest is still null, looks up the master quest for QuestId and
            // stores it in _mQuest.
            get
            {
                if (_mQuest == null)
                {
                    _mQuest = Master.Quest.Get(QuestId);
                }

                return _mQuest;
            }
        }

        public EventMapQuest mEventMapQuest
        {
            get { return _mEventMapQuest; }
            set { _mEventMapQuest = value; }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set { _isNew = value; }
        }

        public bool IsClear
        {
            get { return _isClear; }
            set { _isClear = value; }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }

        public bool[] Stars
        {
            get { return _stars; }
            set { _stars = value; }
        }

        public bool IsRelease
        {
            get { return _isRelease; }
            set { _isRelease = value; }
        }

        public bool IsView
        {
            get { return _isView; }
            set { _isView = value; }
        }

        public string UnreleasedReason
        {
            get { return _unreleasedReason; }
            set { _unreleasedReason = value; }
        }

        /// <summary>
        /// Depends on mEventMapQuest having been assigned before it is read.
        /// </summary>
        public string StoryTitle
        {
            get { return mEventMapQuest.title; }
        }
    }
}
