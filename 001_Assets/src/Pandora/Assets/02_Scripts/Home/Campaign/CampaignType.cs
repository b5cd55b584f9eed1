// キャンペーンの種類 (マスタ CampaignDetail.campaign_type の値)
namespace Jallalio.Home.Campaign
{
    public enum CampaignType
    {
        /// <summary>
        /// None is 0, MissionItem to MissionGold are 1 to 4, and the five non-mission types are 5
        /// to 9.
        /// </summary>
        None,
        MissionItem,
        MissionExp,
        MissionFriendly,
        MissionGold,
        LvupExp,
        CreateWeaponBoost,
        CreateWeaponGoldOff,
        CreateItemGoldOff,
        ExpeditionGetItem,
    }
}
