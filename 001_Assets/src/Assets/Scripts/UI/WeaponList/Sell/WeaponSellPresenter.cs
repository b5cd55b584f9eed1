/*
 * Runs the weapon sell screen. It creates the sell model, the sell view, and a
 * WeaponListPresenterSell that fills the view's scroll list, then wires them together with UniRx
 * subscriptions. Tapping an unlocked icon toggles that weapon in the model's choice list. Each
 * change to that list refreshes the count, the total coin, the decide button, and every icon's
 * cover and order number. The decide button opens a confirm popup; Yes sends the chosen user
 * weapon IDs to the sell API, applies the response to LocalUser and reopens the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.UI;
using Jallalio.Networking;


namespace Jallalio.Home.WeaponList.Sell
{
    public class WeaponSellPresenter
    {	
        private WeaponListPresenterSell presenter ;
        
        private WeaponSellModel model;
        public WeaponSellModel Model{
            get{
                return model;
            }
        }

        private WeaponSellView view;

        public WeaponSellView View{
            get{
                return view;
            }
        }

        private WeaponSellPopup weaponSellPopup;
        private CompositeDisposable disposable;
        private CompositeDisposable popupDisposable;  
        public System.Action onBack;

        /// <summary>
        /// Called for the first open and again after each sale. Because disposable is replaced
        /// here, the subscriptions made in Customize do not pile up. inBattle only matters on the
        /// first call, since the view is created once.
        /// </summary>
        public void Open( bool inBattle = false ){
            if(disposable != null) disposable.Dispose();
            disposable = new CompositeDisposable();

            if (model == null){
                model = new WeaponSellModel();
            }else{
                model.Clear();
            }

            
            if (view == null){
                view = inBattle? WeaponSellView.CreateInBattle() : WeaponSellView.Create();
            }

            // The list presenter is built once. A null unit ID means no unit is selected, and its
            // icon taps and detail-popup sales are routed back into this class.
            if (presenter == null){
                // 一覧	
                presenter = new WeaponListPresenterSell();
                presenter.UpdateModel( null );//unitid
                presenter.SetView(view.WeaponListView);
                presenter.Initialize();

                presenter.onClickIcon = OnClickIcon;

                // A sale made from the detail popup reopens this screen, so counts and the choice
                // list are rebuilt.
                presenter.onCompleteSellInDetailPopup= () =>{
                    Open(false);
                };
            }

            // ビューセット
            view.SetView(null);
            // Icons that change while scrolling get the same cover and order number rules as the
            // selection subscription below.
            view.WeaponListView.SetScrollItemChangedAction( UpdateIconCheckCount );

            //現在の所持武器数
            int possessionCount = LocalUser.Instance.WeaponCount;
            // The per-sale limit of 10 is shown here and also checked in UpdateIconCheckCount; the
            // two values must stay equal.
            int maxSellAmount = 10;
            view.TxtMaxSellAmount.text = maxSellAmount.ToString();
            // Starts at 0. The count subscription in Customize overwrites it right away, because
            // ObserveCountChanged(true) emits the current count on subscribe.
            view.TxtTotalSellCoin.text = 0.ToString();
            view.TxtAmount.text = possessionCount.ToString();
            view.TxtMaxAmount.text = LocalUser.Instance.MaxWeaponCount.ToString();

            presenter.UpdateView();
            Customize();
        }

        private void Customize(){

            //アイコンの選択状態による更新
            model.ChoiceUserWeaponList.ObserveCountChanged(true).Subscribe( count => {
                view.TxtSellAmount.text = count.ToString();
                // The total is the sum of sell_coin over the chosen weapons. For example, three
                // weapons worth 100, 200 and 50 show 350, formatted as gold.
                view.TxtTotalSellCoin.text = model.ChoiceUserWeaponList.Sum( userWeapon => userWeapon.weapon.sell_coin).FormatGold();
                view.SetInteractableButton(!model.ChoiceUserWeaponList.IsNullOrNotAny() );

                // Every visible icon is restyled on each change, because reaching or leaving the
                // limit changes the cover on unchosen icons too.
                view.WeaponListView.Icons.ForEach( icon => {
                    var userWeapon = LocalUser.Instance.FindWeapon(icon.UserWeaponID);

                    UpdateIconCheckCount(userWeapon, icon);
                });
             
            }).AddTo(disposable);


            view.OnDecide.Subscribe( _ =>{
                OpenConfirmSellPopup();
            }).AddTo(disposable);


            // 戻る
            view.OnBack.Subscribe (_ => {
                if( onBack != null){
                    onBack();
                }
            }).AddTo(disposable);
        }



    
 
        /// <summary>
        /// Reached only for unlocked weapons, since WeaponListPresenterSell stops locked ones
        /// before calling onClickIcon. The info panel shows the tapped weapon whether it was just
        /// chosen or unchosen.
        /// </summary>
        private void OnClickIcon(Jallalio.UI.WeaponIcon icon){
            model.SelectSwitch( icon.UserWeaponID );
            var userWeapon = LocalUser.Instance.FindWeapon(icon.UserWeaponID);
            view.SetView( userWeapon );
        }
 
        // アイコンの選択状態による更新
        void UpdateIconCheckCount( UserWeaponModel userWeaponModel, Jallalio.UI.WeaponIcon icon ){
            // Icons with no matching user weapon are left untouched.
            if( userWeaponModel == null){ return; }
            // An icon is covered when the limit is reached or the weapon is locked. For example,
            // with 10 chosen, every unchosen icon is covered.
            bool isMaxAmount = model.ChoiceUserWeaponList.Count() >= 10;
            bool isLocked = userWeaponModel.IsLock;//使用中ならロック
            icon.SwitchCover( isMaxAmount || isLocked );
            // 選択したら順番表示
            var find = model.ChoiceUserWeaponList.Find( userWeapon => userWeapon.user_weapon_id == icon.UserWeaponID);
            // A chosen icon shows its ElementOrder plus one as its order mark and is uncovered, so
            // it can still be tapped to unchoose it.
            if(find != null){
                var number = model.ChoiceUserWeaponList.ElementOrder( elem => elem.user_weapon_id == find.user_weapon_id );
                icon.SetActiveCheck( number + 1 );
                icon.SwitchCover( false ); //選択したら解除可能なのでカバー消す
            }else{
                // 未選択状態
                icon.SetInactiveCheck();
            }
        }

        /// <summary>
        /// Builds the confirm-popup figures from the current choice list and LocalUser.
        /// </summary>
        private void OpenConfirmSellPopup(){

            IEnumerable<int> userWeaponIds = model.ChoiceUserWeaponList.Select( userWeapon => userWeapon.user_weapon_id);
            var weapons = userWeaponIds.Select( id => LocalUser.Instance.FindWeapon(id).weapon);
            var weaponIds = weapons.Select( weapon => weapon.weapon_id);

            // 売却後の所持数 
            int equippedCount = LocalUser.Instance.UnitWeaponList.Count();//装備中の武器数
            int allCount = LocalUser.Instance.UserWeaponList.Count();//所持武器数
            // 売却可能な数
            int possessionCount =  allCount - equippedCount; 
            // For example, 30 owned, 5 equipped and 3 chosen give possessionCount 25 and
            // afterSellAmount 22.
            int afterSellAmount = possessionCount - userWeaponIds.Count(); 
            // 獲得金数 
            int getGoldAmount = weapons.Sum( weapon => weapon.sell_coin );
            // 所持金数 
            int mycoin = LocalUser.Instance.Gold.Value;
            // 売却後の所持金 
            int aftercoin = mycoin + getGoldAmount ;

            // The popup and its Yes/No/Close subscriptions are created once and kept in
            // popupDisposable, which Open leaves alone.
            if(weaponSellPopup == null){

                if(popupDisposable != null) popupDisposable.Dispose();
                popupDisposable = new CompositeDisposable();

                weaponSellPopup = WeaponSellPopup.Create();

                System.Action onComplete = ()=>{
                    PopupManager.CloseLatest();
                    UICreator.OpenSimplePopup( WordManager.GetWord("msg_confirm_sell_complete") );
                };

                weaponSellPopup.OnClickYes.Subscribe(_ => { 
                    SellWeapon( userWeaponIds, onComplete );
                 }).AddTo(popupDisposable);

                weaponSellPopup.OnClickNo.Subscribe(_ => { 
                    PopupManager.CloseLatest();
                }).AddTo(popupDisposable);

                weaponSellPopup.OnClickClose.Subscribe(_ => { 
                    PopupManager.CloseLatest();
                }).AddTo(popupDisposable);

            }

            // SetView runs on every opening, so the figures always match the current choice.
            weaponSellPopup.SetView( weaponIds, possessionCount, afterSellAmount, mycoin, aftercoin);
            PopupManager.Open( weaponSellPopup );
        }

        /// <summary>
        /// Shows the mini loader. On response it updates the user, removes the sold weapons and
        /// their skills and statuses from LocalUser, clears the selected icons and refreshes the
        /// list. It then runs onComplete and reopens the screen, which also clears the model's
        /// choice.
        /// </summary>
        private void SellWeapon( IEnumerable<int> userWeaponIDs, System.Action onComplete  ){
            Loading.Instance.Show(LoadingType.Mini);
            API.WeaponSell(userWeaponIDs).Subscribe( res => {
                LocalUser.Instance.Update(res.Response.TUser);
                LocalUser.Instance.Remove(res.Response.TUserWeaponList);
                LocalUser.Instance.Remove(res.Response.TUserWeaponSkillList);
                LocalUser.Instance.Remove(res.Response.TUserWeaponStatusList);

                Loading.Instance.Hide();
                view.WeaponListView.SelectedWeaponIcons.Clear();
                presenter.UpdateView();
                if(onComplete != null){
                    onComplete();
                }
                Open(false);
            }).AddTo(disposable);
        }
        /// <summary>
        /// Releases the screen subscriptions and the sell model.
        /// </summary>
        public void Dispose() {
            if(disposable != null) disposable.Dispose();
            if(model != null) model.Dispose();
        }
    }
}
