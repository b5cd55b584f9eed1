// クエストをまとめる単位 (章・ストーリー・イベント・ユニット・マップの場所) の情報
namespace Jallalio.Home.QuestSelect
{
    /// <summary>
    /// Read-only flags; the interface ties no rule between release, view, new, clear and complete.
    /// </summary>
    public interface IQuestGroupDTO
    {
        bool IsRelease { get; }
        bool IsView { get; }
        bool IsNew { get; }
        bool IsClear { get; }
        bool IsComplete { get; }
    }
}
