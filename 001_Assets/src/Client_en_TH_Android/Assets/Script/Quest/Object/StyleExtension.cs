// The style an actor's style (as an int) is strong and weak against, as StatusEffectUtility decides.
namespace Jallalio.Quest
{
    public static class StyleExtension
    {
        public static Style GetEffectiveStyle(this int style)
        {
            return StatusEffectUtility.GetEffectiveStyle(style);
        }

        public static Style GetIneffectiveStyle(this int style)
        {
            return StatusEffectUtility.GetIneffectiveStyle(style);
        }
    }
}
