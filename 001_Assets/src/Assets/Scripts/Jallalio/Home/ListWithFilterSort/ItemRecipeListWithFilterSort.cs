/*
 * Presents the user's item recipes, optionally narrowed by the type of each recipe's ItemQuest,
 * and ordered by obtained time or coin cost. Initialize creates the type filter and the recipe
 * sort. It must run before UpdateFilter, which reads TypeFilter, and before DisplayModels, which
 * reads Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Model
{
    public class ItemRecipeListWithFilterSort:ListWithFilterSortBase<RecipeItem>
    {
        public ItemRecipeListWithFilterSort()
        {
        }
        public FilterContentModel TypeFilter { get; private set; }
        public override IEnumerable<RecipeItem> BaseModels()
        {
            return LocalUser.Instance.UserRecipeList.ItemRecipeList;
        }

        public override IEnumerable<RecipeItem> DisplayModels()
        {
            bool orderIsAcending = CurrentSortOrder == SortOrder.Ascending;
            // Sort IDs that are not recognized fall back to obtained-time ordering, the same as
            // GetOrder.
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
            TypeFilter = FilterContentModel.QuestItemAllType();
            Sort = SortContentModel.RecipeSort();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            // With nothing selected, every item recipe passes. Otherwise a recipe stays only if
            // its ItemQuest type is among the selected IDs.
            if (TypeFilter.IsSelected)
            {
                filteredModels = filteredModels
                                .Where(questItem => TypeFilter.SelectedIDList.Contains(questItem.ItemQuest.type));
            }
        }

        public Home.RecipeSortType GetCurrentSortType
        {
            get { return (Home.RecipeSortType)Sort.SelectedID; }
        }
    }
}
