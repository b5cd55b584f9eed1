/*
 * Shows the result of a purchase: the crystal count before and after, and an icon for the bought
 * item, with clicks on the confirm button exposed as a stream. Callers fill in the before count
 * and the item when a purchase starts, then the after count once billing completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseBuyCompletePopup : ItemPurchasePopupBase
    {
        [SerializeField]
        GameObject itemIconParent;

        [SerializeField]
        ButtonEx btnConfirm;

        [SerializeField]
        Text txtCrystalBefore;

        [SerializeField]
        Text txtCrystalAfter;

        ItemPurchaseItemIcon itemIcon;

        /// <summary>
        /// Instantiates a copy of the loaded prefab under parent and returns the copy, not the
        /// loaded asset.
        /// </summary>
        public static ItemPurchaseBuyCompletePopup Create(Transform parent)
        {
            var obj = ResourceLoader.Load<ItemPurchaseBuyCompletePopup>("Prefabs/ItemPurchase/ItemPurchaseBuyCompletePopup");
            obj = Instantiate(obj, parent);
            return obj;
        }

        public ItemPurchaseItemModel ItemModel { get; private set; }

        public IObservable<Unit> OnComfirm()
        {
            return btnConfirm.OnClickAsObservable();
        }

        public void SetBeforeCrystalCount(int count)
        {
            txtCrystalBefore.text = count.ToString();
        }

        public void SetAfterCrystalCount(int count)
        {
            txtCrystalAfter.text = count.ToString();
        }

        public bool HasItem
        {
            get
            {
                return itemIcon != null;
            }
        }

        /// <summary>
        /// Destroys any earlier icon's GameObject first, so at most one icon sits under
        /// itemIconParent; after the first call HasItem is true.
        /// </summary>
        public void Set(ItemPurchaseItemModel modelData)
        {
            ItemModel = modelData;
            if (itemIcon != null)
            {
                Destroy(itemIcon.gameObject);
            }
            itemIcon = ItemPurchaseItemIcon.Create(itemIconParent.transform, modelData);
        }
    }
}
