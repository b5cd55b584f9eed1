/*
 * Exposes the UserSettings EnableStaminaPush flag as an on/off item in the Notification category.
 * The current flag picks the initial choice, and picking a switch writes the flag back.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// スタミナ回復時の通知設定
    /// </summary>
    public class PushStaminaRecover : SwitchSettingItemBase
    {
        public override SettingCategory Category
        {
            get { return SettingCategory.Notification; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.PushStaminaRecover; }
        }

        protected override bool CurrentValue
        {
            get { return UserSettings.Instance.EnableStaminaPush.Value; }
        }

        protected override void Update(SwitchChoice choice)
        {
            // On stores true and Off stores false, through GetBool.
            UserSettings.Instance.EnableStaminaPush.Value = choice.GetBool();
        }
    }
}
