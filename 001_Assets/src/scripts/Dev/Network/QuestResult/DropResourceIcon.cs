/*
 * Displays one dropped or rewarded resource, built from a prefab by Create. SetData picks one of
 * three views by resource type (unit, recipe or a generic resource icon), points the button's
 * highlight graphics at the active view, and toggles the mission-reward mark. For a replaced
 * resource it also fills a reusable pool of item icons with the replacement items. IsReplaced and
 * IsExecReplaceEffect let DropListUI decide when to call StartReplaceAnimation.
 */
using Spy.Common;
using Jallalio.Master;
using Jallalio.Quest.Result.DTO;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class DropResourceIcon : MonoBehaviour
    {
        [SerializeField]
        GameObject root;
        [SerializeField]
        UnitIcon unitIcon;
        [SerializeField]
        RecipeIcon recipeIcon;
        [SerializeField]
        Transform iconParent;
        [SerializeField]
        Transform unitIconParent;
        [SerializeField]
        Transform recipeIconParent;
        [SerializeField]
        Transform replaceItemIconParent;
        [SerializeField]
        Animator replaceAnimator;
        [SerializeField]
        GameObject goMissionReward;
        [SerializeField]
        private ButtonEx btn;

        /// <summary>
        /// The generic icon; it is recreated on each SetData for types other than Unit and Recipe.
        /// </summary>
        ResourceIcon icon;
        /// <summary>
        /// Created on the first replaced resource and reused by later SetData calls.
        /// </summary>
        List<ItemIcon> replaceItemIcons;

        /// <summary>
        /// Set only by the DTO overload of SetData; the other overload leaves it unchanged.
        /// </summary>
        public ClearResourceDTO dto;

        /// <summary>
        /// 生成
        /// </summary>
        public static DropResourceIcon Create(Transform parent)
        {
            // The prefab is loaded on every call, and SetParent with false keeps the new icon's
            // local layout under the given parent.
            var go = UnityEngine.Object.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Quest/DropResourceIcon"));
            var component = go.GetComponent<DropResourceIcon>();
            component.transform.SetParent(parent, false);
            return component;
        }

        public bool IsReplaced { get; private set; }

        public bool IsExecReplaceEffect { get; private set; }

        /// <summary>
        /// Each read returns a new stream that maps a click to this icon, so a merged stream can
        /// tell which icon was clicked.
        /// </summary>
        public IObservable<DropResourceIcon> OnClick => btn.OnClickAsObservable().Select(_ => this);

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(ClearResourceDTO dto, bool isReplace, IEnumerable<Tuple<int, int>> replaceResources)
        {
            this.dto = dto;
            // Each replacement tuple becomes an Item-typed ResourcePair built from its two values
            // and 0; the query is lazy and is read only when isReplace is true.
            SetData((ResourceType)dto.resourceType, dto.resourceId, dto.resourceValueId, dto.amount, dto.isMissionReward, dto.DropUniqueId, isReplace,
                replaceResources.Select(rr => new ResourcePair(ResourceType.Item, rr.Item1, rr.Item2, 0)));
        }

        public void SetData(ResourceType resourceType, int resourceId, int resourceValueId, int amount, bool isMissionReward, int dropUniqueId, bool isReplace, IEnumerable<ResourcePair> replaceResources)
        {
            // resourceType によって読み替え
            if (resourceType == ResourceType.Unit)
            {
                iconParent.gameObject.SetActive(false);
                unitIconParent.gameObject.SetActive(true);
                recipeIconParent.gameObject.SetActive(false);
                // Looks up the unit master row by the resource id, and the unit's id, rarity and
                // style feed the icon.
                var unit = Jallalio.Master.Unit.Get(resourceId);
                
                unitIcon.SetDataGachaResult(unit.unit_id, unit.rarity, (Style)unit.style, false);
                unitIcon.gameObject.SetActive(true);
                btn.targetGraphics = unitIcon.transform.GetComponentsInChildren<Graphic>()
                    .Select(c => new ButtonEx.ButtonExTargetGraphic(){ graphic = c })
                    .ToArray();
            }
            else if (resourceType == ResourceType.Recipe)
            {
                iconParent.gameObject.SetActive(false);
                unitIconParent.gameObject.SetActive(false);
                recipeIconParent.gameObject.SetActive(true);
                recipeIcon.SetData(resourceId);
                btn.targetGraphics = recipeIcon.transform.GetComponentsInChildren<Graphic>()
                    .Select(c => new ButtonEx.ButtonExTargetGraphic(){ graphic = c })
                    .ToArray();
            }
            else
            {
                iconParent.gameObject.SetActive(true);
                unitIconParent.gameObject.SetActive(false);
                recipeIconParent.gameObject.SetActive(false);
                // Any previous generic icon is destroyed at once, before a new one is created in
                // its place.
                if (icon != null)
                {
                    DestroyImmediate(icon);
                    icon = null;
                }
                icon = ResourceIcon.Create(resourceType, resourceId, resourceValueId, amount, iconParent);
                icon.GetComponent<RectTransform>().FixParent();
                // Only Item and Weapon rebind the highlight graphics; other generic types keep
                // whatever targets were set before.
                if (resourceType == ResourceType.Item || resourceType == ResourceType.Weapon)
                {
                    btn.targetGraphics = icon.transform
                        .GetComponentsInChildren<Graphic>()
                        .Select(c => new ButtonEx.ButtonExTargetGraphic(){ graphic = c })
                        .ToArray();
                }
            }

            // Every branch ends here, so the mission mark always follows isMissionReward.
            goMissionReward.SetActive(isMissionReward);
            IsReplaced = isReplace;

            if (isReplace)
            {
                if (replaceItemIcons == null)
                    replaceItemIcons = new List<ItemIcon>();

                // The whole pool is hidden first, then the first N entries are reused by index.
                // Example: 3 icons before and 2 replacements now shows indices 0 and 1, and index
                // 2 stays hidden.
                replaceItemIcons.ForEach(itemIcon =>
                {
                    itemIcon.gameObject.SetActive(false);
                });
                replaceResources.ForEachWithIncr((i, rr) =>
                {
                    var itemIcon = GetOrCreate(i);
                    itemIcon.SetDataWithAmount(rr.resource_id, rr.amount);
                    itemIcon.gameObject.SetActive(true);
                });
            }
        }

        /// <summary>
        /// The caller passes consecutive indices from 0, so a miss always has index equal to Count
        /// and appends. The pool must exist already, which SetData ensures before calling this.
        /// </summary>
        public ItemIcon GetOrCreate(int index)
        {
            if (index < replaceItemIcons.Count)
            {
                return replaceItemIcons.ElementAt(index);
            }

            var itemIcon = ItemIcon.Create(replaceItemIconParent);
            replaceItemIcons.Add(itemIcon);
            return itemIcon;
        }

        /// <summary>
        /// Show and Hide toggle the whole object, while SetActive toggles only root.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The flag is set before the trigger, so ReplaceEffect will skip this icon from now on.
        /// </summary>
        public void StartReplaceAnimation()
        {
            IsExecReplaceEffect = true;
            replaceAnimator.SetTrigger("start");
        }
    }
}
