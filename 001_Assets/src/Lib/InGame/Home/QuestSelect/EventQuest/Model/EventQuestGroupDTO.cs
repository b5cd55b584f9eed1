/*
 * Carries one event master row plus the flags the select page derives from it; the page sets
 * IsView and IsRelease from the same open check.
 */
namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class EventQuestGroupDTO : IQuestGroupDTO
    {
        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        public int EventId { get; set; }
        
        public Master.Event mEvent { get; set; }
    }
}
