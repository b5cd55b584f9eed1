/*
 * Builds a switch-type item for screen orientation in the System category. Update creates one
 * ChoiceData per ScreenOrientationChoice, and each callback stores the choice's integer value in
 * UserSettings.ScreenOrientation. The entry whose integer equals the stored value becomes
 * firstChoice.
 */
using System;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// 画面の向きの設定
    /// </summary>
    public class ScreenOrientation : SettingItemBase
    {
        public ScreenOrientation()
        {
            // Fills choiceDatas and firstChoice at construction.
            Update();
        }

        public override SettingCategory Category
        {
            get { return SettingCategory.System; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.ScreenOrientation; }
        }

        public override SelectType SelectType
        {
            get { return SelectType.Switch; }
        }

        /// <summary>
        /// 選択肢の更新
        /// </summary>
        public override void Update()
        {
            var currentValue = UserSettings.Instance.ScreenOrientation.Value;
            var choices = Enum.GetValues(typeof(ScreenOrientationChoice));
            choiceDatas = new ChoiceData[choices.Length];

            int i = 0;

            firstChoice = choiceDatas[0];

            foreach (ScreenOrientationChoice choice in choices)
            {
                choiceDatas[i] = new ChoiceData(choice.GetName(), i, () =>
                {
                    Update(choice);
                });

                // There is no index-0 fallback here. If the stored integer matches no enum value,
                // firstChoice keeps the value it was given before the loop.
                if (currentValue == (int)choice)
                {
                    firstChoice = choiceDatas[i];
                }

                ++i;
            }
        }

        /// <summary>
        /// 画面の向きの更新
        /// </summary>
        /// <param name="choice">選択肢</param>
        private void Update(ScreenOrientationChoice choice)
        {
            // Stores the enum's underlying integer, the same form that Update compares against.
            UserSettings.Instance.ScreenOrientation.Value = (int)choice;
        }
    }
}
