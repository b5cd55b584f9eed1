/*
 * Display-only summary after a sale: it shows the item, the item count before and after, and the
 * gold before and after, all passed in by the caller. The only output is OnClickConfirm, which
 * fires for the confirm button or the base close event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;

namespace Jallalio.UI
{
    public class ItemSellResultPopup : PopupBase
    {
        [SerializeField]
        private ItemContentUI itemContent;
        [SerializeField]
        private ButtonEx btnConfirm;
        [SerializeField]
        private Text txtBeforeValue;
        [SerializeField]
        private Text txtAfterValue;
        [SerializeField]
        private Text txtBeforeGold;
        [SerializeField]
        private Text txtAfterGold;

        public static ItemSellResultPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemSellResultPopup";
            return UICreator.CreatePopup<ItemSellResultPopup>(path);
        }

        /// <summary>
        /// Either the button or closing the popup counts as confirming, so the caller needs one
        /// subscription.
        /// </summary>
        public IObservable<Unit> OnClickConfirm { get { return Observable.Merge(btnConfirm.OnClickAsObservable(), OnRaiseCloseEvent); } }

        public void SetData(ItemModel item , int before, int after, int beforeGold, int afterGold)
        {
            itemContent.SetView(item);
            txtBeforeValue.text = before.FormatGold();
            txtAfterValue.text = after.FormatGold();

            txtBeforeGold.text = beforeGold.FormatGold();
            txtAfterGold.text = afterGold.FormatGold();

            // Only the after values are coloured; the before values keep the prefab's colours.
            txtAfterValue.color = ColorExtensions.WaterMelon;
            txtAfterGold.color = ColorExtensions.Emerald;
        }
    }
}
