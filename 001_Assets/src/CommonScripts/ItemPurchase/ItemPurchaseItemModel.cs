/*
 * Wraps one billing item from the top response and derives display values from it: remaining sale
 * time, formatted price, subscription status and stock. The end time is parsed once in the
 * constructor. Remaining time is recomputed against TimeEx.NowDateTime on every call.
 */
using System;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseItemModel : IDisposable
    {
        private DateTime endAt;

        private Spy.Billing.ResponseTop.Types.Item item;

        public ItemPurchaseItemModel(Spy.Billing.ResponseTop.Types.Item item)
        {
            this.item = item;

            // Without an end string endAt keeps its default value, and HasLimitTime reports false
            // so that value is never shown.
            if (!string.IsNullOrEmpty(item.EndAt))
            {
                this.endAt = System.DateTime.Parse(this.item.EndAt);
            }
        }

        public int PurchasableTime
        {
            get
            {
                // Counts the item's purchasable time down by whole seconds elapsed since the
                // presenter's UpdateTime. For example, 30 with 12.7 s elapsed gives 18, and the
                // result goes negative once the wait has passed.
                var purchaseTimeWithSecond = Item.PurchasableTime - (int)(TimeEx.realtimeSinceStartup - ItemPurchasePresenter.UpdateTime);
                return purchaseTimeWithSecond;
            }
        }

        public Spy.Billing.ResponseTop.Types.Item Item
        {
            get
            {
                return item;
            }
        }

        public bool HasLimitTime
        {
            get
            {
                return !string.IsNullOrEmpty(item.EndAt);
            }
        }

        public TimeSpan GetLimitTimeSpan()
        {
            return this.endAt - TimeEx.NowDateTime();
        }

        public bool IsTimeOut
        {
            get
            {
                if (!this.HasLimitTime)
                {
                    return false;
                }

                // Zero or less remaining counts as timed out; items without an end time never time
                // out.
                return GetLimitTimeSpan().TotalSeconds <= 0;
            }
        }

        public string ToLimitTimeString()
        {
            if (this.HasLimitTime == false)
            {
                return string.Empty;
            }

            var t = GetLimitTimeSpan();

            // An expired span shows zeros instead of negative parts.
            if (t.TotalSeconds <= 0)
            {
                return "00:00:00";
            }

            // A day or more shows only the localized day count; e.g. 1 day 5 h gives the day text,
            // while 5 h 3 min 9 s gives "05:03:09".
            if (t.Days > 0)
            {
                return WordManager.GetWordFormat("purchase_item_day", t.Days);
            }

            var h = t.Hours.ToString("00");
            var m = t.Minutes.ToString("00");
            var s = t.Seconds.ToString("00");

            return $"{h}:{m}:{s}";
        }

        public string PriceString
        {
            get
            {
                // Yen sign with group separators, e.g. 1200 gives "￥1,200".
                return $"￥{Item.Price.ToString("#,0")}";
            }
        }

        public bool IsSubscriptionItem
        {
            get
            {
                // A subscription id of zero marks a normal item.
                return Item.SubscriptionId != 0;
            }
        }

        public bool HasStock
        {
            get
            {
                // A stock count of -1 means unlimited; otherwise only a positive count is in
                // stock.
                if (Item.StockCount == -1)
                {
                    return true;
                }

                return Item.StockCount > 0;
            }
        }

        public void Dispose()
        {
        }
    }
}
