/*
 * Builds the list of owned weapons for a weapon screen, narrowed by weapon category and ordered by
 * a chosen stat. UpdateMode stores the mode and any extra default weapons, then UpdateFilter
 * rebuilds filteredModels from BaseModels and the category filter, and DisplayModels sorts that
 * result on request. Initialize must run first, because it creates the TypeFilter and Sort objects
 * the other methods read.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;

namespace Jallalio.Model
{
    public class WeaponListWithFilterSort : ListWithFilterSortBase<UserWeaponModel>
    {
        /// <summary>
        /// Extra weapons appended to the owned list only in EquipChange mode; may be null or empty.
        /// </summary>
        IEnumerable<UserWeaponModel> defaultWeaponList;
        WeaponListMode mode;

        public WeaponListWithFilterSort()
        {}

        public FilterContentModel TypeFilter { get; private set; }

        /// <summary>
        /// All and Sell both drop any weapon whose user_weapon_id appears among the UnitWeaponList
        /// values. EquipChange keeps those weapons and appends defaultWeaponList when it has items.
        /// Any other mode returns every owned weapon.
        /// </summary>
        public override IEnumerable<UserWeaponModel> BaseModels()
        {
            switch (mode)
            {
                case WeaponListMode.All:
                    var equips = LocalUser.Instance.UnitWeaponList.Values;
                    return LocalUser.Instance.UserWeaponList.Values.Where(userWeapon => !equips.Contains(userWeapon.user_weapon_id));
                case WeaponListMode.EquipChange:
                    if(defaultWeaponList.IsNullOrNotAny()){
                        return LocalUser.Instance.UserWeaponList.Values;
                    }
                    return LocalUser.Instance.UserWeaponList.Values.Concat(defaultWeaponList);
                case WeaponListMode.Sell:
                    var sell_equips = LocalUser.Instance.UnitWeaponList.Values;
                    return LocalUser.Instance.UserWeaponList.Values.Where(userWeapon => !sell_equips.Contains(userWeapon.user_weapon_id));
                default:
                    return LocalUser.Instance.UserWeaponList.Values;
            }
        }
        public override IEnumerable<UserWeaponModel> DisplayModels()
        {
            var isAscending = (CurrentSortOrder == SortOrder.Ascending);
            // Sort.SelectedID is cast straight to WeaponSortType; an ID that matches no case falls
            // back to obtained-time order, the same as GetOrder.
            switch ((WeaponSortType)Sort.SelectedID)
            {
                case WeaponSortType.GetOrder:
                    return filteredModels.OrderBy(weapon => weapon.obtainedTime, isAscending);
                case WeaponSortType.Attack:
                    return filteredModels.OrderBy(weapon => weapon.weapon.attack, isAscending);
                case WeaponSortType.Defense:
                    return filteredModels.OrderBy(weapon => weapon.weapon.defense, isAscending);
                case WeaponSortType.Speed:
                    return filteredModels.OrderBy(weapon => weapon.weapon.speed, isAscending);
                case WeaponSortType.Search:
                    return filteredModels.OrderBy(weapon => weapon.weapon.search, isAscending);
                default:
                    return filteredModels.OrderBy(weapon => weapon.obtainedTime, isAscending);
            }
        }

        public override void Initialize()
        {
            TypeFilter = FilterContentModel.WeaponType();
            Sort = SortContentModel.WeaponSort();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            // With no category selected every base weapon passes; otherwise a weapon stays only if
            // its master category is in SelectedIDList.
            if (TypeFilter.IsSelected)
            {
                filteredModels = filteredModels.Where(weapon => TypeFilter.SelectedIDList.Contains(weapon.weapon.category));
            }
        }

        public void UpdateMode(WeaponListMode mode,IEnumerable<UserWeaponModel> defaultWeaponList)
        {
            this.mode = mode;
            this.defaultWeaponList = defaultWeaponList;
            // Refilters at once so the next DisplayModels call reflects the new mode.
            UpdateFilter();
        }

        public WeaponSortType GetCurrentSortType{
            get{ return (WeaponSortType)Sort.SelectedID; }
        }

    }
}
