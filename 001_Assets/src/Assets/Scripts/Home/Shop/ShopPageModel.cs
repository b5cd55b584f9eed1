/*
 * Page-level state for the shop screen: the shops from the list response keyed by shop ID, the
 * selected shop ID as a reactive property, and a cache of unit IDs per shop. ShopPage subscribes
 * to SelectedShop and fills the collections from API responses. ClearShop resets the shops and the
 * selection for a reload but keeps ShopUnitId, and Dispose ends the reactive property.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Jallalio.Home.Shop
{
    public class ShopPageModel : IDisposable
    {
        /// <summary>初期表示用のショップIDを指定しない</summary>
        public const int INITIALIZE_SHOP_ID = -1;

        /// <summary>ショップ情報 ModelData</summary>
        private Dictionary<int, ShopModel> shopList = new Dictionary<int, ShopModel>();

        /// <summary>選択中のショップ</summary>
        private ReactiveProperty<int> selectedShop = new ReactiveProperty<int>(INITIALIZE_SHOP_ID);

        /// <summary>各ショップのキャラクター</summary>
        private Dictionary<int, int> shopUnitId = new Dictionary<int, int>();

        public ShopPageModel() { }

        /// <summary>ShopModel</summary>
        public Dictionary<int, ShopModel> ShopList
        {
            get { return shopList; }
        }

        /// <summary>選択中のShopModel ShopID</summary>
        public IReactiveProperty<int> SelectedShop
        {
            get { return selectedShop; }
        }

        /// <summary>各ショップのキャラクター</summary>
        public Dictionary<int, int> ShopUnitId
        {
            get { return shopUnitId; }
        }

        /// <summary>表示するショップID</summary>
        public int? FirstViewShopId { get; set; }

        /// <summary>
        /// ショップ情報を追加
        /// </summary>
        public void AddShop(Spy.Shop.ResponseList.Types.Shop shopData)
        {
            // Dictionary.Add throws when the same ShopId appears twice in one response.
            ShopList.Add(shopData.ShopId, new ShopModel(shopData));
        }

        /// <summary>
        /// ショップの情報を全て初期化する
        /// </summary>
        public void ClearShop()
        {
            ShopList.Clear();
            selectedShop.Value = INITIALIZE_SHOP_ID;
        }

        /// <summary>
        /// ショップページのモデルを破棄
        /// </summary>
        public void Dispose()
        {
            // Disposing the ReactiveProperty ends it, so this model is not reused afterwards;
            // ShopPage creates a new one on the next Open.
            selectedShop.Dispose();
            ShopList.Clear();
            shopUnitId.Clear();
        }
    }
}
