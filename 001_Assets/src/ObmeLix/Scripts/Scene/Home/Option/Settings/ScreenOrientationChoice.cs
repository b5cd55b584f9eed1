/*
 * Auto is 0, so default(ScreenOrientationChoice) is Auto.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>画面の向きの選択肢</summary>
    public enum ScreenOrientationChoice
    {
        Auto,
        LandscapeLeft,
        LandscapeRight,
    }
}
