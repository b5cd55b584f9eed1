// スコア条件の種類 (マスタ QuestScore.score_category の値, ScoreEvent.GetScorePoint の switch 順)
namespace Jallalio.Quest
{
    public enum ScoreCategory
    {
        /// <summary>
        /// Starting at 1 lets values equal score_category directly, running up to CharacterInDeck
        /// at 24. default(ScoreCategory) is 0, which is not a named member.
        /// </summary>
        ClearTime = 1,
        WarningLv,
        QuestMissionCountMoreThan,
        NoSupportUnit,
        DesignationPair,
        UnitInDeck,
        TargetItemUse,
        GimmickSuccessUseItem,
        ActiveSkillCount,
        JallalioActionCount,
        JallalioBurstCount,
        NotUseJallalioActionAndBurst,
        UnitUseJallalioActionOrBurst,
        GimmickNoneFailed,
        NoneStatusAilmentByGimmick,
        TargetEnemyKill,
        KillAtSameTime,
        NoDead,
        NoDamage,
        TotalDamageLessThan,
        NoContinue,
        UseContinue,
        WarningLvLessThan,
        CharacterInDeck,
    }
}
