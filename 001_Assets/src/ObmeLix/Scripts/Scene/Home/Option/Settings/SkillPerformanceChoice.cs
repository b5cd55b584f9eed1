/*
 * On is 0, OnceDaily 1 and Off 2, so default(SkillPerformanceChoice) is On.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>スキル演出の選択肢</summary>
    public enum SkillPerformanceChoice
    {
        On,
        OnceDaily,
        Off,
    }
}
