/*
 * Holds the setting items for the settings screen and resets one category of UserSettings at a
 * time. The constructor builds each item, and each item reads UserSettings while it is
 * constructed. Update and ResetSettings re-run every item's Update, so their choiceDatas and
 * firstChoice follow the stored values at that moment.
 */
using UnityEngine.SceneManagement;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// 設定のモデル
    /// </summary>
    public class SettingsModel
    {
        /// <summary>
        /// 設定項目
        /// </summary>
        public SettingItemBase[] SettingItems { get; private set; }

        /// <summary>
        /// 最後に表示していたカテゴリ
        /// </summary>
        public SettingCategory CurrentDispCategory { get; set; }

        public SettingsModel()
        {
            // Holds one instance per item type. Update and ResetSettings walk the items in this
            // order.
            SettingItems = new SettingItemBase[]
            {
            new ScreenOrientation(),
            new BGMVolume(),
            new SEVolume(),
            new VoiceVolume(),
            new SkillPerformance(),
            new AutoActiveSkill(),
            new AutoJallalioBurst(),
            new PushServer(),
            new PushStaminaRecover(),
            new PushSpy()
            };
        }

        /// <summary>
        /// 選択肢の更新
        /// </summary>
        public void Update()
        {
            // Rebuilding replaces each item's choiceDatas array and firstChoice, so views must be
            // updated with UpdateView to pick up the new objects.
            SettingItems.ForEach(item => item.Update());
        }

        /// <summary>
        /// 設定のリセット
        /// </summary>
        public void ResetSettings()
        {
            // Only the category currently on display is reset. A category with no case here resets
            // nothing, but the items are still refreshed and the settings saved.
            switch (CurrentDispCategory)
            {
                case SettingCategory.System:
                    UserSettings.Instance.ResetSystem();
                    break;
                case SettingCategory.Sound:
                    UserSettings.Instance.ResetSound();
                    break;
                case SettingCategory.SpyMission:
                    UserSettings.Instance.ResetMission();
                    break;
                case SettingCategory.Notification:
                    UserSettings.Instance.ResetNotification();
                    break;
            }

            // Refreshes the items after the reset, so each firstChoice reflects the reset values
            // before saving.
            SettingItems.ForEach(item => item.Update());

            //保存
            UserSettings.Instance.SaveToPlayerPrefs();
        }
    }
}
