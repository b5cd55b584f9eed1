// キャンペーンの表示の種類 (CampaignUtility が種類とカテゴリから決める)
namespace Jallalio.Home.Campaign
{
    public enum CampaignDisplayType
    {
        /// <summary>
        /// Mission values come in blocks of six per reward type (All, Main, Sub, Character, Event,
        /// DayOfTheWeek), and All takes the place of CampaignMissionCategory's None. So a mission
        /// value equals 1 + 6 × (CampaignType - 1) + category; MissionExp (2) with Main (1) gives
        /// 8, MissionExpMain. LvupExp is 25.
        /// </summary>
        None,
        MissionItemAll,
        MissionItemMain,
        MissionItemSub,
        MissionItemCharacter,
        MissionItemEvent,
        MissionItemDayOfTheWeek,
        MissionExpAll,
        MissionExpMain,
        MissionExpSub,
        MissionExpCharacter,
        MissionExpEvent,
        MissionExpDayOfTheWeek,
        MissionFriendlyAll,
        MissionFriendlyMain,
        MissionFriendlySub,
        MissionFriendlyCharacter,
        MissionFriendlyEvent,
        MissionFriendlyDayOfTheWeek,
        MissionGoldAll,
        MissionGoldMain,
        MissionGoldSub,
        MissionGoldCharacter,
        MissionGoldEvent,
        MissionGoldDayOfTheWeek,
        LvupExp,
        CreateWeaponBoost,
        CreateWeaponGoldOff,
        CreateItemGoldOff,
        ExpeditionGetItem,
    }
}
