/*
 * System is 0, so it is the default for an unset value.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>設定項目のカテゴリ</summary>
    public enum SettingCategory
    {
        System,
        Sound,
        Adv,
        SpyMission,
        Notification,
    }
}
