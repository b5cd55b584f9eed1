/*
 * Weapon list presenter for the general weapon list page. On top of the base filter, sort and icon
 * wiring, it adds a sell button that switches the home page to the sell page, and a tap on an icon
 * opens the detail popup.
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
    // 武器一覧ページで使用	
    public class WeaponListPresenterAll : WeaponListPresenterBase
    {

        public WeaponListPresenterAll(){
        }
        /// <summary>
        /// Unlike the sell and equip-change presenters, this gives Mode no initial value, so it
        /// keeps the enum's default.
        /// </summary>
        protected override WeaponListMode Mode { get; set; }

        public override void Initialize()
        {
            base.Initialize();

            //売却へ移動
            View.OnSell.Subscribe(_ => {
                HomePresenter.Instance.ChangePage( PageType.WeaponSell );
            }).AddTo(disposable);
        }

        // ポップアップ開く
        protected override void ClickIcon(Jallalio.UI.WeaponIcon icon)
        {
            OpenDetailPopup(icon);
        }

    }
}
