// A unit's Spine animator states; EnumsExtension.GetString names the animator state each plays.
namespace Jallalio.Quest
{
    public enum SpineAnimatorState
    {
        Idle,
        Damage,
        Down,
        Win,
        Run,
        Jump,
        Wire,
        DisguiseStart,
        DisguiseLoop,
        ReleaseStart,
        ReleaseLoop,
        BattleIdle,
        BattleDamage,
        BattleAttack,
        BattleBuff,
    }
}
