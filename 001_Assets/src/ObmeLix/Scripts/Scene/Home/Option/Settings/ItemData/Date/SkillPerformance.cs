/*
 * Builds a switch-type item for skill effects in the SpyMission category. Update creates one
 * ChoiceData per SkillPerformanceChoice, including OnceDaily, and each callback stores the
 * choice's integer in UserSettings.SkillPerformance. The entry whose integer equals the stored
 * value becomes firstChoice.
 */
using System;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// スキル演出の設定
    /// </summary>
    public class SkillPerformance : SettingItemBase
    {
        public SkillPerformance()
        {
            // Fills choiceDatas and firstChoice at construction.
            Update();
        }

        public override SettingCategory Category
        {
            get { return SettingCategory.SpyMission; }
        }

        public override SettingItemType SettingItemType
        {
            get { return SettingItemType.SkillPerformance; }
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
            var currentValue = UserSettings.Instance.SkillPerformance.Value;
            var choices = Enum.GetValues(typeof(SkillPerformanceChoice));
            choiceDatas = new ChoiceData[choices.Length];

            int i = 0;

            firstChoice = choiceDatas[0];

            foreach (SkillPerformanceChoice choice in choices)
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
        /// スキルの演出の更新
        /// </summary>
        /// <param name="choice">選択肢</param>
        private void Update(SkillPerformanceChoice choice)
        {
            // Stores the enum's underlying integer, the same form that Update compares against.
            UserSettings.Instance.SkillPerformance.Value = (int)choice;
        }
    }
}
