/*
 * Shared presenter for the weapon list screens; subclasses choose Mode and what an icon tap does.
 * UpdateModel creates or refreshes the WeaponListModel for the current Mode and optional unit, and
 * UpdateView draws it, creating and initializing a view if none was set. Initialize wires the
 * filter, sort and sort-order buttons through a FilterSortPresenter and routes icon taps to
 * ClickIcon. Filter and sort popups are created once and reused. Clear disposes everything,
 * destroys the view's object and drops both view and model.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Master;

namespace Jallalio.Home
{
    // 武器一覧ページで使用	
    public class WeaponListPresenterBase : IDisposable
    {
        /// <summary>
        /// Holds the subscriptions made by Initialize and by subclasses; Dispose disposes it and
        /// sets it to null.
        /// </summary>
        public CompositeDisposable disposable  { get; private set; } = new CompositeDisposable();
        public WeaponListPresenterBase()
        {
        }

        protected virtual WeaponListMode Mode { get; set; }
        public WeaponListModel Model { get; private set; }
        public WeaponListView View { get; private set; }
        protected FilterPopup filterPopup;
        protected SortPopup sortPopup;
        protected FilterSortPresenter filterSortPresenter;

        /// <summary>
        /// View must already be set, through SetView or UpdateView, because this subscribes to the
        /// view's streams.
        /// </summary>
        public virtual void Initialize(){


            filterSortPresenter = new FilterSortPresenter();
            filterSortPresenter.SetAction( OpenFilterPopup, OpenSortPopup, SwitchSortOrder );
            filterSortPresenter.Initialize( View.OnClickFilter, View.OnClickSort, View.OnClickSortOrder );



            //アイコンクリック
            View.OnClickIcon
                .Subscribe(icon => ClickIcon(icon) )
                .AddTo(disposable);


        }
        protected virtual void ClickIcon(WeaponIcon icon){ }

        /// <summary>
        /// Only subclasses that call this open the detail popup on long press; the equip-change
        /// presenter does.
        /// </summary>
        protected void InitializeLongPress(){
            View.OnLongPressIcon
                .Subscribe(icon => OpenDetailPopup(icon) )
                .AddTo(disposable);
        }

        /// <summary>
        /// Mode is read here, so subclasses set it before the first call; the model is created once
        /// and then updated in place.
        /// </summary>
        public virtual void UpdateModel( int? unitID = null )
        {
            if (Model == null)
            {
                Model = new WeaponListModel( Mode, unitID );
            }
            else
            {
                Model.Update( Mode, unitID );
            }
        }

        public virtual void UpdateView()
        {
            // A view is created and Initialize runs only when none was set; a view given through
            // SetView must be initialized by its owner.
            if( View == null ){
                View = WeaponListView.Create();
                Initialize();
            }
            View.SetView(Model);
            View.Show();
        }
        public void SetView( WeaponListView view)
        {
            this.View = view;
        }

        public virtual void UpdateCompleteLock()
        {
            // アイコン再構築
            View.UpdateItemStatus();
        }
        /// <summary>
        /// Reapplies the filter before redrawing the list.
        /// </summary>
        public virtual void UpdateCompleteSell()
        {
            UpdateFilterAndView();
        }

        protected void UpdateFilterAndView(){
            Model.UpdateFilter();
            UpdateView();
        }
        /// <summary>
        /// Flips the sort order and redraws without reapplying the filter.
        /// </summary>
        void SwitchSortOrder(){
            Model.SwitchSortOrder();
            View.SetView(Model);

        }


        protected virtual void OpenFilterPopup(){
            // Built once with the model's type filter bound, so later openings show the same
            // filter state. OK closes the popup and then refilters and redraws.
            if (filterPopup == null)
            {
                filterPopup = FilterPopup.Create();
                filterPopup.SetData(WordManager.GetWord("title_filter"), string.Empty, 
                    Constants.BUTTON_OK, Constants.BUTTON_CANCEL,
                    () => { PopupManager.CloseLatest(); UpdateFilterAndView(); },
                    () => { PopupManager.CloseLatest(); });
                filterPopup.Add(Model.ListWithFilterSort.TypeFilter);

           }
            PopupManager.Open(filterPopup);

        }
        protected virtual void OpenSortPopup(){
            // Built once like the filter popup; OK closes it and redraws without reapplying the
            // filter.
            if (sortPopup == null)
            {
                sortPopup = SortPopup.Create();
                sortPopup.SetData(WordManager.GetWord("title_sort"), string.Empty,
                    Constants.BUTTON_OK, Constants.BUTTON_CANCEL,
                    () => { PopupManager.CloseLatest(); UpdateView(); },
                    () => { PopupManager.CloseLatest(); });
                sortPopup.Add(Model.ListWithFilterSort.Sort);
            }
            PopupManager.Open(sortPopup);

        }

        // 詳細をポップアップで開く
        protected virtual void OpenDetailPopup(Jallalio.UI.WeaponIcon icon)
        {
            var userWeaponId = icon.UserWeaponID;
            // A user weapon ID of 0 marks a unit's default weapon, which is looked up by weapon ID
            // instead.
            bool isDefaultWeapon = icon.UserWeaponID == 0;
            bool isEquipped = false;
            UserWeaponModel userWeaponModel = null;


            bool enableSell = false;
            bool enableEquipChange = false;

            // デフォルトで装備している武器で無い場合
            if(!isDefaultWeapon){
                // 取得
                LocalUser.Instance.UserWeaponList.TryGetValue(icon.UserWeaponID, out userWeaponModel);

                // 装備中チェック
                var equippedList = LocalUser.Instance.UnitWeaponList.Values.Where(user_weapon_id => userWeaponId == user_weapon_id);
                // Equipped when any value in UnitWeaponList equals this user weapon ID.
                isEquipped = !equippedList.IsNullOrNotAny();

            }else{
                userWeaponModel = LocalUser.Instance.FindDefaultWeapon( icon.WeaponID);
                //装備中チェック
                if(Model.Mode == WeaponListMode.EquipChange && Model.SelectUserUnit != null){
                    // A default weapon counts as equipped only in EquipChange mode with a selected
                    // unit whose equipped weapon has the same weapon ID.
                    isEquipped = Model.SelectUserUnit.EquipWeapon.weapon.weapon_id == icon.WeaponID;
                }
            }

            // 手持ち武器であれば売却可能
            enableSell = !isDefaultWeapon;
            // デフォルトではなく装備してない場合、装備変更可能
            enableEquipChange = !isDefaultWeapon && !isEquipped;

            // ポップアップ表示立ち上げ
            var popup = WeaponDetailPopup.Instance;
            // Button rules: a default weapon allows neither sell nor equip change; an owned,
            // equipped weapon allows sell only; an owned, free weapon allows both.
            popup.SetData( userWeaponModel, isEquipped );
            popup.SetDisplayButton( enableSell, enableEquipChange );
            // The callbacks are reassigned on every opening, because the popup is one shared
            // instance.
            popup.OnCompleteLock = UpdateCompleteLock;
            popup.OnCompleteSell = UpdateCompleteSell;
            PopupManager.Open( popup );
        }


        // 購読を破棄してビューを削除
        public void Clear()
        {
            // Subscriptions are disposed before the view is destroyed, so none of them fire on a
            // destroyed view.
            Dispose();
            if(View != null && View.gameObject != null) {
                UnityEngine.Object.Destroy(View.gameObject);
            }
            View = null;
            Model = null;
        }
        public void Dispose()
        {
            if( this.disposable != null) { 
                this.disposable.Dispose();
                this.disposable = null;
            }
            if( filterSortPresenter != null) {
                filterSortPresenter.Dispose();
            }
        }


    }
}
