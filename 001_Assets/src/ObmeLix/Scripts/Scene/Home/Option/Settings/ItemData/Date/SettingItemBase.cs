namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// 設定項目の基底クラス
    /// </summary>
    public abstract class SettingItemBase
    {
        /// <summary>
        /// 項目のカテゴリ
        /// </summary>
        public abstract SettingCategory Category { get; }

        /// <summary>
        /// 設定項目の種類
        /// </summary>
        public abstract SettingItemType SettingItemType { get; }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Name
        {
            // The text comes from SettingsEx. A type without a mapping there throws
            // NotImplementedException.
            get { return this.SettingItemType.GetName(); }
        }

        /// <summary>
        /// 項目の説明
        /// </summary>
        public string Description
        {
            // The text is empty for the three volume items.
            get { return this.SettingItemType.GetDescription(); }
        }

        /// <summary>
        /// 選択肢
        /// </summary>
        public ChoiceData[] choiceDatas;

        /// <summary>
        /// 初期の選択肢
        /// </summary>
        public ChoiceData firstChoice;

        /// <summary>
        /// 設定項目の選択タイプ
        /// </summary>
        public abstract SelectType SelectType { get; }

        /// <summary>
        /// 選択肢の更新
        /// </summary>
        public abstract void Update();
    }
}
