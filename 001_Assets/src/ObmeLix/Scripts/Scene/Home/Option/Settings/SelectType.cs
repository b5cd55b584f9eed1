/*
 * Switch is 0 and Slider is 1, so a default value means Switch.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>設定項目の選び方</summary>
    public enum SelectType
    {
        Switch,
        Slider,
    }
}
