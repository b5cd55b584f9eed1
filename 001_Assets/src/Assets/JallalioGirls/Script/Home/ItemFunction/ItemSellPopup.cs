/*
 * Lets the player choose how many of one item to sell, using a slider as the single source of the
 * quantity. Slider changes are copied into SellAmount, and the plus, minus and max buttons only
 * expose clicks; SetSliderValue and SetSliderValueMax move the slider, which then updates
 * SellAmount. UpdateDisplay recomputes the gold preview and button states for a given amount;
 * nothing in this class calls it, so the owner must. SetData has to run before GetInfo or
 * UpdateDisplay can use the item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Model;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class ItemSellPopup : PopupBase
    {
        [SerializeField]
        private ItemContentUI itemContent;
        [SerializeField]
        private ButtonEx btnPlus;
        [SerializeField]
        private ButtonEx btnMinus;
        [SerializeField]
        private ButtonEx btnMax;
        [SerializeField]
        private ButtonEx btnCancel;
        [SerializeField]
        private ButtonEx btnDecide;
        [SerializeField]
        private Text txtSellItemValue;
        [SerializeField]
        private Text txtPossessionItemValue;
        [SerializeField]
        private Text txtPossessionGold;
        [SerializeField]
        private Text txtAfterGold;
        [SerializeField]
        private Slider slider;

        private ItemModel item;

        /// <summary>
        /// Receives the truncated integer slider value; disposed in OnDestroy.
        /// </summary>
        public IntReactiveProperty SellAmount { get; private set; } = new IntReactiveProperty();

        public static ItemSellPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemSellPopup";
            return UICreator.CreatePopup<ItemSellPopup>(path);
        }

        public IObservable<Unit> OnClickMax { get { return btnMax.OnClickAsObservable(); } }
        public IObservable<Unit> OnClickPlus { get { return btnPlus.OnClickAsObservable(); } }
        public IObservable<Unit> OnClickMinus { get { return btnMinus.OnClickAsObservable(); } }
        /// <summary>
        /// Cancel and the base close event lead to the same stream, so the caller treats both as
        /// cancelling.
        /// </summary>
        public IObservable<Unit> OnClickCancel { get { return Observable.Merge(btnCancel.OnClickAsObservable(), OnRaiseCloseEvent); } }
        public IObservable<Unit> OnClickDecide { get { return btnDecide.OnClickAsObservable(); } }
        /// <summary>
        /// Pairs the item id with the current sell count, read at the moment of access.
        /// </summary>
        public Tuple<int, int> GetInfo { get { return new Tuple<int, int>(item.id, SellAmount.Value); } } 
        public ItemModel Item { get { return item; } }

        public int MaxValue { get; private set; }
        public int MinValue { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Tied to the GameObject, so the subscription ends when the popup is destroyed.
            slider.OnValueChangedAsObservable().Subscribe(val => {
                SellAmount.Value = (int)val;
            }).AddTo(gameObject);
        }


        public void SetData(ItemModel item)
        {
            this.item = item;

            // Forcing the notification makes subscribers see 0 even if SellAmount already held 0
            // from an earlier item.
            this.SellAmount.SetValueAndForceNotify(0);
            itemContent.SetView(item);

            txtPossessionItemValue.text = item.amount.ToString();

            // The slider is reset before its range is set; the maximum equals the owned amount, so
            // the slider cannot go past what the player has.
            slider.value = 0;
            slider.minValue = 0;
            slider.maxValue = item.amount;
        }

        public void UpdateDisplay(int amount)
        {
            btnDecide.interactable = amount > 0;

            int userGold = LocalUser.Instance.Gold.Value;
            int value = 0;
            // 99 is the plus-button limit only when no item has been set.
            int max = 99;

            if (item != null)
            {
                // Example: sell_price 50, amount 3 and 1000 gold give value 150 and an after-sale
                // total of 1150, shown in emerald; with amount 0 the total equals current gold in
                // grey.
                value = item.sell_price * amount;
                max = item.amount;
            }

            txtPossessionGold.text = userGold.FormatGold();
            
            txtAfterGold.text = (userGold + value).FormatGold();
            txtAfterGold.color = (value > 0) ? ColorExtensions.Emerald : ColorExtensions.CharcoalGrey;

            txtSellItemValue.text = amount.ToString();
            txtSellItemValue.color = (amount > 0) ? ColorExtensions.WaterMelon : ColorExtensions.CharcoalGrey;

            // Plus is disabled at the owned amount and minus at zero, matching the slider's range.
            btnPlus.interactable = amount < max;
            btnMinus.interactable = amount > 0; 
        }

        public void SetSliderValue(int addValue)
        {
            // The slider clamps to its range, so adding past either end stops at 0 or the owned
            // amount.
            slider.value += addValue;
        }

        public void SetSliderValueMax()
        {
            slider.value = slider.maxValue;
        }

        protected override void OnDestroy()
        {
            // Disposed before the base cleanup; the null check covers a popup destroyed before the
            // property was created.
            SellAmount?.Dispose();

            base.OnDestroy();
        }
    }
}
