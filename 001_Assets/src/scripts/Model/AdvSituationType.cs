// When a quest_adv story insert plays, as quest_adv.situation_type numbers it.
namespace Jallalio.Quest.Model
{
    public enum AdvSituationType
    {
        MainQuest = 0,
        WaveStart = 1,
        BattleStart = 2,
        EnemyHp = 3,
        EnemyUseSkill = 4,
        BattleWin = 5,
        GimmickStart = 6,
        GimmickEnd = 7,
        QuestClear = 8,
    }
}
