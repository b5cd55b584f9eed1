/*
 * Exposes the UserSettings AutoJallalioBurst flag as an on/off item in the SpyMission category.
 * The current flag picks the initial choice, and picking a switch writes the flag back.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// オートバーストの設定
    /// </summary>
    public class AutoJallalioBurst : SwitchSettingItemBase
    {
        public override SettingCategory Category
        {
            get { return SettingCategory.SpyMission; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.AutoJallalioBurst; }
        }

        protected override bool CurrentValue
        {
            get { return UserSettings.Instance.AutoJallalioBurst.Value; }
        }

        protected override void Update(SwitchChoice choice)
        {
            // On stores true and Off stores false, through GetBool.
            UserSettings.Instance.AutoJallalioBurst.Value = choice.GetBool();
        }
    }
}
