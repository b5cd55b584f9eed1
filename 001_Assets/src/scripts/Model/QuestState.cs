// The Quest scene's states, which the presenters' transitions compare with QuestModel.CurrentState.
namespace Jallalio.Quest
{
    public enum QuestState
    {
        QuestStart,
        ToNextWave,
        WaveStart,
        SneakingStart,
        SneakingSuccess,
        SneakingFailed,
        BattleStart,
        BattleFlow,
        BattleAction,
        BattleWin,
        BranchStart,
        WaveEnd,
        QuestClear,
        Result,
    }
}
