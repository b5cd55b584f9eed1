/*
 * Weapon list presenter for the sell screen. Mode is fixed to Sell, and icon taps, lock changes
 * and sales made in the detail popup are passed to the owning screen through the public callbacks.
 */
using System;
using UniRx;
using UnityEngine;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home.UnitSettings;
using Jallalio.Networking;
using Jallalio.Home.WeaponList.Sell;

namespace Jallalio.Home
{
    // 武器リスト:売却用
    public class WeaponListPresenterSell : WeaponListPresenterBase
    {

        protected override WeaponListMode Mode { get; set; } = WeaponListMode.Sell;

        public System.Action<Jallalio.UI.WeaponIcon>onClickIcon;
        public System.Action onCompleteLockInDetailPopup;
        public System.Action onCompleteSellInDetailPopup;

        public WeaponListPresenterSell(){
        }
         
        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ClickIcon(Jallalio.UI.WeaponIcon icon){ 
            base.ClickIcon(icon);

            int userWeaponId = icon.UserWeaponID;
            UserWeaponModel userWeaponModel = null;
            LocalUser.Instance.UserWeaponList.TryGetValue(userWeaponId, out userWeaponModel);

            // A locked weapon shows a message and is not passed on, so it never reaches the sell
            // choice list; other taps go to onClickIcon.
            if( userWeaponModel.IsLock ){
                UICreator.OpenSimplePopup( WordManager.GetWord("msg_weapon_is_locked") );
                return;
            }

           onClickIcon( icon );
        }

        /// <summary>
        /// After the base redraws the icon states, the owner is told that a lock changed in the
        /// detail popup.
        /// </summary>
        public override void UpdateCompleteLock()
        {
            base.UpdateCompleteLock();
            if( onCompleteLockInDetailPopup != null){
                onCompleteLockInDetailPopup();
            }
        }
        /// <summary>
        /// After the base refilters and redraws, the owner is notified; WeaponSellPresenter uses
        /// this callback to reopen its screen.
        /// </summary>
        public override void UpdateCompleteSell()
        {
            base.UpdateCompleteSell();
            if( onCompleteSellInDetailPopup != null){
                onCompleteSellInDetailPopup();
            }
        }

    }
}
