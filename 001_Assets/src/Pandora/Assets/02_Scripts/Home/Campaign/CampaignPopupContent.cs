/*
 * One row of the campaign popup, filled from a CampaignModel. It sets the image type, a title and
 * description formatted with the effect value, and an optional end date, and its button reports
 * the row's transition type.
 */
using Jallalio.UI;
using System; using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Campaign
{
    public class CampaignPopupContent : MonoBehaviour
    {
        [SerializeField]
        private CampaignImage campaignImage;
        [SerializeField]
        private Text txtTitle;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private Text txtLimitDate;
        [SerializeField]
        private GameObject goLimitDateParent;
        [SerializeField]
        private ButtonEx btnTransition;

        private TransitionType transitionType;

        public static CampaignPopupContent Create(Transform parent)
        {
            var path = "Prefabs/UI/Common/Popup/CampaignPopupContent";
            return UICreator.Create<CampaignPopupContent>(path, parent);
        }

        public IObservable<TransitionType> OnTransition
        {
            get
            {
                // Select reads the field at click time, so a pooled row reused by a later SetView
                // reports its new transition type.
                return btnTransition.OnClickAsObservable().Select(_ => transitionType);
            }
        }

        public void SetView(CampaignModel model)
        {
            var masterModel = model.campaignDetailMaster;

            campaignImage.type.Value = masterModel.campaign_type;
            // Title and description are master format strings; for example, a MissionExp
            // effect_value of 150 fills {0} with "1.5".
            txtTitle.text = string.Format(masterModel.title, model.EffectValueString);
            txtDescription.text = string.Format(masterModel.description, model.EffectValueString);

            transitionType = (TransitionType)masterModel.transition_id;

            //限定キャンペーンの場合は期限表示
            var isLimited = model.campaignMaster.end_at.HasValue;
            // When end_at has no value the date area is hidden and its text is left unchanged.
            goLimitDateParent.SetActive(isLimited);
            if (isLimited)
            {
                // Format is year, then month/day, then 24-hour time.
                txtLimitDate.text = model.campaignMaster.end_at.Value.ToString("yyyy MM/dd HH:mm");
            }
        }
    }
}
