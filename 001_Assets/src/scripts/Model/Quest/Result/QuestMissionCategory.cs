// クエストミッションの種類 (マスタ QuestMission.mission_category の値, QuestMissionCalculator.IsSuccess の switch 順)
namespace Jallalio.Quest.Result
{
    public enum QuestMissionCategory
    {
        NoDead = 1,
        ClearTime,
        BattleCount,
        GimmickNoFailed,
        NoContinue,
        UseActiveSkill,
        UseJallalioAction,
        UseJallalioBurst,
        NoItem,
    }
}
