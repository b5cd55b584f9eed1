// Why a sneaking wave failed, as quest_adv.situation_val_2 names it.
namespace Jallalio.Quest
{
    public enum SneakingFailedType
    {
        NORMAL = 1,
        TIME_OVER = 2,
    }
}
