/*
 * Displays one purchasable item: name and description are set at once, while the icon texture
 * loads asynchronously from the asset bundle path "TexturePurchase/" plus the item's Icon value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseItemIcon : MonoBehaviour
    {
        [SerializeField]
        Text txtName;

        [SerializeField]
        Text txtDescription;

        [SerializeField]
        RawImage imgItemIcon;

        public static ItemPurchaseItemIcon Create(Transform parent, ItemPurchaseItemModel model)
        {
            var obj = ResourceLoader.Load<ItemPurchaseItemIcon>("Prefabs/ItemPurchase/ItemIcon");
            obj = Instantiate(obj, parent);
            obj.Set(model);
            return obj;
        }

        public void Set(ItemPurchaseItemModel modelData)
        {
            txtName.text = modelData.Item.Name;
            txtDescription.text = modelData.Item.Description;

            // The image stays hidden until the texture arrives, so no empty or stale icon shows;
            // the load subscription ends with this GameObject.
            imgItemIcon.gameObject.SetActive(false);
            ResourceLoader.LoadFromAssetBundleAsync<Texture>("TexturePurchase/" + modelData.Item.Icon, gameObject)
                .Subscribe(tex =>
                {
                    imgItemIcon.texture = tex;
                    imgItemIcon.gameObject.SetActive(true);
                })
                .AddTo(gameObject);
        }
    }
}
