/*
 * Shows one item's details through ItemContentUI and offers Use, Sell or Confirm buttons, exposing
 * each click as an observable for the caller to handle. SetData stores the model, renders it and
 * picks which buttons appear. SetDataInMissionDrop renders the item without storing it and shows
 * only Confirm. Use and Sell clicks emit the stored model; Close and Confirm emit Unit.
 */
using Jallalio.Master;
using Jallalio.Model;
using System;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ItemDetailPopup : PopupBase
    {
        [SerializeField]
        private ItemContentUI itemContent;
        [SerializeField]
        private ButtonEx btnUse;
        [SerializeField]
        private ButtonEx btnSell;
        [SerializeField]
        private ButtonEx btnConfirm;
        [SerializeField]
        private Text txtUse;
        [SerializeField]
        private Text txtSell;
        [SerializeField]
        private Text txtConfirm;

        /// <summary>
        /// Assigned only by SetData and read when Use or Sell is clicked.
        /// </summary>
        private ItemModel item;

        public static ItemDetailPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemDetailPopup";
            return UICreator.CreatePopup<ItemDetailPopup>(path);
        }

        public IObservable<Unit> OnClickClose
        {
            get
            {
                return OnRaiseCloseEvent;
            }
        }

        public IObservable<ItemModel> OnClickUse
        {
            get
            {
                // The selector reads the field at each click, not when the property is read, so a
                // subscription made before SetData still emits the model set later.
                return btnUse.OnClickAsObservable().Select(_ => this.item);
            }
        }

        public IObservable<ItemModel> OnClickSell
        {
            get
            {
                return btnSell.OnClickAsObservable().Select(_ => this.item);
            }
        }

        public IObservable<Unit> OnClickConfirm
        {
            get
            {
                return btnConfirm.OnClickAsObservable();
            }
        }

        public void SetData(ItemModel item)
        {
            this.item = item;
            itemContent.SetView(item);

            // Use is offered only for category 9; whether selling is offered is left to the
            // model's own check.
            var displayUse = item.master.item_category == 9;
            var displaySell = item.IsAvailableSell();
            SetDisplayButton(displayUse, displaySell);
        }

        public void SetDataInMissionDrop(ItemModel item)
        {
            itemContent.SetView(item);
            SetDisplayButton(false, false);
        }

        private void SetDisplayButton(bool displayUse, bool displaySell)
        {
            btnUse.gameObject.SetActive(displayUse);
            btnSell.gameObject.SetActive(displaySell);
            // Confirm is the fallback button: with use false and sell false only Confirm shows; if
            // either is true Confirm is hidden.
            btnConfirm.gameObject.SetActive(!displayUse && !displaySell);
        }
    }
}
