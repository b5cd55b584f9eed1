/*
 * Renders one resource entry as a type-specific child icon plus an optional amount label. Every
 * static Create overload funnels into the numeric one, which instantiates the ResourceIcon prefab
 * under the given transform and immediately calls Render. Render empties the inner parent
 * container, builds the child icon there and decides per type whether the amount text is shown. In
 * the same step it configures the child to be non-clickable: disabled button or interactable, and
 * no lock or equip marker. The numeric Render is the single point that the other Create and Render
 * entry points reach.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;
using Jallalio;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class ResourceIcon : MonoBehaviour
    {
        #region Inspector
        [SerializeField] private RectTransform parent;
        [SerializeField] private Text txtAmount;
        #endregion

        /// <summary>
        /// Casts the integer ResourceType to the enum without a range check, so a number with no
        /// matching case reaches Render's default branch and throws.
        /// </summary>
        public static ResourceIcon Create(Spy.Common.Resource r, Transform parent)
        {
            return Create((ResourceType) r.ResourceType, r.ResourceId, r.ResourceValueId, r.Amount, parent);
        }

        public static ResourceIcon Create(ResourceType resourceType, int resourceId, int resourceValueId, int amount, Transform parent)
        {
            var path = "Prefabs/UI/Icon/ResourceIcon";
            var r = UICreator.Create<ResourceIcon>(path, parent, Vector3.one);
            r.Render(resourceType, resourceId, resourceValueId, amount);
            return r;
        }

        public static ResourceIcon Create(ResourcePair rp, Transform parent)
        {
            return Create(rp.resource_type, rp.resource_id, rp.resource_value_id, rp.amount, parent);
        }

        public virtual void Render(ResourcePair resource)
        {
            Render(resource.resource_type, resource.resource_id, resource.resource_value_id, resource.amount);
        }

        /// <summary>
        /// Example: Item with amount 3 creates an ItemIcon for resourceId and shows "x3". Gold,
        /// Stamina, Crystal, Item and EventPoint show the amount, while Unit, Weapon, Recipe and
        /// HomeBackground ignore it and hide the label. Any other type throws
        /// NotImplementedException after Clear has already emptied the container.
        /// </summary>
        public virtual void Render(ResourceType resourceType, int resourceId, int resourceValueId, int amount)
        {
            // Clear runs first so that repeated Render calls on the same icon leave only the newly
            // created child under parent.
            Clear();
            RectTransform rt = null;
            switch (resourceType)
            {
                case ResourceType.Gold:
                case ResourceType.Stamina:
                case ResourceType.Crystal:
                    var cr = CurrencyIcon.Create(this.parent);
                    cr.Render(resourceType);
                    SetAmount(amount);
                    rt = cr.GetComponent<RectTransform>();
                    break;
                case ResourceType.Unit:
                    var ui = UnitIcon.Create(this.parent);
                    // The master unit row supplies rarity and style, and the child is made
                    // non-interactable so its own button does not take input.
                    var unit = Jallalio.Master.Unit.Get(resourceId);
                    ui.SetDataPlane(unit.unit_id, unit.rarity, unit.style);
                    ui.Interactable(false);
                    SetActiveAmount(false);
                    rt = ui.GetComponent<RectTransform>();
                    break;
                case ResourceType.Weapon:
                    var wi = WeaponIcon.Create(this.parent);
                    wi.SetData(resourceId);
                    wi.SetLock(false);
                    wi.SetEquip(false);
                    wi.SetButtonEnable(false);
                    SetActiveAmount(false);
                    rt = wi.GetComponent<RectTransform>();
                    break;
                case ResourceType.Item:
                    var it = ItemIcon.Create(this.parent);
                    it.SetData(resourceId);
                    SetAmount(amount);
                    it.SetButtonEnable(false);
                    rt = it.GetComponent<RectTransform>();
                    break;
                case ResourceType.Recipe:
                    var ri = RecipeIcon.Create(this.parent);
                    ri.SetData(resourceId);
                    ri.SetButtonEnable(false);
                    SetActiveAmount(false); 
                    rt = ri.GetComponent<RectTransform>();
                    break;
                case ResourceType.EventPoint:
                    var ei = EventPointIcon.Create(this.parent);
                    ei.SetData(resourceId);
                    ei.SetButtonEnable(false);
                    SetAmount(amount);
                    rt = ei.GetComponent<RectTransform>();
                    break;
                case ResourceType.HomeBackground:
                    var home_background = BackgroundThumbnailIcon.Create(this.parent);
                    home_background.SetData(resourceId);
                    SetActiveAmount(false);
                    rt = home_background.GetComponent<RectTransform>();
                    break;
                default:
                    throw new NotImplementedException();
            }
            // FixParent is applied once to the new child's RectTransform after the switch,
            // whichever case ran.
            if (rt != null)
            {
                rt.FixParent();
            }
        }

        /// <summary>
        /// Writes the amount as "x" followed by the number (for example, 12 becomes "x12") and
        /// re-shows the label. Both this and SetActiveAmount do nothing when txtAmount is
        /// unassigned, so prefabs without a label still work.
        /// </summary>
        protected void SetAmount(int amount)
        {
            if (this.txtAmount != null)
            {
                SetActiveAmount(true);
                this.txtAmount.text = string.Format("x{0}", amount);
            }
        }
        public void SetActiveAmount(bool active)
        {
            if (this.txtAmount != null)
                this.txtAmount.gameObject.SetActive(active);
        }

        /// <summary>
        /// Destroys every child of the inner container. Unity's Destroy takes effect at the end of
        /// the frame, so the old child still exists while Render adds the new one.
        /// </summary>
        private void Clear()
        {
            foreach (Transform t in this.parent)
            {
                if (t != null || t.gameObject)
                    Destroy(t.gameObject);
            }
        }
    }
}
