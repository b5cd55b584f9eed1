/*
 * Lists the local user's home backgrounds sorted oldest-obtained first, with no filtering.
 * Initialize fills the filtered set and picks the background sort, and DisplayModels reverses that
 * order when the shared sort order is ascending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Model
{
    public class HomeBGListWithFilterSort:ListWithFilterSortBase<UserHomeBackgroundModel>
    {
        public HomeBGListWithFilterSort()
        {
        }

        public override IEnumerable<UserHomeBackgroundModel> BaseModels()
        {
            return LocalUser.Instance.HomeBGList.OrderBy(x => x.Value.ObtainedTime).Select(x => x.Value);
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
        }

        public override void Initialize()
        {
            UpdateFilter();
            Sort = SortContentModel.BGSort();
        }

        public override IEnumerable<UserHomeBackgroundModel> DisplayModels()
        {
            if (CurrentSortOrder == SortOrder.Ascending)
            {
                // Under the default Descending the oldest-first base order is returned unchanged,
                // and Ascending reverses it. The selected sort ID is never read here.
                return filteredModels.Reverse();
            }
            else
            {
                return filteredModels;
            }
        }
    }
}
