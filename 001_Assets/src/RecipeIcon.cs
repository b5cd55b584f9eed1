/*
 * Shows a recipe's product as either a weapon image or an item image. The master recipe record
 * chosen by the id decides which. Clicks emit the icon itself so handlers can read RecipeID. Each
 * SetData shows one of the two image parents and hides the other.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class RecipeIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject itemParent;
        [SerializeField]
        private GameObject weaponParent;
        [SerializeField]
        private ItemRawImage itemImage;
        [SerializeField]
        private WeaponImage weaponImage;
        [SerializeField]
        private ButtonEx btn;
        public int RecipeID;

        #region Public
        public static RecipeIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/RecipeIcon";
            var icon = UICreator.Create<RecipeIcon>(path, parent, Vector3.one);
            return icon;
        }
        public IObservable<RecipeIcon> OnClick => btn.OnClickAsObservable().Select(_ => this);

        public void SetData(int recipe_id)
        {
            // The id is stored before the master lookup, so it is already set even if the recipe
            // type matches neither case below.
            RecipeID = recipe_id;

            var recipe = Jallalio.Master.Recipe.Get(recipe_id);

            // resource_type is stored as an int and compared against ResourceType values cast to
            // int.
            var res_type = recipe.resource_type;

            // Only the weapon and item types are handled. Any other type leaves both parents and
            // images as they were.
            switch (res_type)
            {
                case (int)ResourceType.Weapon:
                    SetWeapon(recipe.resource_id);
                    break;
                case (int)ResourceType.Item:
                    SetItem(recipe.resource_id);
                    break;
            }
        }

        private void SetWeapon(int weapon_id)
        {
            // The weapon id is set through the image's reactive property, and the item side is
            // hidden so only one image shows.
            weaponImage.weaponID.Value = weapon_id;

            itemParent.SetActive(false);
            weaponParent.SetActive(true);
        }
        private void SetItem(int item_id)
        {
            // The item id is set the same way, and the weapon side is hidden.
            itemImage.itemID.Value = item_id;

            itemParent.SetActive(true);
            weaponParent.SetActive(false);
        }

        #endregion
        public void Interactable(bool b)
        {
            // This switches interactable, while SetButtonEnable switches off the button component
            // itself.
            btn.interactable = b;
        }

        public void SetButtonEnable(bool b)
        {
            btn.enabled = b;
        }

    }
}
