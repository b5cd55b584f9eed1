/*
 * Item list popup. It builds one item UI per model in a horizontal scroll view, shows the owned
 * crystal count, and exposes purchase, subscription, close and two info-button events. Each item
 * UI gets this popup's shared purchase and subscription subjects, so a press on any entry surfaces
 * through OnPurchase or OnSubscription here. Scrolling refreshes the left and right arrow images
 * from the horizontal position.
 */
using System;
using System.Collections.Generic;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseItemList : ItemPurchasePopupBase
    {
        [SerializeField]
        private ItemPurchaseItemUI itemUIPrefab;

        [SerializeField]
        private Text txtHasCrystal;

        [SerializeField]
        private ButtonEx btnFundSettlement;

        [SerializeField]
        private ButtonEx btnSpecifiedCommercialTransactions;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private Image imgLeftArrow;

        [SerializeField]
        private Image imgRightArrow;

        /// <summary>
        /// Entries created by the latest SetItemList call, in model order.
        /// </summary>
        private List<ItemPurchaseItemUI> itemUIList = new List<ItemPurchaseItemUI>();

        /// <summary>
        /// Shared with every item UI; each entry pushes its model here when bought.
        /// </summary>
        private Subject<ItemPurchaseItemModel> onPurchase = new Subject<ItemPurchaseItemModel>();

        private Subject<ItemPurchaseItemModel> onSubscription = new Subject<ItemPurchaseItemModel>();

        public List<ItemPurchaseItemUI> ItemUIList
        {
            get
            {
                return itemUIList;
            }
        }

        public IObservable<ItemPurchaseItemModel> OnPurchase()
        {
            return onPurchase;
        }

        public IObservable<ItemPurchaseItemModel> OnSubscription()
        {
            return onSubscription;
        }

        /// <summary>
        /// Rebuilds the list from scratch. Earlier entries are destroyed and cleared first so
        /// repeated calls do not stack, and an empty list leaves no entries.
        /// </summary>
        public void SetItemList(List<ItemPurchaseItemModel> itemList)
        {
            for (int i = 0; i < itemUIList.Count; i++)
            {
                Destroy(itemUIList[i].gameObject);
            }
            itemUIList.Clear();

            for (int i = 0; i < itemList.Count; i++)
            {
                // The prefab is instantiated under the scroll content, so entries lay out inside
                // the scroll view.
                var itemUI = Instantiate(itemUIPrefab, scrollRect.content);
                itemUI.gameObject.SetActive(true);
                // Passing the shared subjects lets every entry report into the same two streams.
                itemUI.Set(itemList[i], onPurchase, onSubscription);

                itemUIList.Add(itemUI);
            }

            // Jumps to the left end and then refreshes the arrows: at 0 the left arrow hides and
            // the right arrow shows.
            scrollRect.horizontalNormalizedPosition = 0.0f;

            UpdateArrow();
        }

        protected override void Awake()
        {
            base.Awake();

            scrollRect.onValueChanged.AddListener(OnScroll);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only onPurchase is disposed here; each item UI also disposes this same subject in
            // its own OnDestroy.
            onPurchase.Dispose();

            // Removes the scroll listener registered in Awake.
            scrollRect.onValueChanged.RemoveListener(OnScroll);
        }

        public void SetCrystalCount(int count)
        {
            // "#,0" adds group separators, e.g. 12345 gives "12,345".
            txtHasCrystal.text = $"{count.ToString("#,0")}";
        }

        public IObservable<Unit> OnCloseButton()
        {
            return OnRaiseCloseEvent;
        }

        public IObservable<Unit> OnFundSettlement()
        {
            return btnFundSettlement.OnClickAsObservable();
        }

        public IObservable<Unit> OnSpecifiedCommercialTransactions()
        {
            return btnSpecifiedCommercialTransactions.OnClickAsObservable();
        }

        void OnScroll(Vector2 scrollValue)
        {
            UpdateArrow();
        }

        void UpdateArrow()
        {
            // Each arrow hides within 0.05 of its own end: at 0.03 only the right arrow shows, at
            // 0.5 both show, and at 0.97 only the left arrow shows.
            imgLeftArrow.gameObject.SetActive(scrollRect.horizontalNormalizedPosition > 0.05f);
            imgRightArrow.gameObject.SetActive(scrollRect.horizontalNormalizedPosition < 0.95f);
        }
    }
}
