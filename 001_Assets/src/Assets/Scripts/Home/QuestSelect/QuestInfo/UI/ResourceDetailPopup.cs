/*
 * Shows a popup with the picture, name and description of one item, weapon or recipe, plus an end
 * date for limited items and recipes. Create loads the prefab through UICreator, and Awake wires
 * the confirm button and the close event to closing the topmost popup. SetData then picks the
 * filler for the resource type. Because the instance is reused, each filler turns its own image on
 * and the other two off.
 */
using Jallalio.Master;
using Jallalio.Quest;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class ResourceDetailPopup : PopupBase
    {
        [SerializeField]
        private WeaponImage weaponImage = default;
        [SerializeField]
        private ItemImage itemImage = default;
        [SerializeField]
        private RecipeIcon recipeIcon = default;
        [SerializeField]
        private ButtonEx btnConfirm = default;
        [SerializeField]
        private Text txtName = default;
        [SerializeField]
        private Text txtDescription = default;
        [SerializeField]
        private Text txtLimitedDate = default;
        [SerializeField]
        private GameObject goLimitedDate = default;
        public static ResourceDetailPopup Create()
        {
            string path = "Prefabs/UI/QuestInfo/ResourceDetailPopup";
            return UICreator.CreatePopup<ResourceDetailPopup>(path);
        }

        protected override void Awake()
        {
            base.Awake();
            // Confirm and the base close event share one handler, and the subscription ends with
            // the popup's GameObject.
            Observable.Merge(btnConfirm.OnClickAsObservable(), OnRaiseCloseEvent)
                .Subscribe(_ =>
                {
                    PopupManager.CloseLatest();
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// Only Item, Weapon and Recipe are handled and any other type throws
        /// NotImplementedException, so callers must filter other types out first.
        /// </summary>
        public void SetData(ResourceType resourceType, int resourceId)
        {
            switch (resourceType)
            {
                case ResourceType.Item:
                    SetItem(resourceId);
                    break;
                case ResourceType.Weapon:
                    SetWeapon(resourceId);
                    break;
                case ResourceType.Recipe:
                    SetRecipe(resourceId);
                    break;
                default:
                    throw new NotImplementedException("対応していないリソースタイプ " + resourceType);
            }
        }

        public void SetItem(int itemId)
        {
            itemImage.gameObject.SetActive(true);
            weaponImage.gameObject.SetActive(false);
            recipeIcon.gameObject.SetActive(false);
            Item item = Item.Get(itemId);
            itemImage.itemID.Value = itemId;
            this.txtName.text = item.item_name;
            this.txtDescription.text = item.item_description;

            // A failed parse leaves endAt at default(DateTime), so a missing or unparsable end_at
            // hides the date row; any successfully parsed date counts as limited.
            DateTime.TryParse(item.end_at, out DateTime endAt);
            var isLimited = endAt > default(DateTime);
            goLimitedDate.SetActive(isLimited);
            if (isLimited)
            {
                // In this custom format, / and : are the current culture's date and time
                // separators, and MM, dd, HH and mm are zero-padded, so 9:05 shows as 09:05.
                this.txtLimitedDate.text = endAt.ToString("～yyyy/MM/dd HH:mm");
            }
        }

        public void SetWeapon(int weaponId)
        {
            itemImage.gameObject.SetActive(false);
            weaponImage.gameObject.SetActive(true);
            recipeIcon.gameObject.SetActive(false);
            // The weapon path reads no end date, so the row is hidden here to clear whatever a
            // previous item or recipe left on it.
            goLimitedDate.SetActive(false);
            Weapon weapon = Weapon.Get(weaponId);
            weaponImage.weaponID.Value = weaponId;
            this.txtName.text = weapon.name;
            this.txtDescription.text = weapon.description;
        }

        public void SetRecipe(int recipeId)
        {
            weaponImage.gameObject.SetActive(false);
            itemImage.gameObject.SetActive(false);
            recipeIcon.gameObject.SetActive(true);
            Recipe recipe = Recipe.Get(recipeId);
            recipeIcon.SetData(recipeId);
            this.txtName.text = recipe.name;
            this.txtDescription.text = recipe.description;

            // End-date handling matches SetItem: a failed or empty parse hides the row.
            DateTime.TryParse(recipe.end_at, out DateTime endAt);
            var isLimited = endAt > default(DateTime);
            goLimitedDate.SetActive(isLimited);
            if (isLimited)
            {
                this.txtLimitedDate.text = endAt.ToString("～yyyy/MM/dd HH:mm");
            }
        }
    }
}
