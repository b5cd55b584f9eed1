/*
 * Builds the shop screen's shop selector buttons, item scroll grid and standing character, and
 * republishes button and item clicks through OnClickShop and OnClickItem. On each reload ShopPage
 * calls ClearShop and then SetShopList; it calls SetSelectedShop and SetItemList when a shop is
 * chosen, and UpdateItemUI after a purchase. Shop buttons are tracked by shop ID in shopList. Shop
 * clicks and item clicks each have their own CompositeDisposable, which is replaced whenever that
 * group is rebuilt.
 */
using DG.Tweening;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Shop
{
    /// <summary>
    /// ショップページのView
    /// </summary>
    public class ShopPageView : MonoBehaviour
    {
        /// <summary>アイテムスクロール</summary>
        [SerializeField] ScrollGrid itemListScrollGrid;

        /// <summary>キャラクター生成位置</summary>
        [SerializeField] Transform unitPos;

        /// <summary>ショップ選択ボタンPrefab</summary>
        [SerializeField] ShopUI shopPrefab;

        /// <summary>ショップスクロール</summary>
        [SerializeField] ScrollRect shopScrollRect;

        /// <summary>ショップ一覧が入るRoot　移動可能時</summary>
        [SerializeField] Transform shopButtonRootOnScroll = null;

        /// <summary>ショップ一覧が入るレイアウトグループ 移動不可能時</summary>
        [SerializeField] Transform shopLayout = null;

        /// <summary>ショップ一覧が入るRoot　移動不可能時</summary>
        [SerializeField] Transform shopButtonRootOnLayout = null;

        /// <summary>スクロール中に設定したイベント登録/解除を行うために使用</summary>
        CompositeDisposable disposableItem = null;

        /// <summary>ショップ切り替えのイベント登録/解除を行うために使用</summary>
        CompositeDisposable disposableShop = null;

        /// <summary>キャラクター</summary>
        StandingUnit standingUnit;

        /// <summary>ショップリストをスクロールする数</summary>
        [SerializeField] private int useScrollShopCount = 5;

        /// <summary>現在選択中のショップ</summary>
        private int selectedShopId = -1;

        /// <summary>ショップセレクタのUI</summary>
        Dictionary<int, ShopUI> shopList = new Dictionary<int, ShopUI>();

        /// <summary>
        /// These subjects stay the same while buttons and items are rebuilt, so ShopPage's
        /// subscriptions outlive the re-created UI; they are disposed in OnDestroy.
        /// </summary>
        Subject<ShopItemUI> onClickItem = new Subject<ShopItemUI>();
        Subject<ShopUI> onClickShop = new Subject<ShopUI>();
        
        /// <summary>
        /// Viewを生成
        /// </summary>
        public static ShopPageView Create()
        {
            // Loads the prefab and instantiates it under the canvas page parent; callers use the
            // returned instance, not the loaded prefab.
            ShopPageView obj = ResourceLoader.Load<ShopPageView>("Prefabs/UI/Shop/ShopPageView");
            obj = Instantiate(obj, CanvasManager.Instance.PageParent);
            return obj;
        }

        /// <summary>
        /// アイテムクリック時に発行するイベント
        /// </summary>
        public IObservable<ShopItemUI> OnClickItem
        {
            get { return onClickItem; }
        }

        /// <summary>
        /// ショップのセレクタクリックした時に発行するイベント
        /// </summary>
        public IObservable<ShopUI> OnClickShop
        {
            get { return onClickShop; }
        }
        
        /// <summary>
        /// キャラクターセット
        /// </summary>
        public IObservable<Unit> SetUnit(int unitId)
        {
            // The standing character is created once under unitPos and reused for every shop.
            if (standingUnit == null)
            {
                standingUnit = StandingUnit.Create(unitPos);
            }

            // Observable.Create defers the work until someone subscribes, so hiding the character
            // and loading start only then. It emits one Unit and completes once the unit has
            // loaded and is shown with lip sync attached, and that is when ShopPage starts the
            // voice. AddTo(this) ties the inner load to this view's lifetime.
            return Observable.Create<Unit>(observer =>
            {
                standingUnit.gameObject.SetActive(false);

                return standingUnit.SetUnitAsync(unitId)
                    .Subscribe(_ =>
                    {
                        standingUnit.gameObject.SetActive(true);
                        standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
                        standingUnit.SetDefaultAnimation();
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    })
                    .AddTo(this);
            });
        }

        /// <summary>
        /// 選択中のショップを選択する
        /// </summary>
        public void SetSelectedShop(ShopModel shopModel, bool selected)
        {
            // selectedShopId holds the last selected button's ID, or -1 before any selection, so
            // the previous button can be deselected before the new one is marked.
            if (selectedShopId != -1)
            {
                // 前のショップを未選択にする
                shopList[selectedShopId].SetSelected(false);
            }
            selectedShopId = shopModel.ShopId;

            // 新しいショップを選択にする
            shopList[selectedShopId].SetSelected(selected);
        }

        /// <summary>
        /// ショップの新商品アイコンの表示切り替え
        /// </summary>
        public void SetShopNewIcon(ShopModel shopModel, bool active)
        {
            // The shop must already have a button in shopList, or the indexer throws.
            shopList[shopModel.ShopId].SetNewItemIcon(active);
        }

        /// <summary>
        /// ショップ削除
        /// </summary>
        public void ClearShop()
        {
            // すべてのショップを削除
            foreach(var viewKeyValuePair in shopList)
            {
                // Destroys the button objects. Their click subscriptions stay in disposableShop
                // until SetShopList replaces it.
                Destroy(viewKeyValuePair.Value.gameObject);
            }

            shopList.Clear();
        }

        /// <summary>
        /// アイテムUI更新
        /// </summary>
        public void UpdateItemUI(ShopItemModel itemModel)
        {
            // Only the grid's current view items are checked, matched by shop ID and item index.
            // Other items read the updated model when OnItemScroll sets them as they scroll into
            // view.
            List<ScrollGrid.ItemInfo> viewItemList = itemListScrollGrid.GetViewItemList(false);

            for (int i = 0; i < viewItemList.Count; i++)
            {
                ShopItemUI shopItemUI = viewItemList[i].UITransform.GetComponent<ShopItemUI>();

                if(shopItemUI.ModelData.ShopModelData.ShopId == itemModel.ShopModelData.ShopId && shopItemUI.ModelData.ItemIndex == itemModel.ItemIndex)
                {
                    shopItemUI.Set(itemModel);
                }
            }
        }

        /// <summary>
        /// ショップリストをセットする
        /// </summary>
        public void SetShopList(Dictionary<int, ShopModel> shopModelList)
        {
            // ショップ選択切り替え時のイベントを登録解除
            if(disposableShop != null)
            {
                disposableShop.Dispose();
            }

            disposableShop = new CompositeDisposable();

            // Picks the container by shop count: with useScrollShopCount 5, five or more shops go
            // in the scroll rect and four or fewer in the fixed layout. Exactly one of the two
            // objects is active.
            shopScrollRect.gameObject.SetActive(useScrollShopCount <= shopModelList.Count);
            shopLayout.gameObject.SetActive(useScrollShopCount > shopModelList.Count);

            Transform root = useScrollShopCount <= shopModelList.Count ? shopButtonRootOnScroll : shopButtonRootOnLayout;

            // shopList is not cleared here, so ClearShop must run first; otherwise adding the same
            // ShopId again throws.
            foreach (var shopModelFlagPair in shopModelList)
            {
                ShopUI shopViewItem = Instantiate(shopPrefab, root);

                shopViewItem.Set(shopModelFlagPair.Value);
                shopList.Add(shopModelFlagPair.Value.ShopId, shopViewItem);

                shopViewItem.OnClick()
                    .Subscribe(ui => {
                        onClickShop.OnNext(ui);
                    })
                    .AddTo(disposableShop);
            }
            // Resets the horizontal scroll so a new list starts at its first button.
            shopScrollRect.horizontalNormalizedPosition = 0f;
        }

        /// <summary>
        /// スクロール表示されたときのファンクション
        /// </summary>
        private void OnItemScroll(ScrollGrid.ItemInfo item)
        {
            // ItemData holds the ShopItemModel objects that SetItemList passed to the grid from
            // GetItemList, so this cast matches them.
            ShopItemModel shopItemModel = (ShopItemModel)item.ItemData;

            // 表示したアイテムに合わせて情報を変更
            ShopItemUI viewItem = item.UITransform.GetComponent<ShopItemUI>();
            viewItem.Set(shopItemModel);
        }

        /// <summary>
        /// 特定のショップのアイテムリストを作成
        /// </summary>
        public void SetItemList(ShopModel shopModel)
        {
            if (shopModel == null)
            {
                // A null shop empties the grid and returns before the item click subscriptions are
                // touched.
                itemListScrollGrid.SetScrollItem(null, null);
                return;
            }
            
            // GetItemList supplies the items in-stock first and sold-out last.
            itemListScrollGrid.SetScrollItem(shopModel.GetItemList(), OnItemScroll);

            // アイテムクリック時のイベントを登録解除
            if (disposableItem != null)
            {
                disposableItem.Dispose();
            }

            disposableItem = new CompositeDisposable();

            // アイテムクリック時のイベント登録
            List<ScrollGrid.ItemInfo> viewItemList = itemListScrollGrid.GetViewItemList(false);
            // Click handlers go on the view item objects the grid currently holds. The old
            // subscriptions were disposed just above, so a rebuild does not stack duplicate
            // handlers.
            for (int i = 0; i < viewItemList.Count; i++)
            {
                ShopItemUI viewItem = viewItemList[i].UITransform.GetComponent<ShopItemUI>();

                viewItem.OnClick()
                    .Subscribe(itemUI => {
                        onClickItem.OnNext(itemUI);
                    })
                    .AddTo(disposableItem);
            }
        }

        /// <summary>
        /// 表示する
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);

            // The standing character is hidden too, because ShopPage calls Hide when the page is
            // disposed.
            if(standingUnit != null)
            {
                standingUnit.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            // Disposing the subjects ends OnClickItem and OnClickShop for any subscribers still
            // attached.
            onClickItem.Dispose();
            onClickShop.Dispose();
        }
    }
}
