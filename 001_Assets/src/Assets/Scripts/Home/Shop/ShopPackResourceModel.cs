/*
 * Read-only record of one entry in a shop item's pack contents, copied from the server's pack
 * resource message. The constructor casts the numeric resource type to ResourceType and stores all
 * five values through the private Set, and the getters expose them without setters. ShopPage reads
 * the first entry's ResourceType and ResourceId to look up how much of that resource the user held
 * before a purchase.
 */
using Jallalio;
using Spy.Shop;

namespace Jallalio.Home.Shop
{
    /// <summary>
    /// ショップのパック内容モデル
    /// </summary>
    public class ShopPackResourceModel
    {
        /// <summary>リソースパックID</summary>
        int packId;

        /// <summary>リソース種類</summary>
        ResourceType resourceType = ResourceType.Item;

        /// <summary>リソースID</summary>
        int resourceId;

        /// <summary>リソースValueId</summary>
        int resourceValueId;

        /// <summary>量やレベル</summary>
        int amount;

        /// <summary>
        /// The numeric resource type is cast directly to the enum, so a number with no matching
        /// ResourceType member is stored as is rather than rejected.
        /// </summary>
        public ShopPackResourceModel(Spy.Shop.ResponseItemList.Types.PackResource pack)
        {
            Set(pack.PackId, (ResourceType)pack.ResourceType, pack.ResourceId, pack.ResourceValueId, pack.Amount);
        }

        /// <summary>
        /// パック内容データをセットする
        /// </summary>
        private void Set(int packId, ResourceType resourceType, int resourceId, int resourceValueId, int amount)
        {
            this.packId = packId;
            this.resourceType = resourceType;
            this.resourceId = resourceId;
            this.resourceValueId = resourceValueId;
            this.amount = amount;
        }

        #region getter setter
        /// <summary>
        /// リソースパックID
        /// </summary>
        public int PackId
        {
            get { return this.packId; }
        }

        /// <summary>
        /// リソース種類
        /// </summary>
        public ResourceType ResourceType
        {
            get { return this.resourceType; }
        }

        /// <summary>
        /// リソースid
        /// Jallalio.Master.Itemテーブルなどのポインタ
        /// </summary>
        public int ResourceId
        {
            get { return this.resourceId; }
        }

        /// <summary>
        /// キャラクターの場合キャラクターのValueもある
        /// </summary>
        public int ResourceValueId
        {
            get { return this.resourceValueId; }
        }

        /// <summary>
        /// 量やレベル
        /// </summary>
        public int Amount
        {
            get { return this.amount; }
        }
        #endregion
    }
}
