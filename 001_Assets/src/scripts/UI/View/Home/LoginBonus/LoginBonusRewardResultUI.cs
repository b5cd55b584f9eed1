/*
 * Fills the reward result panel from a master reward row. The icon is built through the shared
 * page helper at the x128 framed size. The message formats the word entry with the resource name
 * and with the amount joined to its unit string.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
    public class LoginBonusRewardResultUI : MonoBehaviour
    {
        [SerializeField] RectTransform itemPos;
        [SerializeField] RawImage imgItemIcon;
        [SerializeField] Text txtMsg;

        public void Set(LoginBonusReward reward)
        {
            ResourceType resourceType = (ResourceType)reward.resource_type;
            LoginBonusPage.CreateRewardIcon(itemPos, imgItemIcon, resourceType, reward.resource_id, CurrencyIconType.x128_WithFrame);
            string name = ResourceName.GetName((ResourceType)reward.resource_type, reward.resource_id);
            string unit = ResourceName.GetAmountUnitString((ResourceType)reward.resource_type, reward.resource_id);
            txtMsg.text = string.Format(WordManager.GetWord("loginbonus_reward_msg1"), name, reward.amount + unit);
        }
    }
}
