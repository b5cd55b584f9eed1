// How an effect's value is read: a fixed amount, or a percentage of the user's or the target's parameter.
namespace Jallalio.Quest
{
    public enum EffectValueType
    {
        Fixed = 1,
        UserStatus = 2,
        TargetStatus = 3,
    }
}
