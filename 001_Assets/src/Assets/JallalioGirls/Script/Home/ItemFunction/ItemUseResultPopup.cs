/*
 * Result popup shown after an item is used, repeating the item, a message, and the value and
 * stamina before and after. Its single OnClick stream fires for the confirm button or the base
 * close event. The model is kept in Item for the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;

namespace Jallalio.UI
{
    public class ItemUseResultPopup : PopupBase
    {
        [SerializeField]
        private ItemContentUI itemContent;
        [SerializeField]
        private ButtonEx btnConfirm;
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

        public static ItemUseResultPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemUseResultPopup";
            return UICreator.CreatePopup<ItemUseResultPopup>(path);
        }

        public ItemModel Item { get; private set; }

        /// <summary>
        /// Both the confirm button and the close event end up in this one stream.
        /// </summary>
        public IObservable<Unit> OnClick { get { return Observable.Merge(btnConfirm.OnClickAsObservable(), OnRaiseCloseEvent); } }

        public void SetData(ItemModel item , string message, int before , int after, int beforeStamina, int afterStamina)
        {
            Item = item;

            itemContent.SetView(item);

            // The after-stamina number goes through string.Format without FormatGold before being
            // coloured by ToEmerald.
            var valueAfterStamina = ColorExtensions.ToEmerald(string.Format("{0}", afterStamina));

            txtMessage.text = message;
            txtBeforeValue.text = before.FormatGold();
            txtAfterValue.text = after.FormatGold();
            // Stamina values here use plain ToString, while the item values on the lines above use
            // FormatGold.
            txtBeforeStamina.text = beforeStamina.ToString();
            txtAfterStamina.text = valueAfterStamina;
        }
    }
}
