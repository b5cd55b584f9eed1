/*
 * Wraps a RecipeListWithFilterSort, builds it once with its filter already applied, and passes
 * filter, sort-order and sort-type calls through to it; DisplayModels narrows its output to
 * recipes whose StartDate.IsInTerm(EndDate) holds.
 */
using System.Collections.Generic;
using Jallalio.Model;
using System.Linq;

namespace Jallalio.Home
{
    public class RecipeListModel
    {
        public RecipeListWithFilterSort ListWithFilterSort { get; private set; }

        public RecipeListModel()
        {
            ListWithFilterSort = new RecipeListWithFilterSort();
            ListWithFilterSort.Initialize();
            UpdateFilter();
        }

        public void Update() { UpdateFilter(); }

        public void UpdateFilter()
        {
            ListWithFilterSort.UpdateFilter();
        }

        public void SwitchSortOrder()
        {
            ListWithFilterSort.SwitchSortOrder();
        }

        public IEnumerable<RecipeModel> DisplayModels()
        {
            try
            {
                // Where is lazy, so the term check runs when the caller enumerates the result,
                // outside this try; only an exception thrown by ListWithFilterSort.DisplayModels
                // itself turns into a null result.
                return ListWithFilterSort.DisplayModels().Where(model => model.StartDate.IsInTerm(model.EndDate));
            }
            catch
            {
                return null;
            }
        }


        public SortOrder GetCurrentSortOrder()
        {
            return ListWithFilterSort.CurrentSortOrder;
        }

        public RecipeSortType GetCurrentSortType { get { return ListWithFilterSort.GetCurrentSortType; } }
    }
}
