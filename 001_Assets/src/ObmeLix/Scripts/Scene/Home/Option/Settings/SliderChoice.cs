/*
 * Eleven steps, Lv0 to Lv10, each with the integer value of its own number.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>スライダーの段階</summary>
    public enum SliderChoice
    {
        Lv0,
        Lv1,
        Lv2,
        Lv3,
        Lv4,
        Lv5,
        Lv6,
        Lv7,
        Lv8,
        Lv9,
        Lv10,
    }
}
