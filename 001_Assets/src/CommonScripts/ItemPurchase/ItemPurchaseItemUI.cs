/*
 * One entry in the item list. Set takes a model plus the list's shared purchase and subscription
 * subjects, creates the item icon, fills price and stock, then shows either the subscription
 * layout or the default one. The default layout shows the sale-limit countdown and an optional
 * label banner. The subscription layout shows the user's expiration when the user's subscription
 * matches this item. Button handlers push the model into the shared subjects. UpdateLimitTime
 * refreshes the countdown, can re-enable buying, and reports whether the sale has ended.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseItemUI : MonoBehaviour
    {
        [SerializeField]
        private Image defaultBackground;

        [SerializeField]
        private Image subscriptionBackground;

        [SerializeField]
        private Text txtPrice;

        [SerializeField]
        private Text txtStock;

        [SerializeField]
        private Text txtDateTime;

        [SerializeField]
        private Text txtLimitDateTime;

        [SerializeField]
        private GameObject stockRoot;

        [SerializeField]
        private GameObject timeRoot;

        [SerializeField]
        private ButtonEx btnBuy;

        [SerializeField]
        private RectTransform banner;

        [SerializeField]
        private Text txtBanner;

        [SerializeField]
        private GameObject itemIconParent;

        [SerializeField]
        private GameObject[] subscriptionUI;

        [SerializeField]
        private GameObject[] defaultUI;

        private ItemPurchaseItemModel modelData;

        /// <summary>
        /// Not created here: Set assigns the list's shared subject.
        /// </summary>
        private Subject<ItemPurchaseItemModel> onPurchase;

        /// <summary>
        /// The subject created here is replaced by the list's shared subscription subject in Set.
        /// </summary>
        private Subject<ItemPurchaseItemModel> onSubscriptionInfo = new Subject<ItemPurchaseItemModel>();

        public IObservable<ItemPurchaseItemModel> OnSubscriptionInfo
        {
            get
            {
                return onSubscriptionInfo;
            }
        }

        void SetSubscriptionUI()
        {
            for (int i = 0; i < subscriptionUI.Length; i++)
            {
                subscriptionUI[i].SetActive(true);
            }

            subscriptionBackground.gameObject.SetActive(true);

            // Subscription items never show the countdown area.
            timeRoot.gameObject.SetActive(false);

            // The expiration line appears only when the local user's subscription id equals this
            // item's id.
            if (LocalUser.Instance.UserSubscription.subscriptionId == modelData.Item.SubscriptionId)
            {
                txtLimitDateTime.gameObject.SetActive(true);
                txtLimitDateTime.text = WordManager.GetWordFormat("purchase_item_limit_datetime", LocalUser.Instance.UserSubscription.ExpirationAt.ToString("yyyy/M/d HH:mm"));
            }
            else
            {
                txtLimitDateTime.gameObject.SetActive(false);
            }

            // Overrides the stock-based state set earlier in Set. Buying is enabled only once
            // PurchasableTime has reached zero or below, whatever the stock.
            btnBuy.interactable = modelData.PurchasableTime <= 0;
        }


        void SetDefaultUI()
        {
            for (int i = 0; i < defaultUI.Length; i++)
            {
                defaultUI[i].SetActive(true);
            }

            defaultBackground.gameObject.SetActive(true);

            UpdateLimitTimeLabel();

            // LabelType 0 means no banner. Other values pick a text key made of the prefix plus
            // the number, e.g. 2 gives "purchase_item_label_2".
            if (modelData.Item.LabelType == 0)
            {
                banner.gameObject.SetActive(false);
            }
            else
            {
                banner.gameObject.SetActive(true);
                txtBanner.text = WordManager.GetWord("purchase_item_label_" + modelData.Item.LabelType);
            }
        }

        void UpdateLimitTimeLabel()
        {
            var str = modelData.ToLimitTimeString();
            // Items without an end time give an empty string, which hides the time area.
            this.timeRoot.gameObject.SetActive(str.Length > 0);
            SetDateTime(str);
        }

        public void Set(ItemPurchaseItemModel modelData, Subject<ItemPurchaseItemModel> onPurchase, Subject<ItemPurchaseItemModel> onSubscription)
        {
            // The subjects and model are stored first because the button handlers and later
            // refreshes read them.
            onSubscriptionInfo = onSubscription;

            this.onPurchase = onPurchase;

            this.modelData = modelData;

            Jallalio.ItemPurchase.ItemPurchaseItemIcon.Create(itemIconParent.transform, modelData);

            txtPrice.text = modelData.PriceString;

            // The stock area is hidden for unlimited stock (-1) and shown for 0 or more. The stock
            // text is filled either way.
            stockRoot.gameObject.SetActive(modelData.Item.StockCount >= 0);
            txtStock.text = WordManager.GetWordFormat("purchase_item_stock_text", modelData.Item.StockCount);

            //在庫
            btnBuy.interactable = modelData.HasStock;


            // Every layout-specific object and both backgrounds are switched off first, so the
            // chosen layout only turns its own set back on.
            for (int i = 0; i < subscriptionUI.Length; i++)
            {
                subscriptionUI[i].SetActive(false);
            }

            for (int i = 0; i < defaultUI.Length; i++)
            {
                defaultUI[i].SetActive(false);
            }

            defaultBackground.gameObject.SetActive(false);
            subscriptionBackground.gameObject.SetActive(false);

            if (this.modelData.IsSubscriptionItem)
            {
                SetSubscriptionUI();
            }
            else
            {
                SetDefaultUI();
            }
        }

        public void SetDateTime(string text)
        {
            txtDateTime.text = text;
        }

        public void OnSubscriptionInfoButton()
        {
            onSubscriptionInfo.OnNext(modelData);
        }

        public void OnPurchase()
        {
            onPurchase.OnNext(modelData);
        }

        void OnDestroy()
        {
            // The subject disposed here is the list's shared purchase subject, not one owned by
            // this entry.
            onPurchase.Dispose();
        }

        public bool UpdateLimitTime()
        {
            UpdateLimitTimeLabel();

            // Only ever enables the button, and only when stock remains, the button is off and the
            // purchasable wait has reached zero. A subscription entry disabled by a pending wait
            // turns on here once PurchasableTime hits 0.
            if (modelData.HasStock && btnBuy.interactable == false && modelData.PurchasableTime <= 0)
            {
                btnBuy.interactable = true;
            }

            // True only for items with an end time that has passed.
            return modelData.IsTimeOut;
        }
    }
}
