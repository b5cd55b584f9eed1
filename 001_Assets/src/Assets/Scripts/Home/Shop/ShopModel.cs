/*
 * Holds one shop's header data from the shop list response and, once fetched, its items keyed by
 * item index. A ShopModel built from a list entry starts with no items, and ShopPage reads a null
 * ItemList as "items not requested yet", then fills it through AddItem from the item response.
 * Point is not set by Set; it is assigned separately after the item request and after each
 * purchase. GetItemList turns the item dictionary into the display order the item scroll grid
 * uses.
 */
using System.Collections.Generic;
using Jallalio;
using Spy.Shop;

namespace Jallalio.Home.Shop
{
    public class ShopModel
    {
        /// <summary>新商品フラグ</summary>
        bool newItemFlag = false;



        /// <summary>ButtonTypeによって違うタブ部分の色</summary>
        int buttonType = 0;

        /// <summary>ショップ開始日</summary>
        string startDate = string.Empty;

        /// <summary>ショップ終了日</summary>
        string endDate = string.Empty;

        /// <summary>ショップID</summary>
        int shopId = -1;

        /// <summary>ショップ名</summary>
        string name = string.Empty;

        /// <summary>バルーンメッセージ</summary>
        string balloonMsg = string.Empty;

        /// <summary>通貨種類</summary>
        ResourceType pointResourceType = ResourceType.Gold;

        /// <summary>通貨ID</summary>
        int pointResourceId = 0;

        /// <summary>
        /// Amount of the shop's currency. Neither constructor takes it, so it stays 0 until
        /// something assigns it through Point.
        /// </summary>
        int point = 0;

        /// <summary>アイテムリスト modelData</summary>
        Dictionary<int, ShopItemModel> itemList = null;

        public ShopModel(Spy.Shop.ResponseList.Types.Shop shopData)
        {
            // NewItemFlag arrives as a number and only 1 counts as true. The item list is passed
            // as null so that the items can be loaded later, on demand.
            Set(shopData.ShopId,
                shopData.NewItemFlag == 1,
                shopData.Name,
                shopData.ButtonType,
                shopData.BalloonMsg,
                (ResourceType)shopData.PointResourceType,
                shopData.PointResourceId,
                shopData.StartAt,
                shopData.EndAt,
                null
                );
        }

        public ShopModel(int shopId, bool newItemFlag, string name, int buttonType, string balloonMsg, ResourceType pointResourceType, int pointResourceId, string startDate, string endDate, Dictionary<int, ShopItemModel> itemList)
        {
            Set(shopId, newItemFlag, name, buttonType, balloonMsg, pointResourceType, pointResourceId, startDate, endDate, itemList);
        }

        /// <summary>
        /// Overwrites every field except point, and replaces the item list reference with the one
        /// given, which may be null.
        /// </summary>
        public void Set(int shopId, bool newItemFlag, string name, int buttonType, string balloonMsg, ResourceType pointResourceType, int pointResourceId, string startDate, string endDate, Dictionary<int, ShopItemModel> itemList)
        {
            this.shopId = shopId;
            this.newItemFlag = newItemFlag;
            this.name = name;
            this.buttonType = buttonType;
            this.balloonMsg = balloonMsg;
            this.pointResourceType = pointResourceType;
            this.pointResourceId = pointResourceId;
            this.startDate = startDate;
            this.endDate = endDate;
            this.itemList = itemList;
        }
        /// <summary>
        /// ショップID
        /// </summary>
        public int ShopId
        {
            get { return shopId; }
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool NewItemFlag
        {
            get { return newItemFlag; }
            set { newItemFlag = value; }
        }

        /// <summary>
        /// ボタンの種類
        /// </summary>
        public int ButtonType
        {
            get { return buttonType; }
        }

        /// <summary>
        /// バルーンメッセージ
        /// </summary>
        public string BalloonMsg
        {
            get { return balloonMsg; }
        }

        /// <summary>
        /// 通貨の種類
        /// </summary>
        public ResourceType PointResourceType
        {
            get { return pointResourceType; }
        }

        /// <summary>
        /// 通貨ID
        /// </summary>
        public int PointResourceId
        {
            get { return pointResourceId; }
        }

        /// <summary>
        /// 商品開始日
        /// </summary>
        public string StartDate
        {
            get { return startDate; }
        }

        /// <summary>
        /// 商品終了日
        /// </summary>
        public string EndDate
        {
            get { return endDate; }
        }

        /// <summary>
        /// ショップに必要な通貨
        /// </summary>
        public int Point
        {
            get { return this.point; }
            set { this.point = value; }
        }

        /// <summary>
        /// アイテムリスト
        /// </summary>
        public Dictionary<int, ShopItemModel> ItemList
        {
            get { return this.itemList; }
        }

        /// <summary>
        /// 買えるアイテムを先に並べて、買い切れアイテムを後ろに並び替えたリスト取得
        /// </summary>
        public List<ShopItemModel> GetItemList()
        {
            // 並び替えを行うためにコレクションの置換えをした
            List<ShopItemModel> list = new List<ShopItemModel>(); 
            List<ShopItemModel> soldOutList = new List<ShopItemModel>();

            // Splits the items in one pass into in-stock and sold-out lists, keeping the
            // dictionary's enumeration order within each group. For example, stock states [yes,
            // no, yes] come out as items 1, 3, 2. itemList must already be set, because a null
            // dictionary makes this foreach throw.
            foreach (KeyValuePair<int, ShopItemModel> item in itemList)
            {
                // 買い残しあれば追加
                if (item.Value.HasStock)
                {
                    list.Add(item.Value);
                }
                else // 買い切った商品は後ろに並び替える
                {
                    soldOutList.Add(item.Value);
                }
            }

            // 買い切ったモノを後ろに追加
            list.AddRange(soldOutList);

            return list;
        }

        /// <summary>
        /// アイテムを追加
        /// </summary>
        public void AddItem(Spy.Shop.ResponseItemList.Types.Item item)
        {
            // The dictionary is created when the first item is added, so ItemList stays null until
            // the item response arrives. ShopPage uses that null to decide whether to request
            // items.
            if (ItemList == null)
            {
                itemList = new Dictionary<int, ShopItemModel>();
            }

            // Dictionary.Add throws if the same ItemIndex is added twice. Each item gets a
            // reference back to this shop, which purchases use to find the shop ID.
            itemList.Add(item.ItemIndex, new ShopItemModel(item, this));
        }
    }
}
