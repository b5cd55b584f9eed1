/*
 * Confirmation popup shown before using an item: it displays the item, a message, and the
 * caller-supplied value and stamina before and after use. OnClickYes reports acceptance; OnClickNo
 * covers both the No button and the base close event. The model is kept in Item so the handler of
 * Yes can read it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;

namespace Jallalio.UI
{
    public class ItemUsePopup : PopupBase
    {
        [SerializeField]
        private ItemContentUI itemContent;
        [SerializeField]
        private ButtonEx btnYes;
        [SerializeField]
        private ButtonEx btnNo;
        [SerializeField]
        private Text txtMessage;
        [SerializeField]
        private Text txtBeforeValue;
        [SerializeField]
        private Text txtAfterValue;
        [SerializeField]
        private Text txtBeforeStamina;
        [SerializeField]
        private Text txtAfterStamina;

        public static ItemUsePopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemUsePopup";
            return UICreator.CreatePopup<ItemUsePopup>(path);
        }

        public ItemModel Item { get; private set; }

        public IObservable<Unit> OnClickYes { get { return btnYes.OnClickAsObservable(); } }
        /// <summary>
        /// Closing the popup by its close event counts as answering No.
        /// </summary>
        public IObservable<Unit> OnClickNo { get { return Observable.Merge(btnNo.OnClickAsObservable(), OnRaiseCloseEvent); } }

        public void SetData(ItemModel item, string message, int before , int after, int beforeStamina, int afterStamina)
        {
            Item = item;

            itemContent.SetView(item);

            // The after-stamina value is formatted like the other numbers and then wrapped by
            // ToEmerald, so it differs from the before value only in colour.
            var valueAfterStamina = ColorExtensions.ToEmerald(string.Format("{0}", afterStamina.FormatGold()));

            txtMessage.text = message;
            txtBeforeValue.text = before.FormatGold();
            txtAfterValue.text = after.FormatGold();
            txtBeforeStamina.text = beforeStamina.FormatGold();
            txtAfterStamina.text = valueAfterStamina;
        }
    }
}
