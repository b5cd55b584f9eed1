/*
 * Lists every recipe in the user's full recipe list, optionally narrowed by the recipe's resource
 * type and ordered by obtained time or coin cost. Initialize creates TypeFilter and Sort. It has
 * to run before UpdateFilter and DisplayModels, which read them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Model
{
    public class RecipeListWithFilterSort:ListWithFilterSortBase<RecipeModel>
    {
        public RecipeListWithFilterSort()
        {
        }

        public FilterContentModel TypeFilter { get; private set; }
        public override IEnumerable<RecipeModel> BaseModels()
        {
            return LocalUser.Instance.UserRecipeList.AllRecipeList;
        }

        public override IEnumerable<RecipeModel> DisplayModels()
        {
            // When IsNullOrNotAny holds, the list is returned unordered and Sort is never read.
            if(filteredModels.IsNullOrNotAny())
            {
                return filteredModels;
            }
            bool orderIsAcending = CurrentSortOrder == SortOrder.Ascending;
            // Sort IDs that are not recognized order by obtained time, as GetOrder does.
            switch ((Home.RecipeSortType)Sort.SelectedID)
            {
                case Home.RecipeSortType.GetOrder:
                    return filteredModels.OrderBy(recipe => recipe.ObtainedTime, orderIsAcending);
                case Home.RecipeSortType.Cost:
                    return filteredModels.OrderBy(recipe => recipe.Recipe.need_coin, orderIsAcending);
                default:
                    return filteredModels.OrderBy(recipe => recipe.ObtainedTime, orderIsAcending);
            }
        }

        public override void Initialize()
        {
            TypeFilter = FilterContentModel.RecipeType();
            Sort = SortContentModel.RecipeSort();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            if (TypeFilter.IsSelected)
            {
                // This list filters on the recipe's resource_type, while the item recipe list
                // filters on the ItemQuest type.
                filteredModels = filteredModels.Where(recipe => TypeFilter.SelectedIDList.Contains(recipe.Recipe.resource_type));
            }
        }

        public Home.RecipeSortType GetCurrentSortType
        {
            get { return (Home.RecipeSortType)Sort.SelectedID; }
        }
    }
}
