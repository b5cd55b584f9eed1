/*
 * Shows the result after a shop purchase. CreatePopup instantiates the popup under the popup
 * parent. OpenPopup fills in the message, shows either the item panel or the weapon-limit panel,
 * and shows the currency balance before and after the purchase. It then loads the currency icon,
 * binds the confirm button and the close event to onConfirm, and finally opens the popup through
 * PopupManager.
 */
using System;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Shop
{
	public class ShopBuyCompletePopup : PopupBase
    {
        [SerializeField] private Text txtBuyMsg;
        [SerializeField] private ShopItemIcon itemIcon;

        [SerializeField] private RectTransform itemUI;
        [SerializeField] private RectTransform weaponLimitUI;
        [SerializeField] private Text txtWeaponLimitBefore;
        [SerializeField] private Text txtWeaponLimitAfter;
        
        [SerializeField] private Text txtResourceHasBefore;
        [SerializeField] private Text txtResourceHasAfter;
        [SerializeField] private RawImage[] imgResourceIcon;

        [SerializeField] private ButtonEx btnConfirm;

        /// <summary>
        /// Holds the subscription that calls onConfirm. It is replaced on each OpenPopup and
        /// released in OnDestroy.
        /// </summary>
        private IDisposable disposable;

        public static ShopBuyCompletePopup CreatePopup()
        {
            var prefab = ResourceLoader.Load<ShopBuyCompletePopup>("Prefabs/UI/Shop/ShopBuyCompletePopup");
            var obj = MonoBehaviour.Instantiate(prefab, CanvasManager.Instance.PopupParent);
            return obj;
        }

        public void OpenPopup(ShopBuyModel buyModel, Action onConfirm)
        {
            txtBuyMsg.text = WordManager.GetWordFormat("shop_buy_message3", buyModel.ItemModel.ItemName, buyModel.Count);
            // Exactly one of the two panels is shown, chosen by IsWeaponLimitItem.
            itemUI.gameObject.SetActive(!buyModel.ItemModel.IsWeaponLimitItem);
            weaponLimitUI.gameObject.SetActive(buyModel.ItemModel.IsWeaponLimitItem);

            // ポイント
            var afterPoint = buyModel.ItemModel.ShopModelData.Point;
            // ShopModelData.Point is used as the balance after the purchase, and the balance
            // before is rebuilt by adding back the spent amount. For example, after = 500, Count =
            // 3 and Price = 100 gives before = 500 + 300 = 800.
            var beforePoint = afterPoint + buyModel.Count * buyModel.ItemModel.Price;
            txtResourceHasBefore.text = beforePoint.ToString();
            txtResourceHasAfter.text = afterPoint.ToString();

            // 最大所持別実武器
            txtWeaponLimitBefore.text = buyModel.BeforeUserMaxWeaponCount.ToString();
            // The after value is read from LocalUser when the popup opens, so the user data must
            // already reflect the purchase by then.
            txtWeaponLimitAfter.text = LocalUser.Instance.MaxWeaponCount.ToString();

            // The icons stay hidden until the texture arrives, so none shows an empty image.
            foreach (var iconUi in imgResourceIcon)
            {
                iconUi.gameObject.SetActive(false);
            }

            // アイコン
            ResourceLoader.LoadTexture(buyModel.ItemModel.PriceResourceType, buyModel.ItemModel.PriceResourceId, gameObject, CurrencyIconType.x64)
                .Subscribe(tex =>
                {
                    // Every icon slot gets the same currency texture and is then shown.
                    foreach (var iconUi in imgResourceIcon)
                    {
                        iconUi.texture = tex;
                        iconUi.gameObject.SetActive(true);
                    }
                });
            
            itemIcon.Set(buyModel.ItemModel);
            
            // Disposes the previous binding first, so calling OpenPopup again does not call
            // onConfirm more than once per click.
            disposable.DisposeSafe();
            disposable = Observable.Merge(btnConfirm.OnClickAsObservable(), OnRaiseCloseEvent)
                .Subscribe(_ =>
                {
                    // Runs for each confirm click and for each close event alike.
                    onConfirm();
                });
            
            // The popup is opened only after all of its content has been set.
            PopupManager.Open(this);
        }

        /// <summary>
        /// Releases the confirm binding together with the popup.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            disposable.DisposeSafe();
        }
    }
}
