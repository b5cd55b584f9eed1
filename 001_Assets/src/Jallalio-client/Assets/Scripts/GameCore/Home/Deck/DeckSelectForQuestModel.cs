/*
 * Adds the quest-specific state to the shared deck model for the quest deck selection screen. It
 * holds the quest ID, the item slot limit and stamina cost from the quest master, the three
 * mission clear flags from the local user's quest record, a mission model, the chosen friend and
 * where to return. The constructor and Update fill the same fields. Update passes the deck number
 * on to the base Update last, while the constructor's base call runs first. The item list and
 * boost item are not stored here; each read returns QuestItemManager's current values.
 */
using Jallalio.Quest;
using UniRx;
using System.Collections.Generic;
namespace Jallalio.Home.Deck
{
    public class DeckSelectForQuestModel : DeckSelectModelBase
    {
        public DeckSelectForQuestModel(int deckNo, int questID, BackToHomeModel backToHomeModel) : base(deckNo)
        {
            QuestID = questID;
            ItemMaxCount = Jallalio.Master.Quest.Get(QuestID).quest_item_num;

            Jallalio.Master.Quest questMaster = Jallalio.Master.Quest.Get(questID);
            // The page and the view read NeedResource.amount as the stamina this quest costs.
            NeedResource = new ResourcePair(ResourceType.Stamina, 0, questMaster.stamina, 0);

            UpdateClearFlag(questID);
            QuestMissionModel = new QuestMissionModel(questID);
            BackToHome = backToHomeModel;
        }

        public int QuestID { get; private set; }
        public int ItemMaxCount { get; private set; }
        public ResourcePair NeedResource { get; private set; }
        public Jallalio.UI.FriendUserUIModel FriendModel { get; private set; }
        public bool IsClearMission1 { get; private set; }
        public bool IsClearMission2 { get; private set; }
        public bool IsClearMission3 { get; private set; }
        public QuestMissionModel QuestMissionModel { get; private set; }
        /// <summary>
        /// Item changes made on the item setting page show up on the next read, with no model
        /// update.
        /// </summary>
        public IEnumerable<int> ItemIdList { get { return QuestItemManager.GetRawItemIdList; } }
        public int? BoostItemId { get { return QuestItemManager.GetRawBoostItemId; } }
        public BackToHomeModel BackToHome { get; private set; }

        public void Update(int deckNo, int questID, BackToHomeModel backToHomeModel)
        {
            CurrentDeckNo = deckNo;
            QuestID = questID;
            ItemMaxCount = Jallalio.Master.Quest.Get(QuestID).quest_item_num;

            Jallalio.Master.Quest questMaster = Jallalio.Master.Quest.Get(questID);
            NeedResource = new ResourcePair(ResourceType.Stamina, 0, questMaster.stamina, 0);
            // The existing mission model is updated in place, so anything already holding it sees
            // the new quest.
            this.QuestMissionModel.Update(questID);
            UpdateClearFlag(questID);
            BackToHome = backToHomeModel;

            base.Update(deckNo);
        }

        private void UpdateClearFlag(int questID)
        {
            // A quest with no entry in the user's quest list counts as having all three missions
            // uncleared.
            if (LocalUser.Instance.UserQuestList.ContainsKey(questID))
            {
                UserQuestModel userQuest = LocalUser.Instance.UserQuestList[questID];
                IsClearMission1 = userQuest.IsClearMission1;
                IsClearMission2 = userQuest.IsClearMission2;
                IsClearMission3 = userQuest.IsClearMission3;
            }
            else
            {
                IsClearMission1 = false;
                IsClearMission2 = false;
                IsClearMission3 = false;
            }
        }

        public void UpdateFriend(Jallalio.UI.FriendUserUIModel friendModel)
        {
            FriendModel = friendModel;
        }
    }
}
