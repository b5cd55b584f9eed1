// Span for which a passive skill's effect stays on; the states combine them as flags.
namespace Jallalio.Quest
{
    [System.Flags]
    public enum PassiveActiveFlag
    {
        Quest = 1,
        Wave = 2,
        Battle = 4,
    }
}
