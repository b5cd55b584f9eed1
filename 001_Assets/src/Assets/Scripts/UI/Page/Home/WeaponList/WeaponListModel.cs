/*
 * Holds the state behind one weapon list: the mode, an optional selected unit, and a filter/sort
 * list that produces the weapons to show. The constructor builds and initializes the
 * WeaponListWithFilterSort before calling Update, so Update can always pass the mode on to it. In
 * EquipChange mode, Update also excludes the unit's default weapon and records the weapon types
 * the unit can equip. DisplayModels then keeps only weapons whose category is among those types.
 * In other modes the filtered, sorted list is returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;
using Jallalio.Master;


namespace Jallalio.Home
{
    public class WeaponListModel
    {
        public WeaponListModel( WeaponListMode mode, int? selectUnitID)
        {
            this.ListWithFilterSort = new WeaponListWithFilterSort();
            this.ListWithFilterSort.Initialize();
            this.Update(mode, selectUnitID );
        }

        // 表示順ソート
        public WeaponListWithFilterSort ListWithFilterSort { get; private set; }
        public WeaponListMode Mode { get; private set; }

        //ユニット
        public int? SelectUnitID { get; private set; }
        public UserUnitModel SelectUserUnit { get; private set; }

        public int PossessionCount { get { return LocalUser.Instance.WeaponCount; } }
        public int MaxCount { get { return LocalUser.Instance.MaxWeaponCount; } }

        /// <summary>
        /// Set only by Update in EquipChange mode, and read by DisplayModels only in that mode.
        /// </summary>
        public IEnumerable<WeaponType> canEquipTypeList;

        public void Update(WeaponListMode mode, int? selectUnitID)
        {
            this.Mode = mode;
            this.SelectUnitID = selectUnitID;
            // When selectUnitID is null, the unit found by an earlier call is kept rather than
            // cleared.
            if(SelectUnitID != null){
                SelectUserUnit = LocalUser.Instance.FindUnit( (int)SelectUnitID );
            }

            UserWeaponModel[] exceptModels =  null;
            // 装備変更モードの場合
            // デフォルト武器を除外する。
            if (mode == WeaponListMode.EquipChange)
            {
                exceptModels = new UserWeaponModel[] {
                    LocalUser.Instance.FindDefaultWeapon(SelectUserUnit.Unit.default_weapon_id)
                };

                canEquipTypeList = SelectUserUnit.CanEquipTypeList();
            }

            this.ListWithFilterSort.UpdateMode( mode, exceptModels );
        }

        public void SwitchSortOrder(){
            ListWithFilterSort.SwitchSortOrder();
        }

        public void UpdateFilter(){
             ListWithFilterSort.UpdateFilter();
        }

        // 表示順適用したリストを取得
        public IEnumerable<UserWeaponModel> DisplayModels()
        {
            var models = ListWithFilterSort.DisplayModels();
            // A weapon stays when its category, cast to WeaponType, is in canEquipTypeList. For
            // example, a unit that can equip two types sees only weapons of those two categories.
            if(!models.IsNullOrNotAny() && Mode == WeaponListMode.EquipChange){
                return models.Where(model => canEquipTypeList.Contains((WeaponType)model.weapon.category)) ;
            }
            else return models;
        }


        // 現在の表示順
        public WeaponSortType GetSortType
        {
            get { return ListWithFilterSort.GetCurrentSortType; }
        }
    }
}
