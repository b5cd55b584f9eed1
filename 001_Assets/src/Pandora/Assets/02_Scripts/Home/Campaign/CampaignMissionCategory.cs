// ミッション系キャンペーンの対象クエストカテゴリ (マスタ CampaignDetail.target_category_1 の値)
namespace Jallalio.Home.Campaign
{
    public enum CampaignMissionCategory
    {
        /// <summary>
        /// None is 0, and the other five follow the order of CampaignDisplayType's mission blocks
        /// after All.
        /// </summary>
        None,
        Main,
        Sub,
        Character,
        Event,
        DayOfTheWeek,
    }
}
