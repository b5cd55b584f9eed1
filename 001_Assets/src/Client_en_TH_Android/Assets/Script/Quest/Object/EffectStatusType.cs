// The parameter an effect's value is a percentage of, as effect masters' status column numbers it.
namespace Jallalio.Quest
{
    public enum EffectStatusType
    {
        Attack = 1,
        Defense = 2,
        Speed = 3,
        Search = 4,
        CurrentHp = 5,
        ReducedHp = 6,
        MaxHp = 7,
        CurrentSp = 8,
        ReducedSp = 9,
        MaxSp = 10,
    }
}
