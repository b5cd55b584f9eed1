/*
 * Holds the page state: the unit id, the back-from-quest flag and the built quest list. It also
 * defines the per-quest DTO that the page fills in Open. Both types load their master record on
 * first access and cache it.
 */
using System;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.CharacterQuest.Model {
    public class CharacterQuestQuestSelectPageModel : IDisposable{
        public int UnitId { get; set; }
        
        private Unit _mUnit;
        public Unit mUnit {
            // The unit is fetched on the first read and then cached, so changing UnitId afterwards
            // does not change mUnit.
            get { return _mUnit ?? (_mUnit = Unit.Get(UnitId)); }
        }
        public bool BackFromQuestScene { get; set; }
        public CharacterQuestDTO[] QuestModels { get; set; }
        
        public void Dispose() {
        }
    }

    /// <summary>
    /// A per-quest snapshot of progress and display fields, built in Open and passed to the quest
    /// list as IQuestDTO.
    /// </summary>
    public struct CharacterQuestDTO : IQuestDTO {
        public int QuestId { get; set; }

        private Master.Quest _mQuest;
        public Master.Quest mQuest {
            get { return _mQuest ?? (_mQuest = Master.Quest.Get(QuestId)); }
        }
        
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        public bool[] Stars { get; set; }
        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public string UnreleasedReason { get; set; }
        public string StoryTitle { get; set; }
        public int Difficulty { get; set; }
        public int QuestNum { get; set; }
        //　ページングした時の並び順
        public int Order { get; set; }
    }
}
