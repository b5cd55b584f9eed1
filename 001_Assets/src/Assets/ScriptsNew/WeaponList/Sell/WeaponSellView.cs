/*
 * Unity view for the sell screen. It exposes its serialized texts, the weapon list, the decide
 * button and the header back as properties and observables, which WeaponSellPresenter fills and
 * subscribes to. Create and CreateInBattle load the same prefab and differ only in whether the
 * header back and the battle background are active. SetView fills the equipment panel with the
 * chosen weapon, or its no-data state, and always clears the stat-diff panel.
 */
using System;
using DG.Tweening;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.UI;
using Jallalio.Home.UnitSettings;

namespace Jallalio.Home.WeaponList.Sell
{
    public class WeaponSellView : ViewBase
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private GameObject bgInBattle;

        [SerializeField]private EquipContentUI equipContent;
        [SerializeField]private EquipStatusDiff equipDiff; // 装備変更前後の能力差分表示 
        // スクロールビュー
        [SerializeField]private WeaponListView weaponListView;
        [SerializeField]private ButtonEx btnDecide; //決定ボタン:売却確認ポップアップ
        [SerializeField]private Text txtAmount;
        [SerializeField]private Text txtMaxAmount;
        [SerializeField]private Text txtSellAmount;
        [SerializeField]private Text txtMaxSellAmount;
        [SerializeField]private Text txtTotalSellCoin;


        [SerializeField]
        private Jallalio.Home.UI.HeaderBack headerBack;

        /// <summary>
        /// Outside battle the header back is hidden, so OnBack has no visible button to fire it.
        /// </summary>
        public static WeaponSellView Create()
        {
            string prefabName = "Prefabs/UI/Common/WeaponSell/WeaponSellView";
            var view = UICreator.CreatePage<WeaponSellView>(prefabName);
            view.headerBack.SetActive(false);
            view.bgInBattle.SetActive(false);
            return view;
        }
        /// <summary>
        /// In battle the header back and the battle background are both shown.
        /// </summary>
        public static WeaponSellView CreateInBattle()
        {
            string prefabName = "Prefabs/UI/Common/WeaponSell/WeaponSellView";
            var view = UICreator.CreatePage<WeaponSellView>(prefabName);
            view.headerBack.SetActive(true);
            view.bgInBattle.SetActive(true);
            return view;
        }

        public Text TxtAmount { get { return this.txtAmount; } }
        public Text TxtMaxAmount { get { return this.txtMaxAmount; } }
        public Text TxtSellAmount { get { return this.txtSellAmount; } }
        public Text TxtMaxSellAmount { get { return this.txtMaxSellAmount; } }
        public Text TxtTotalSellCoin { get { return this.txtTotalSellCoin; } }

        public EquipContentUI EquipContent { get { return this.equipContent; } }    

        public WeaponListView WeaponListView { get { return this.weaponListView; } }

        /// <summary>
        /// Each read returns a fresh click observable; the presenter ties what it subscribes to its
        /// own disposable.
        /// </summary>
        public IObservable<Unit> OnDecide { get {return btnDecide.OnClickAsObservable(); } }


        public IObservable<Unit> OnBack
        {
            get { return headerBack.OnClickBack; }
        }

        /// <summary>
        /// Toggles only the root object, not the view's own GameObject.
        /// </summary>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        // 選択した武器の情報表示を更新
        public void SetView(UserWeaponModel choice ){
            if( choice != null ){
                this.EquipContent.SetView(choice);
                this.EquipContent.SetWeaponIcon( choice );
            }else{
                this.EquipContent.SetNoData();
            }
            this.equipDiff.SetNoData();
        }


        /// <summary>
        /// The presenter enables the button only while at least one weapon is chosen.
        /// </summary>
        public void SetInteractableButton(bool b){
            this.btnDecide.interactable = b;
        }
    }

}
