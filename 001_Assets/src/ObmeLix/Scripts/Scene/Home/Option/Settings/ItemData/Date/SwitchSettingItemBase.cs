/*
 * Shared base for two-way settings. Update builds one ChoiceData per SwitchChoice, and each
 * entry's callback goes to the protected Update(SwitchChoice) that subclasses override to write
 * their flag. The entry whose GetBool equals the subclass's CurrentValue becomes firstChoice.
 * Subclasses supply Category, SettingItemType, CurrentValue and Update(SwitchChoice).
 */
using System;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// オン/オフの選択肢を持つ設定項目の基底クラス
    /// </summary>
    public class SwitchSettingItemBase : SettingItemBase
    {
        public SwitchSettingItemBase()
        {
            // This runs before any subclass constructor body. Subclass CurrentValue overrides are
            // therefore called here and must not rely on subclass instance fields.
            Update();
        }

        public override SettingCategory Category
        {
            // The subclasses override this; the base getter throws NotImplementedException if it
            // is reached.
            get { throw new NotImplementedException(); }
        }

        public override SettingItemType SettingItemType
        {
            // The subclasses override this; the base getter throws NotImplementedException if it
            // is reached.
            get { throw new NotImplementedException(); }
        }

        public override SelectType SelectType
        {
            get { return SelectType.Switch; }
        }

        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        protected virtual bool CurrentValue { get; }

        /// <summary>
        /// 選択肢の更新
        /// </summary>
        public override void Update()
        {
            var choices = Enum.GetValues(typeof(SwitchChoice));
            choiceDatas = new ChoiceData[choices.Length];

            int i = 0;

            firstChoice = choiceDatas[0];

            foreach (SwitchChoice choice in choices)
            {
                choiceDatas[i] = new ChoiceData(choice.GetName(), i, () =>
                {
                    Update(choice);
                });

                // Since CurrentValue is a bool, it matches only one of the two entries, e.g. false
                // selects the Off entry.
                if (CurrentValue == choice.GetBool())
                {
                    firstChoice = choiceDatas[i];
                }

                ++i;
            }
        }

        /// <summary>
        /// オン/オフの選択肢を持つ設定項目の更新
        /// </summary>
        /// <param name="choice">選択肢</param>
        protected virtual void Update(SwitchChoice choice)
        {

        }
    }
}
