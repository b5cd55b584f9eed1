/*
 * Maps a campaign type and mission category to a CampaignDisplayType. The four mission types
 * branch on category, the other listed types ignore it, and any unlisted type gives None.
 */
namespace Jallalio.Home.Campaign
{
    public class CampaignUtility
    {
        //キャンペーンのタイプとカテゴリから表示タイプを返す
        public static CampaignDisplayType GetCampaignDisplayType(CampaignType type, CampaignMissionCategory category)
        {
            // For example, MissionGold with Sub gives MissionGoldSub, and MissionGold with a
            // category not listed gives MissionGoldAll.
            switch (type)
            {
                // item
                case CampaignType.MissionItem:
                    // CampaignModel fills the category from target_category_1 only for these four
                    // mission types and leaves None otherwise.
                    if (category == CampaignMissionCategory.Main) return CampaignDisplayType.MissionItemMain;
                    if (category == CampaignMissionCategory.Sub) return CampaignDisplayType.MissionItemSub;
                    if (category == CampaignMissionCategory.Character) return CampaignDisplayType.MissionItemCharacter;
                    if (category == CampaignMissionCategory.Event) return CampaignDisplayType.MissionItemEvent;
                    if (category == CampaignMissionCategory.DayOfTheWeek) return CampaignDisplayType.MissionItemDayOfTheWeek;
                    // The None check returns the same value as the fallback below it.
                    if (category == CampaignMissionCategory.None) return CampaignDisplayType.MissionItemAll;

                    // The fallback also covers any category value outside the five listed.
                    return CampaignDisplayType.MissionItemAll;

                // exp
                case CampaignType.MissionExp:
                    // Same category mapping as the item branch, but producing EXP display types.
                    if (category == CampaignMissionCategory.Main) return CampaignDisplayType.MissionExpMain;
                    if (category == CampaignMissionCategory.Sub) return CampaignDisplayType.MissionExpSub;
                    if (category == CampaignMissionCategory.Character) return CampaignDisplayType.MissionExpCharacter;
                    if (category == CampaignMissionCategory.Event) return CampaignDisplayType.MissionExpEvent;
                    if (category == CampaignMissionCategory.DayOfTheWeek) return CampaignDisplayType.MissionExpDayOfTheWeek;
                    if (category == CampaignMissionCategory.None) return CampaignDisplayType.MissionExpAll;

                    return CampaignDisplayType.MissionExpAll;

                // Friendship
                case CampaignType.MissionFriendly:
                    // Same category mapping, producing friendship display types.
                    if (category == CampaignMissionCategory.Main) return CampaignDisplayType.MissionFriendlyMain;
                    if (category == CampaignMissionCategory.Sub) return CampaignDisplayType.MissionFriendlySub;
                    if (category == CampaignMissionCategory.Character) return CampaignDisplayType.MissionFriendlyCharacter;
                    if (category == CampaignMissionCategory.Event) return CampaignDisplayType.MissionFriendlyEvent;
                    if (category == CampaignMissionCategory.DayOfTheWeek) return CampaignDisplayType.MissionFriendlyDayOfTheWeek;
                    if (category == CampaignMissionCategory.None) return CampaignDisplayType.MissionFriendlyAll;

                    return CampaignDisplayType.MissionFriendlyAll;

                // gold
                case CampaignType.MissionGold:
                    // Same category mapping, producing gold display types.
                    if (category == CampaignMissionCategory.Main) return CampaignDisplayType.MissionGoldMain;
                    if (category == CampaignMissionCategory.Sub) return CampaignDisplayType.MissionGoldSub;
                    if (category == CampaignMissionCategory.Character) return CampaignDisplayType.MissionGoldCharacter;
                    if (category == CampaignMissionCategory.Event) return CampaignDisplayType.MissionGoldEvent;
                    if (category == CampaignMissionCategory.DayOfTheWeek) return CampaignDisplayType.MissionGoldDayOfTheWeek;
                    if (category == CampaignMissionCategory.None) return CampaignDisplayType.MissionGoldAll;

                    return CampaignDisplayType.MissionGoldAll;

                // lvup exp
                case CampaignType.LvupExp:
                    // From here on the category is ignored; for example, LvupExp with Main still
                    // gives LvupExp.
                    return CampaignDisplayType.LvupExp;

                // weapon boost
                case CampaignType.CreateWeaponBoost:
                    return CampaignDisplayType.CreateWeaponBoost;

                // weapon goldOff
                case CampaignType.CreateWeaponGoldOff:
                    return CampaignDisplayType.CreateWeaponGoldOff;

                // item goldOff
                case CampaignType.CreateItemGoldOff:
                    return CampaignDisplayType.CreateItemGoldOff;

                //遠征アイテム獲得
                case CampaignType.ExpeditionGetItem:
                    return CampaignDisplayType.ExpeditionGetItem;

                default:
                    // Any CampaignType not listed above maps to None.
                    return CampaignDisplayType.None;
            }
        }
    }
}
