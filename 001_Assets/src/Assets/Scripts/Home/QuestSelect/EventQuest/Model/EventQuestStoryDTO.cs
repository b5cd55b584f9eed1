/*
 * Mutable struct that carries the state of one event story quest for quest selection: the quest
 * id, the linked EventAdv record, the flags, the unreleased reason and the display order. The
 * Quest master is looked up from QuestId on the first read of mQuest and kept in the struct.
 * StoryTitle reads straight from mEventADV, so that record must be assigned before the title is
 * read. Because this is a struct, each copy holds its own flags and cached quest. Changing a copy
 * taken from a collection leaves the stored element unchanged.
 */
using System.Diagnostics;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    /// <summary>
    /// DTO for Event EpisodeQuest
    /// </summary>
    public struct EventQuestStoryDTO : IQuestDTO
    {
                
        /// <summary>
        /// Backing fields are hidden from debugger views so that only the matching property shows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _QuestId;
        public int QuestId { get { return _QuestId; } set { _QuestId = value; } }
        
        private Jallalio.Master.Quest _mQuest;
        public Master.Quest mQuest
        {
            get
            {
                // The cache is filled once. Setting QuestId after the first read does not refresh
                // it.
                if (_mQuest == null)
                {
                    _mQuest = Master.Quest.Get(QuestId);
                }
                return _mQuest;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventAdv _mEventADV;
        public EventAdv mEventADV { get { return _mEventADV; } set { _mEventADV = value; } }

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
        /// The title is not cached and depends on whatever mEventADV holds at read time.
        /// </summary>
        public string StoryTitle { get { return mEventADV.title; } }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _Order;
        /// <summary>
        /// Set by the caller. Nothing in this struct sorts by it.
        /// </summary>
        public int Order { get { return _Order; } set { _Order = value; } }
    }
}
