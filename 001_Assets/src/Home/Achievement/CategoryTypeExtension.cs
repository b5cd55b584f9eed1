/*
 * Extension methods that map an achievement CategoryType to its display name, tint colour and icon
 * sprite name. AchievementElement uses the icon and the colour for each row.
 */
using UnityEngine;

namespace Jallalio.Home.Achievement {
    public static class CategoryTypeExtension {
        /// <summary>
        /// All has no master record, so its name comes from the word table. Other categories look
        /// up the master category by the enum's integer value.
        /// </summary>
        public static string GetGategoryName (this CategoryType categoryType) {
            if (categoryType == CategoryType.All) {
                return WordManager.GetWord ("achieve_all");
            }

            return Jallalio.Master.AchievementCategory.Get ((int) categoryType).name;
        }

        /// <summary>
        /// Covers the six categories listed here; any other value throws NotImplementedException.
        /// </summary>
        public static Color GetColor (this CategoryType categoryType) {
            switch (categoryType) {
                case CategoryType.Main:
                    return new Color (1f, 0.329f, 0.5f);

                case CategoryType.Sub:
                    return new Color (0f, 0.678f, 0.525f);

                case CategoryType.Daily:
                    return new Color (1f, 0.647f, 0.278f);

                case CategoryType.Weekly:
                    return new Color (0f, 0.839f, 0.823f);

                case CategoryType.Limited:
                    return new Color (0.596f, 0.313f, 0.823f);

                case CategoryType.All:
                    return new Color (1f, 0.286f, 0.349f);

                default:
                    throw new System.NotImplementedException ();
            }
        }

        /// <summary>
        /// All has no icon, so like any unlisted value it reaches the throw; only concrete
        /// categories may ask for an icon.
        /// </summary>
        public static string GetIcon (this CategoryType categoryType) {
            switch (categoryType) {
                case CategoryType.Main:
                    return "icon_achieve_main";

                case CategoryType.Sub:
                    return "icon_achieve_sub";

                case CategoryType.Daily:
                    return "icon_achieve_daily";

                case CategoryType.Weekly:
                    return "icon_achieve_weekly";

                case CategoryType.Limited:
                    return "icon_achieve_limit";

                default:
                    throw new System.NotImplementedException ();
            }
        }
    }
}
