// クエストボタン一つ分の情報 (QuestList が種類ごとの DTO から受け取る)
namespace Jallalio.Home.QuestSelect.Model
{
    /// <summary>
    /// Declares getters only, so consumers read a quest's state and cannot change it through this
    /// interface.
    /// </summary>
    public interface IQuestDTO
    {
        int QuestId { get; }
        Master.Quest mQuest { get; }
        bool IsNew { get; }
        bool IsClear { get; }
        bool IsRelease { get; }
        bool IsView { get; }
        string UnreleasedReason { get; }
    }
}
