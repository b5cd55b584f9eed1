/*
 * Builds the item list for one of several modes from the local user's item collections, narrows it
 * by the filter that belongs to the current mode, and orders it by ID or sell price. Initialize
 * must run before UpdateFilter or DisplayModels, because it creates the three mode filters and the
 * sort that those methods read. UpdateMode stores the mode and re-runs UpdateFilter, which
 * rebuilds filteredModels from BaseModels and then applies at most one filter. The Where-based
 * filters are deferred LINQ queries, so they see the user's collections as they are when
 * enumerated.
 */
using Jallalio.Home;
using Jallalio.Master;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Model
{
    public class ItemListWithFilterSort:ListWithFilterSortBase<ItemModel>
    {
        /// <summary>
        /// Keeps its default value until UpdateMode sets it, and BaseModels sends any mode not
        /// listed in its switch to the All branch.
        /// </summary>
        private ItemListMode mode;

        public ItemListWithFilterSort()
        {
        }

        public FilterContentModel QuestModeFilter { get; private set; }
        public FilterContentModel MaterialModeFilter { get; private set; }
        public FilterContentModel OtherModeFilter { get; private set; }


        public override IEnumerable<ItemModel> BaseModels()
        {
            var user = LocalUser.Instance;
            switch (mode)
            {
                case ItemListMode.Quest:
                    // Quest items with no master ItemQuest entry are dropped. Type 4 entries are
                    // also left out here, because they are listed under Other instead.
                    return user.ItemQuest.Values.Where(item => {
                        var itemQuest = ItemQuest.Get(item.id);
                        if (itemQuest == null)
                        {
                            return false;
                        }
                        return itemQuest.type != 4;
                    });
                case ItemListMode.Material:
                    return user.Item.Values.Where(item => item.IsMaterial());
                case ItemListMode.Other:
                    // Other mode joins the user's general items marked as other with the type 4
                    // quest items that Quest mode leaves out.
                    var webItems = user.ItemQuest.Values.Where(item => {
                        var itemQuest = ItemQuest.Get(item.id);
                        if (itemQuest == null)
                        {
                            return false;
                        }
                        return itemQuest.type == 4;
                    });
                    return user.Item.Values.Where(item => item.IsOther()).ConcatSafe(webItems);
                case ItemListMode.BoostItem:
                    return user.ItemBoostItem.Values;
                case ItemListMode.BoostWeapon:
                    return user.ItemBoostWeapon.Values;
                // All, and any mode not matched above, returns every general item.
                case ItemListMode.All:
                default:
                    return LocalUser.Instance.Item.Values;
            }
        }

        public override IEnumerable<ItemModel> DisplayModels()
        {
            bool orderIsAcending = CurrentSortOrder == SortOrder.Ascending;
            // Sort IDs other than Id and Price fall back to ordering by ID. The bool passed to
            // OrderBy carries the ascending or descending choice.
            switch ((ItemSortType)Sort.SelectedID)
            {
                case ItemSortType.Id:
                    return filteredModels.OrderBy(m => m.id, orderIsAcending);
                case ItemSortType.Price:
                    return filteredModels.OrderBy(m => m.sell_price, orderIsAcending);
                default:
                    return filteredModels.OrderBy(m => m.id, orderIsAcending);
            }
        }

        public override void Initialize()
        {
            QuestModeFilter = FilterContentModel.QuestItemViewModeType();
            MaterialModeFilter = FilterContentModel.MaterialViewModeType();
            OtherModeFilter = FilterContentModel.OtherViewModeType();
            Sort = SortContentModel.ItemSort();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();

            // Only Quest, Material and Other have a filter, so BoostItem, BoostWeapon and All show
            // the base list unchanged.
            switch (mode)
            {
                case ItemListMode.Quest:
                    // ItemQuest.Get needs no null check in this branch, because in Quest mode
                    // BaseModels has already removed items that have no master entry.
                    if (QuestModeFilter.IsSelected)
                    {
                        filteredModels = filteredModels
                            .Select(item => new {type = ItemQuest.Get(item.id).type, item = item})
                            .Where(kvp => QuestModeFilter.SelectedIDList.Contains(kvp.type))
                            .Select(kvp => kvp.item);
                    }

                    break;
                case ItemListMode.Material:
                    if (MaterialModeFilter.IsSelected)
                    {
                        filteredModels = filteredModels.Where(item => MaterialModeFilter.SelectedIDList.Contains(item.master.item_category));
                    }

                    break;
                case ItemListMode.Other:
                    if (OtherModeFilter.IsSelected)
                    {
                        filteredModels = filteredModels.Where(item => OtherModeFilter.SelectedIDList.Contains(item.master.item_category));
                    }

                    break;
            }
        }

        /// <summary>
        /// Changing the mode rebuilds the filtered list at once, and the sort selection and sort
        /// order are kept.
        /// </summary>
        public void UpdateMode(ItemListMode mode)
        {
            this.mode = mode;
            UpdateFilter();
        }

        public ItemSortType GetCurrentSortType
        {
            get { return (ItemSortType)Sort.SelectedID; }
        }
    }
}
