/*
 * Shows a unit's equipped weapon and which weapon types the unit can use. SetView first fills
 * equipmentUI from the unit's EquipWeapon. It then tints each of six type images white when
 * UserUnit.CanEquip returns true for its WeaponType, and Black80 otherwise. The icon long-press
 * and click streams are passed straight through from equipmentUI. The two buttons expose their
 * clicks, and the caller can enable or disable each one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class DetailEquipView : MonoBehaviour
    {
        [SerializeField] private EquipContentUI equipmentUI;
        [SerializeField] private Image imgSword;
        [SerializeField] private Image imgDagger;
        [SerializeField] private Image imgSpear;
        [SerializeField] private Image imgGun;
        [SerializeField] private Image imgThrow;
        [SerializeField] private Image imgFight;
        [SerializeField] private ButtonEx btnChangeEquip;
        [SerializeField] private ButtonEx btnToDetail;

        public IObservable<WeaponIcon> OnLongPressIcon { get { return equipmentUI.OnLongPress; } }
        public IObservable<WeaponIcon> OnClickIcon { get { return equipmentUI.OnClick; } }
        public IObservable<Unit> OnChangeEquip { get { return btnChangeEquip.OnClickAsObservable(); } }
        public IObservable<Unit> OnDetail { get { return btnToDetail.OnClickAsObservable(); } }

        public void SetView(UnitDetailModel model, bool weaponIconButtonEnabled = false)
        {
            SetEquipmentUI(model, weaponIconButtonEnabled);
            // Example: a unit that can equip Sword but not Gun gets a white imgSword and a Black80
            // imgGun. imgDagger checks ShortSword and imgFight checks Physical.
            imgSword.color = model.UserUnit.CanEquip(WeaponType.Sword) ? Color.white : ColorExtensions.Black80;
            imgDagger.color = model.UserUnit.CanEquip(WeaponType.ShortSword) ? Color.white : ColorExtensions.Black80;
            imgSpear.color = model.UserUnit.CanEquip(WeaponType.Spear) ? Color.white : ColorExtensions.Black80;
            imgGun.color = model.UserUnit.CanEquip(WeaponType.Gun) ? Color.white : ColorExtensions.Black80;
            imgThrow.color = model.UserUnit.CanEquip(WeaponType.Throw) ? Color.white : ColorExtensions.Black80;
            imgFight.color = model.UserUnit.CanEquip(WeaponType.Physical) ? Color.white : ColorExtensions.Black80;
        }

        /// <summary>
        /// Public so the equipment part can be refreshed on its own without recoloring the type
        /// images. The icon is set before the view is filled.
        /// </summary>
        public void SetEquipmentUI(UnitDetailModel model, bool weaponIconButtonEnabled)
        {
            // weaponIconButtonEnabled comes from SetView, where it defaults to false.
            equipmentUI.SetWeaponIcon(model.UserUnit.EquipWeapon, weaponIconButtonEnabled, true);
            equipmentUI.SetView(model.UserUnit.EquipWeapon);
        }

        public void SetInteractiveChangeEquipButton(bool interactive)
        {
            btnChangeEquip.interactable = interactive;
        }

        public void SetInteractiveDetailButton(bool interactive)
        {
            btnToDetail.interactable = interactive;
        }
    }
}
