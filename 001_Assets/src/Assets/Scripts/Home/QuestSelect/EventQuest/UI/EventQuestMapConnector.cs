/*
 * Line drawn between two event map places. Create instantiates its prefab from a resources path
 * under the given parent. SetData shows the line only when both end places are visible. SetUnlock
 * swaps between the lock image and the unlock image, so exactly one of them is active.
 */
using System.Linq;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    // 結ぶコネクターのクラス
    public class EventQuestMapConnector : MapConnectorBase<EventQuestMapPlace,EventQuestMapPlaceDTO>
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private Image imgUnlock;
        [SerializeField]
        private Image imgLock;

        #region Create

        public static EventQuestMapConnector Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/EventQuest/EventQuestMapConnector";
            // The prefab must carry this component, otherwise GetComponent below returns null.
            var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;

            // 親設定
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<EventQuestMapConnector>();
        }

        #endregion

        public override void SetData(EventQuestMapPlace from, EventQuestMapPlace to)
        {
            base.SetData(from, to);
            // If either end place is hidden, the connector is hidden too.
            root.SetActive(to.DTO.IsView && from.DTO.IsView);
        }

        public void SetUnlock(bool unlocked)
        {
            // Toggles both images together so that they never show at the same time.
            imgLock.gameObject.SetActive(!unlocked);
            imgUnlock.gameObject.SetActive(unlocked);
        }
    }
}
