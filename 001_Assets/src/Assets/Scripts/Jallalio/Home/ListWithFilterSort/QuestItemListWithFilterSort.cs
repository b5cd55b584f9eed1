/*
 * Lists the user's quest items ordered by ID, optionally narrowed to the selected quest-item
 * types. Initialize creates only TypeFilter and leaves Sort unset, and DisplayModels orders by ID
 * alone without reading Sort. Initialize must still run before UpdateFilter, which reads
 * TypeFilter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Model
{
    public class QuestItemListWithFilterSort:ListWithFilterSortBase<ItemModel>
    {
        public QuestItemListWithFilterSort()
        {
        }
        public FilterContentModel TypeFilter { get; private set; }
        public override IEnumerable<ItemModel> BaseModels()
        {
            return LocalUser.Instance.ItemQuest.Values;
        }

        public override IEnumerable<ItemModel> DisplayModels()
        {
            bool orderIsAcending = CurrentSortOrder == SortOrder.Ascending;
            return filteredModels.OrderBy(q => q.id, orderIsAcending);
        }

        public override void Initialize()
        {
            TypeFilter = FilterContentModel.QuestItemSelectType();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            if (TypeFilter.IsSelected)
            {
                // Pairs each item with its master ItemQuest type so the filter can test it, then
                // unwraps the pair back to the item.
                filteredModels = filteredModels
                                .Select(item => new { type = Master.ItemQuest.Get(item.id).type, item = item })
                                .Where(kvp => TypeFilter.SelectedIDList.Contains(kvp.type))
                                .Select(kvp => kvp.item);
            }
        }
        public void UpdateMode(Home.ItemListMode mode)
        {
            // Modeがないので何もしない
            UpdateFilter();
        }
    }
}
