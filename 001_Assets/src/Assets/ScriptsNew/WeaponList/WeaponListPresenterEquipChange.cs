/*
 * Weapon list presenter for changing a unit's weapon. Mode is fixed to EquipChange, so the model
 * hides the unit's default weapon and keeps only equippable types. A tap passes the user weapon ID
 * to OnClickIcon, a long press opens the detail popup, and the filter popup enables only the type
 * buttons the unit can equip.
 */
using System.Linq;
using UniRx;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home
{
    // 武器リスト:装備変更
    public class WeaponListPresenterEquipChange : WeaponListPresenterBase
    {
        protected override WeaponListMode Mode { get; set; } = WeaponListMode.EquipChange;

        public WeaponListPresenterEquipChange(){
        }
        public System.Action<int> OnClickIcon { get; set; }
        public override void Initialize()
        {
            base.Initialize();
            InitializeLongPress();
        }

        protected override void ClickIcon(WeaponIcon icon){
            base.ClickIcon(icon);
            OnClickIcon(icon.UserWeaponID);
        }


        // タイプ絞り込みタイプ数制限付き
        protected override void OpenFilterPopup(){
            // The base call creates the popup on first use, so filterPopup is set before it is
            // searched.
            base.OpenFilterPopup();
            // 現在の装備可能タイプにだけボタンON　
            var uniq = filterPopup.contentList
                        .Where(c => c.Model == Model.ListWithFilterSort.TypeFilter)
                        .FirstOrDefault();
            // Enables buttons by the int value of each equippable type; for example, a unit with
            // two equippable types gets two active buttons.
            uniq.SetButtonActive( Model.canEquipTypeList.Select( type => (int)type ) );
        }

        public override void UpdateView()
        {
            base.UpdateView();
        }

    }
}
