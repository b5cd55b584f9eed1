/*
 * Holds one carried-in quest item: the ItemQuest master row for its id, a usable amount and a
 * reservation flag. Both constructors go through Update, which re-reads the master row; the
 * parameterless constructor looks up id -1 with amount 0.
 */
using Jallalio.Master;

namespace Jallalio.Quest.Model
{
    public class QuestItemModel
    {
        /// <summary> ItemQuest </summary>
        public ItemQuest ItemQuest { get; private set; }
        /// <summary> ItemId </summary>
        public int Id => ItemQuest.item_id;
        /// <summary> アイテム種別 </summary>
        public QuestItemType ItemType => (QuestItemType) ItemQuest.type;
        /// <summary> 使用可能個数 </summary>
        public int Amount { get; set; }
        /// <summary> 使用予約済みか </summary>
        public bool IsRegistered { get; set; }

        public QuestItemModel()
        {
            Update(-1, 0);
        }

        public QuestItemModel(int itemId, int amount)
        {
            Update(itemId, amount);
        }

        public void Update(int itemId, int amount)
        {
            ItemQuest = ItemQuest.Get(itemId);
            Amount = amount;
        }
    }
}
