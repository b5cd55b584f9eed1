/*
 * Serializable panel of expedition details that the popups, result overlay and list entries embed.
 * SetView copies a UserSpyModel into the text fields, the limited-time and subscription markers
 * and the reward icons. SetUnit1 and SetUnit2 create one unit icon under each of two parents on
 * first use and reuse it afterwards. Most view references are null-checked, so a prefab may leave
 * them out. Reward icons work as a fixed pool: all are hidden, then the first ones are filled in
 * order from the reward list.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using Jallalio.Model;
using Jallalio.UI;
using System.Linq;
using System.Collections.Generic;

namespace Jallalio.Home.Expedition.UI
{
    [Serializable]
    public class ExpeditionContent
    {
        [SerializeField]
        private ExpeditionImage image;
        [SerializeField]
        private Text txtMissionName;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private Text txtTime;
        [SerializeField]
        private Text txtLimitedTime;
        [SerializeField]
        private Text txtExp;
        [SerializeField]
        private GameObject goLimitedTimeParent;
        [SerializeField]
        private GameObject goLimitedLabelParent;
        [SerializeField]
        private GameObject goSubscriptionEffect;
        [SerializeField]
        private ResourceIcon[] resourceIcons;
        [SerializeField]
        private Transform unitParent1;
        [SerializeField]
        private Transform unitParent2;

        /// <summary>
        /// Null until the first SetUnit1 or SetUnit2 call creates it, then kept and reused by later
        /// calls.
        /// </summary>
        private UnitIcon unitIcon1;
        private UnitIcon unitIcon2;

        public void SetView(UserSpyModel model)
        {
            if (image != null)
            {
                image.rare.Value = model.Rare;
            }

            if (txtMissionName != null)
            {
                txtMissionName.text = model.Title;
            }

            if (txtDescription != null)
            {
                txtDescription.text = model.Description;
            }

            if (txtExp != null)
            {
                // Example: a UnitExp of 120 shows "+120".
                txtExp.text = string.Format("+{0}", model.UnitExp);
            }

            if (txtTime != null)
            {
                // model.Time is read as seconds, and only hours, minutes and seconds are printed,
                // so whole days drop out: 90061 seconds (1 day 1:01:01) shows as 01:01:01.
                TimeSpan ts = TimeSpan.FromSeconds(model.Time);
                txtTime.text = string.Format("{0}:{1}:{2}", ts.Hours.ToString("D2"), ts.Minutes.ToString("D2"), ts.Seconds.ToString("D2"));
            }

            if (goLimitedTimeParent != null)
            {
                // A non-empty EndAt marks a limited-time mission; the marker is set on or off
                // every call, so a reused view follows the current model.
                goLimitedTimeParent.SetActive(!string.IsNullOrEmpty(model.EndAt));
                // DisplayEndAt is written only when EndAt is set; otherwise the old text stays,
                // but its parent is hidden.
                if (txtLimitedTime != null && !string.IsNullOrEmpty(model.EndAt))
                {
                    txtLimitedTime.text = model.DisplayEndAt;
                }
            }

            if(goLimitedLabelParent != null)
            {
                goLimitedLabelParent.SetActive(!string.IsNullOrEmpty(model.EndAt));
            }

            if (goSubscriptionEffect != null)
            {
                goSubscriptionEffect.SetActive(model.IsSubscription);
            }

            // Runs regardless of the optional fields above; SetReward returns early by itself when
            // there are no reward icons.
            SetReward(model.Rewards);
        }

        public void SetUnit1(int unitId, int rarity, int style, int lv)
        {
            SetUnit(ref unitIcon1, unitParent1, unitId, rarity, style, lv);
        }
        public void SetUnit2(int unitId, int rarity, int style, int lv)
        {
            SetUnit(ref unitIcon2, unitParent2, unitId, rarity, style, lv);
        }

        /// <summary>
        /// Labels the two icons 1 and 2, and does nothing until both SetUnit1 and SetUnit2 have
        /// created their icons.
        /// </summary>
        public void SetUnitSelectNumber()
        {
            if (unitIcon1 == null || unitIcon2 == null)
            {
                return;
            }
            unitIcon1.SetSelectNumber(true, 1);
            unitIcon2.SetSelectNumber(true, 2);
        }

        /// <summary>
        /// ref lets the first call store the new icon back into unitIcon1 or unitIcon2. FixParent
        /// runs only on creation, while data, level and the disabled button are reapplied on every
        /// call.
        /// </summary>
        private void SetUnit(ref UnitIcon icon, Transform parent, int unitId, int rarity, int style, int lv)
        {
            if (icon == null)
            {
                icon = UnitIcon.Create(parent);
                icon.GetComponent<RectTransform>().FixParent();
            }
            icon.SetDataPlane(unitId, rarity, style);
            icon.SetLevel(lv);
            icon.SetButtonEnabled(false);
        }

        private void SetReward(ResourcePair[] rewards)
        {
            if (resourceIcons.IsNullOrNotAny())
            {
                return;
            }

            // Every pool icon is hidden first, so icons left over from an earlier, longer reward
            // list do not stay visible.
            resourceIcons.ForEach(icon => icon.gameObject.SetActive(false));

            // i is used as the position in the icon pool, so the reward list may hold no more
            // entries than resourceIcons has icons.
            rewards.ForEachWithIncr((i, r) =>
            {
                var icon = resourceIcons.ElementAt(i);
                icon.Render(r.resource_type, r.resource_id, r.resource_value_id, r.amount);
                icon.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Fills the pool the same way as SetReward, but accepts any sequence. The amount is shown
        /// only for Gold, Crystal, Stamina, Item and EventPoint rewards; other types render with
        /// SetActiveAmount false.
        /// </summary>
        public void SetRewardForResult(IEnumerable<ResourcePair> rewards)
        {
            if (resourceIcons.IsNullOrNotAny())
            {
                return;
            }

            resourceIcons.ForEach(icon => icon.gameObject.SetActive(false));

            rewards.ForEachWithIncr((i, r) =>
            {
                var icon = resourceIcons.ElementAt(i);
                icon.Render(r.resource_type, r.resource_id, r.resource_value_id, r.amount);
                icon.SetActiveAmount(r.resource_type == ResourceType.Gold || r.resource_type == ResourceType.Crystal || r.resource_type == ResourceType.Stamina || r.resource_type == ResourceType.Item || r.resource_type == ResourceType.EventPoint);
                icon.gameObject.SetActive(true);
            });
        }
    }
}
