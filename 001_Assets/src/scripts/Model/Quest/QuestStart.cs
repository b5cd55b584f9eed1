/*
 * Holds the values from a quest-start response that QuestReturn passes to QuestManager.QuestStart.
 * It carries the quest id and token, deck number, friend, enemy and gimmick drop tables,
 * return-home data, item ids and the response status code. Every property is set only in the
 * constructor and is read-only from outside.
 */
using System.Collections.Generic;
using Jallalio.Model;
using Jallalio.Networking;
using Proto.Api.Response;
using Jallalio.Quest.Model;
using Jallalio.UI;

namespace Jallalio.Quest
{
    public class QuestStartDTO
    {
        public int QuestId { get; private set; }
        public string Token { get; private set; }
        public int DeckNo { get; private set; }
        public FriendUserUIModel Friend { get; }
        public Dictionary<int, List<QuestEnemyItemDropModel>> EnemyItemDropList { get; }
        public Dictionary<int, QuestGimmickItemDropModel> GimmickItemDropList { get; }
        public BackToHomeModel BackToHome { get; }
        public int[] ItemIdList { get; }
        public ResStatusCode StatusCode { get;  }

        public QuestStartDTO(
            int questId,
            string token,
            int deckNo,
            FriendUserUIModel friend,
            Dictionary<int, List<QuestEnemyItemDropModel>> enemyItemDropList,
            Dictionary<int, QuestGimmickItemDropModel> gimmickItemDropList,
            BackToHomeModel backToHome,
            int[] itemIdList,
            ResStatusCode statusCode
            )
        {
            QuestId = questId;
            Token = token;
            DeckNo = deckNo;
            Friend = friend;
            EnemyItemDropList = enemyItemDropList;
            GimmickItemDropList = gimmickItemDropList;
            BackToHome = backToHome;
            ItemIdList = itemIdList;
            StatusCode = statusCode;
        }
    }
}
