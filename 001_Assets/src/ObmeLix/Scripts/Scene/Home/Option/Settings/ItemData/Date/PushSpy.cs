/*
 * Exposes the UserSettings EnableSpyPush flag as an on/off item in the Notification category. The
 * current flag picks the initial choice, and picking a switch writes the flag back.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// スパイ完了の通知設定
    /// </summary>
    public class PushSpy : SwitchSettingItemBase
    {
        public override SettingCategory Category
        {
            get { return SettingCategory.Notification; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.PushSpy; }
        }

        protected override bool CurrentValue
        {
            get { return UserSettings.Instance.EnableSpyPush.Value; }
        }

        protected override void Update(SwitchChoice choice)
        {
            // On stores true and Off stores false, through GetBool.
            UserSettings.Instance.EnableSpyPush.Value = choice.GetBool();
        }
    }
}
