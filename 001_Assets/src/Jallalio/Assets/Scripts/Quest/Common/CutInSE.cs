// The jingle a cut-in plays; EnumsExtension.GetCueName names its cue.
namespace Jallalio.Quest
{
    public enum CutInSE
    {
        None,
        QuestStart,
        QuestFailed,
        BossAppears,
        UniqueBossAppears,
        GimmickFailedBattle,
        SkillCutIn,
        SkillCutInAwake,
    }
}
