/*
 * Builds a slider item for BGM volume in the Sound category. Update turns each SliderChoice into a
 * ChoiceData whose callback stores that level's normalized value in UserSettings.VolumeBGM. It
 * also marks as firstChoice the entry whose value equals the stored volume.
 */
using System;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// BGM音量の設定
    /// </summary>
    public class BGMVolume : SettingItemBase
    {
        public BGMVolume()
        {
            // Fills choiceDatas and firstChoice at construction, so the item can be shown as soon
            // as it exists.
            Update();
        }

        public override SettingCategory Category
        {
            get { return SettingCategory.Sound; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.BGMVolume; }
        }

        public override SelectType SelectType
        {
            get { return SelectType.Slider; }
        }

        /// <summary>
        /// 選択肢の更新
        /// </summary>
        public override void Update()
        {
            var currentValue = UserSettings.Instance.VolumeBGM.Value;
            var choices = Enum.GetValues(typeof(SliderChoice));
            choiceDatas = new ChoiceData[choices.Length];

            int i = 0;

            firstChoice = choiceDatas[0];

            foreach (SliderChoice choice in choices)
            {
                // Number is the entry's position i. The slider uses that position both as its
                // value and as the index into choiceDatas.
                choiceDatas[i] = new ChoiceData(choice.GetName(), i, () =>
                {
                    Update(choice);
                });

                // Entry 0 is the fallback when no level matches. An exact float match later in the
                // loop overrides it, e.g. a stored 0.3f selects the Lv3 entry.
                if (i == 0 || currentValue == choice.GetNormalizedValue())
                {
                    firstChoice = choiceDatas[i];
                }

                ++i;
            }
        }

        /// <summary>
        /// BGM音量の更新
        /// </summary>
        /// <param name="choice">選択肢</param>
        private void Update(SliderChoice choice)
        {
            UserSettings.Instance.VolumeBGM.Value = choice.GetNormalizedValue();
        }
    }
}
