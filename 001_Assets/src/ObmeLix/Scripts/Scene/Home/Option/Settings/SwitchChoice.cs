/*
 * On is 0 and Off is 1, so default(SwitchChoice) is On.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>オン/オフの選択肢</summary>
    public enum SwitchChoice
    {
        On,
        Off,
    }
}
