// The kind of status effect an icon shows.
namespace Jallalio.UI
{
    public enum StatusEffectIconType
    {
        StatusAilment,
        Buff,
        Debuff,
        IntervalEffect,
    }
}
