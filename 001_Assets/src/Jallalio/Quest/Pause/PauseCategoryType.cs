/*
 * Extension methods map a PauseCategoryType to its pause-menu tab label and its tab background
 * color. The label is fetched from WordManager with a fixed key for each category. Both switches
 * handle only Members, Enemies, Retire and Settings, and any other value throws
 * NotImplementedException. A new category therefore needs a case in each method.
 */
using System;
using UnityEngine;

namespace Jallalio.Quest
{
    public static class CategoryTypeExtension
    {
        /// <summary>
        /// カテゴリ名を返す.
        /// </summary>
        public static string GetGategoryName(this PauseCategoryType categoryType)
        {
            switch (categoryType)
            {
                case PauseCategoryType.Members:
                    return WordManager.GetWord("possession_list_category_1");

                case PauseCategoryType.Enemies:
                    return WordManager.GetWord("possession_list_category_2");

                case PauseCategoryType.Retire:
                    return WordManager.GetWord("possession_list_category_3");

                case PauseCategoryType.Settings:
                    return WordManager.GetWord("possession_list_category_4");

                default:
                    // Reached only by a value outside the four listed categories.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// タブ背景色を返す.
        /// </summary>
        public static Color GetColor(this PauseCategoryType categoryType)
        {
            switch (categoryType)
            {
                case PauseCategoryType.Members:
                    // The three-argument Color constructor leaves alpha at 1, so every tab color
                    // is fully opaque.
                    return new Color(1f, 0.329f, 0.5f);

                case PauseCategoryType.Enemies:
                    return new Color(0f, 0.678f, 0.525f);

                case PauseCategoryType.Retire:
                    return new Color(1f, 0.647f, 0.278f);

                case PauseCategoryType.Settings:
                    return new Color(0f, 0.839f, 0.823f);

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
