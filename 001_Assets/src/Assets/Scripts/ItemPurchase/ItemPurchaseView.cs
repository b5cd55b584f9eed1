/*
 * Hosts the item list page under the overlay page parent and opens that list as a counted popup
 * through the purchase manager.
 */
using UnityEngine;
using UniRx;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseView : MonoBehaviour
    {
        [SerializeField]
        ItemPurchaseItemList itemList;
        /// <summary>
        /// Instantiates the prefab, resets its transform and activates it; the presenter then hides
        /// it until the data arrives.
        /// </summary>
        public static ItemPurchaseView Create()
        {
            var go = ResourceLoader.Load<ItemPurchaseView>(ItemPurchaseManager.PrefabPath + "ItemPurchaseView");
            go = Instantiate(go, CanvasManager.Instance.OverlayPageParent);
            go.transform.ResetTRS();
            go.gameObject.SetActive(true);
            return go;
        }

        public ItemPurchaseItemList ItemList
        {
            get
            {
                return itemList;
            }
        }

        public void OpenItemList()
        {
            ItemPurchaseManager.OpenPopup(ItemList);
        }
    }
}
