// What a sneaking wave's gimmick failure does (quest_gimmick_detail.effect_value_1; 1 spawns the battle of effect_value_2).
namespace Jallalio.Quest
{
    public enum WaveGimmickFailedType
    {
        GO_TO_BATTLE = 1,
        STATUS_EFFECT_APPLY = 2,
    }
}
