/*
 * Holds the purchase screen's data: a reactive crystal count the presenter binds to the view, and
 * the list of item models built from the server's item list.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Jallalio.Networking;
using Google.Protobuf.Collections;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseModel : IDisposable
    {
        ReactiveProperty<int> crystalCount = new ReactiveProperty<int>();
        List<ItemPurchaseItemModel> itemListModel = new List<ItemPurchaseItemModel>();

        public IReactiveProperty<int> CrystalCount
        {
            get
            {
                return crystalCount;
            }
        }

        public List<ItemPurchaseItemModel> ItemListModel
        {
            get
            {
                return itemListModel;
            }
        }

        public void AddItem(ItemPurchaseItemModel itemModel)
        {
            itemListModel.Add(itemModel);
        }

        /// <summary>
        /// Wraps each protobuf item in its own ItemPurchaseItemModel and appends it, so repeated
        /// calls add to the list rather than replace it.
        /// </summary>
        public void AddItem(RepeatedField<Spy.Billing.ResponseTop.Types.Item> itemList)
        {
            foreach (Spy.Billing.ResponseTop.Types.Item item in itemList)
            {
                AddItem(new ItemPurchaseItemModel(item));
            }
        }

        /// <summary>
        /// Disposes the count and every item model, then empties the list; the CrystalCount
        /// property must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            crystalCount.Dispose();

            for(int i = 0;i < ItemListModel.Count;i++)
            {
                ItemListModel[i].Dispose();
            }
            itemListModel.Clear();
        }
    }
}
