/*
 * Holds a lazily built singleton list of campaign models made from the master Campaign table, and
 * answers lookups over the campaigns that are currently in period. The first read of Instance runs
 * Init. Reset drops the instance, so the next read rebuilds from master data. CampaignModel joins
 * each row with its CampaignDetail, derives the type and mission category, and formats the effect
 * value used in popup texts.
 */
using Jallalio.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Home.Campaign
{
    public class CampaignManager
    {
        public static CampaignManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CampaignManager();
                    instance.Init();
                }
                return instance;
            }
        }
        private static CampaignManager instance;

        public List<CampaignModel> campaignModelList;

        //初期化のリセット
        public static void Reset()
        {
            instance = null;
        }

        public CampaignModel FindCampaignByType(CampaignType type)
        {
            // Filters to in-period campaigns first, then returns the first match in master order,
            // or null if none matches. For example, with two in-period MissionGold campaigns it
            // returns the earlier one.
            return campaignModelList.Where(c => c.IsWithInPeriod).ToList().Find(c => c.campaignType == type);
        }

        private void Init()
        {
            var allCampaigns = Jallalio.Master.Campaign.GetAll();
            if (allCampaigns.IsNullOrNotAny())
            {
                // An empty list rather than null keeps the callers' Where and Any calls working
                // when the table has no rows.
                campaignModelList = new List<CampaignModel>();
                return;
            }

            campaignModelList = allCampaigns.Select(c => new CampaignModel(c)).ToList();
        }
    }

    public class CampaignModel
    {
        //マスタから変換して使う
        public CampaignType campaignType;
        public CampaignDisplayType campaignDisplayType;

        public Jallalio.Master.Campaign campaignMaster;
        public Jallalio.Master.CampaignDetail campaignDetailMaster;
        /// <summary>
        /// Stays None for every non-mission type.
        /// </summary>
        public CampaignMissionCategory missionCategory = CampaignMissionCategory.None;

        public CampaignModel(Jallalio.Master.Campaign campaign)
        {
            campaignMaster = campaign;
            // The next line reads from this without a null check, so each campaign_detail_id is
            // expected to resolve to a detail row.
            campaignDetailMaster = Jallalio.Master.CampaignDetail.Get(campaign.campaign_detail_id);

            //extensionメソッドは使えないので直で変換
            campaignType = (CampaignType)campaignDetailMaster.campaign_type;

            //ミッション系の場合はカテゴリ情報付与
            if (campaignType.Equals(CampaignType.MissionItem, CampaignType.MissionExp, CampaignType.MissionFriendly, CampaignType.MissionGold))
            {
                // target_category_1 is cast to a category only for the four mission types.
                missionCategory = (CampaignMissionCategory)campaignDetailMaster.target_category_1;
            }
        }

        public bool IsWithInPeriod
        {
            get
            {
                // Re-evaluated against the current time on every read, so a campaign can drop out
                // between two reads.
                return TimeEx.IsWithInPeriod(campaignMaster.start_at, campaignMaster.end_at);
            }
        }

        //キャンペーンの並び順
        public int Order
        {
            get
            {
                return campaignMaster.order;
            }
        }

        //キャンペーンの効果値
        //タイプによって表示値を分岐
        public string EffectValueString
        {
            get
            {
                switch (this.campaignType)
                {
                    //ミッション獲得量アップ系
                    case CampaignType.MissionItem:
                    case CampaignType.MissionExp:
                    case CampaignType.MissionFriendly:
                    case CampaignType.MissionGold:
                    case CampaignType.LvupExp:
                    case CampaignType.ExpeditionGetItem:
                        // Divides by 100 as a float, so an effect_value of 150 gives "1.5" and 200
                        // gives "2".
                        return (campaignDetailMaster.effect_value / 100f).ToString();

                    //武器作成確率アップ
                    case CampaignType.CreateWeaponBoost:
                        // The raw integer is used with no scaling.
                        return (campaignDetailMaster.effect_value.ToString());
                    //武器作成金額オフ
                    case CampaignType.CreateWeaponGoldOff:
                    //アイテム作成金額オフ
                    case CampaignType.CreateItemGoldOff:
                        return (campaignDetailMaster.effect_value.ToString());


                    default:
                        // Other types give an empty string, so a {0} placeholder in their title or
                        // description formats to nothing.
                        return "";
                }
            }
        }
    }
}
