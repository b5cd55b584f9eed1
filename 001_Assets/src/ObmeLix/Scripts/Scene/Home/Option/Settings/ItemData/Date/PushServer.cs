/*
 * Exposes the UserSettings EnableServerPush flag as an on/off item in the Notification category.
 * The current flag picks the initial choice, and picking a switch writes the flag back.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// サーバーからの通知設定
    /// </summary>
    public class PushServer : SwitchSettingItemBase
    {
        public override SettingCategory Category
        {
            get { return SettingCategory.Notification; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.PushServer; }
        }

        protected override bool CurrentValue
        {
            get { return UserSettings.Instance.EnableServerPush.Value; }
        }

        protected override void Update(SwitchChoice choice)
        {
            // On stores true and Off stores false, through GetBool.
            UserSettings.Instance.EnableServerPush.Value = choice.GetBool();
        }
    }
}
