/*
 * Supplies the weapon recipe list for a screen, filtered by the crafted weapon's category and
 * sorted by obtained time or one of the weapon's stats. It always draws from the user's weapon
 * recipes, with no mode switching. Initialize must run first so that WeaponTypeFilter and Sort
 * exist before UpdateFilter or DisplayModels read them.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;

namespace Jallalio.Model
{
    public class WeaponRecipeListWithFilterSort : ListWithFilterSortBase<RecipeWeapon>
    {
        public WeaponRecipeListWithFilterSort()
        { }

        public FilterContentModel WeaponTypeFilter { get; private set; }

        public override IEnumerable<RecipeWeapon> BaseModels()
        {
            return LocalUser.Instance.UserRecipeList.WeaponRecipeList;
        }
        public override IEnumerable<RecipeWeapon> DisplayModels()
        {
            var isAscending = (CurrentSortOrder == SortOrder.Ascending);
            // Stats come from each recipe's Weapon master entry; unknown sort IDs fall back to
            // obtained-time order.
            switch ((WeaponSortType)Sort.SelectedID)
            {
                case WeaponSortType.GetOrder:
                    return filteredModels.OrderBy(weapon => weapon.ObtainedTime, isAscending);
                case WeaponSortType.Attack:
                    return filteredModels.OrderBy(weapon => weapon.Weapon.attack, isAscending);
                case WeaponSortType.Defense:
                    return filteredModels.OrderBy(weapon => weapon.Weapon.defense, isAscending);
                case WeaponSortType.Speed:
                    return filteredModels.OrderBy(weapon => weapon.Weapon.speed, isAscending);
                case WeaponSortType.Search:
                    return filteredModels.OrderBy(weapon => weapon.Weapon.search, isAscending);
                default:
                    return filteredModels.OrderBy(weapon => weapon.ObtainedTime, isAscending);
            }
        }
        public override void Initialize()
        {
            WeaponTypeFilter = FilterContentModel.WeaponType();
            Sort = SortContentModel.WeaponSort();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            // Without a selected category every recipe passes; with one, only recipes whose
            // Weapon.category is in SelectedIDList remain.
            if (WeaponTypeFilter.IsSelected)
            {
                filteredModels = filteredModels.Where(recipe => WeaponTypeFilter.SelectedIDList.Contains(recipe.Weapon.category));
            }
        }

        public WeaponSortType GetCurrentSortType
        {
            get { return (WeaponSortType)Sort.SelectedID; }
        }
    }
}
