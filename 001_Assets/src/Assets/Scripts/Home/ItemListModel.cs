/*
 * Wraps ItemListWithFilterSort for one item list screen, remembering the current ItemListMode and
 * passing mode, filter and sort-order changes through to it. DisplayModels hides items whose
 * amount is zero or less. The filter and sort state survive Update calls because the wrapped list
 * is created only once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;

namespace Jallalio.Home
{
    public class ItemListModel
    {
        public ItemListWithFilterSort ListWithFilterSort { get; private set; } 
        public ItemListMode Mode { get; private set; }
        

        public ItemListModel(ItemListMode mode)
        {
            ListWithFilterSort = new ItemListWithFilterSort();
            ListWithFilterSort.Initialize(); // まずはフィルターとソートの初期化
            ListWithFilterSort.SwitchSortOrder(); // 初期値は昇順
            Update(mode);
        }
        
        public void Update(ItemListMode mode)
        {
            Mode = mode;
            ListWithFilterSort.UpdateMode(mode);
        }

        public void SwitchSortOrder()
        {
            ListWithFilterSort.SwitchSortOrder();
        }

        public void UpdateFilter()
        {
            ListWithFilterSort.UpdateFilter();
        }
        
        public IEnumerable<ItemModel> DisplayModels()
        {
            try
            {
                return ListWithFilterSort.DisplayModels().Where(item => item.amount > 0);
            }
            catch
            {
                return null;
            }
        }
        
        public ItemSortType GetSortType => ListWithFilterSort.GetCurrentSortType;
    }
}
