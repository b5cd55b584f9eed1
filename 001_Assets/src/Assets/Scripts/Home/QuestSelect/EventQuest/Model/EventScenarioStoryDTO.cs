/*
 * Mutable struct that carries the state of one event scenario quest for quest selection: the quest
 * id, the flags, the unreleased reason, the display order and an EventScenarioLockState. The Quest
 * master is looked up from QuestId on the first read and cached in the struct. The title is
 * fetched from ArchiveEventMission by quest id on every read. As a struct, each copy keeps its own
 * flags and cache, so a change made to a copy does not reach the original.
 */
using System.Diagnostics;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Home.ScenarioArchive;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public struct EventScenarioStoryDTO : IQuestDTO
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _QuestId;
        public int QuestId { get { return _QuestId; } set { _QuestId = value; } }
        
        private Master.Quest _mQuest;
        public Master.Quest mQuest
        {
            get
            {
                if (_mQuest == null)
                {
                    // Runs only while the cache is empty. Changing QuestId later does not replace
                    // an already cached quest.
                    _mQuest = Master.Quest.Get(QuestId);
                }
                return _mQuest;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsNew;
        public bool IsNew { get { return _IsNew; } set { _IsNew = value; } }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsClear;
        public bool IsClear { get { return _IsClear; } set { _IsClear = value; } }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsComplete;
        public bool IsComplete
        { get { return _IsComplete; } set { _IsComplete = value; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsRelease;
        public bool IsRelease { get { return _IsRelease; } set { _IsRelease = value; } }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsView;
        public bool IsView { get { return _IsView; } set { _IsView = value; } }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _UnreleasedReason;
        public string UnreleasedReason { get { return _UnreleasedReason; } set { _UnreleasedReason = value; } }
        
        /// <summary>
        /// Looked up on each access rather than stored, so it always reflects the current QuestId.
        /// </summary>
        public string StoryTitle { get { return ArchiveEventMission.GetByQuestId(QuestId).title; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _Order;
        public int Order { get { return _Order; } set { _Order = value; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventScenarioLockState _State;
        /// <summary>
        /// Lock state of the scenario, assigned by the caller alongside the release flags.
        /// </summary>
        public EventScenarioLockState State { get { return _State; } set { _State = value; } }
    }
}
