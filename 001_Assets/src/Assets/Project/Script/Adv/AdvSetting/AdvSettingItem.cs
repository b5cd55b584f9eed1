/*
 * Exposes the ADV auto-wait time as a slider setting. Update rebuilds one choice per SliderChoice
 * value, labelled through SettingsEx, and picks as current the choice whose normalized value
 * matches the stored setting. Each choice's callback writes its normalized value back to
 * UserSettings and saves to PlayerPrefs.
 */
namespace Jallalio.Adv {
    using Home.Option.Settings;
    using System;

    /// <summary>
    /// ADV設定項目
    /// ADVメッセージ速度
    /// </summary>
    public class AdvSettingItem : SettingItemBase {
        public override SettingCategory Category {
            get => SettingCategory.Adv;
        }

        public override SettingItemType SettingItemType {
            get => SettingItemType.AdvMsgSpeed;
        }

        public override SelectType SelectType {
            get => SelectType.Slider;
        }

        public override void Update() {
            var v = UserSettings.Instance.AdvAutoWaitTime.Value;

            var choices = Enum.GetValues(typeof(SliderChoice));
            choiceDatas = new ChoiceData[choices.Length];
            var index = 0;
            firstChoice = choiceDatas[0];
            foreach (SliderChoice choice in choices) {
                choiceDatas[index] = new ChoiceData(SettingsEx.GetName(choice), index, () => Update(choice));
                // Index 0 is the fallback. A later choice whose normalized value equals the stored
                // one replaces it, and the last match wins. With no match the first choice stays
                // selected.
                if (index == 0 || v == SettingsEx.GetNormalizedValue(choice)) {
                    firstChoice = choiceDatas[index];
                }
                index++;
            }
        }

        void Update(SliderChoice choice) {
            UserSettings.Instance.AdvAutoWaitTime.Value = SettingsEx.GetNormalizedValue(choice);
            UserSettings.Instance.SaveToPlayerPrefs();
        }
    }
}
