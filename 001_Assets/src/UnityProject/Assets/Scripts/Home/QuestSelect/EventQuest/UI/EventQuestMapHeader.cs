/*
 * Map header prefab that exposes term and event point areas for callers to fill, plus a
 * how-to-play button whose clicks and visibility are controlled from outside.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx; using Unit = UniRx.Unit;

using Jallalio.UI;

using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventQuestMapHeader : MonoBehaviour
    {
        [SerializeField]
        public TermArea termArea;
        [SerializeField]
        public EventPointArea currentEventPointArea;
        [SerializeField]
        public EventPointArea totalEventPointArea;
        [SerializeField]
        private ButtonEx btnHowToPlay;

        public static EventQuestMapHeader Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/EventQuest/EventQuestMapHeader";
            // The prefab is parented without keeping its world position, so it takes the parent's
            // layout.
            var go = GameObject.Instantiate(ResourceLoader.Load<GameObject>(path));
            go.transform.SetParent(parent, false);
            return go.GetComponent<EventQuestMapHeader>();
        }

        public System.IObservable<Unit> OnClickHowToPlay { get { return btnHowToPlay.OnClickAsObservable(); } }

        public void SetActiveHowToPlay(bool active)
        {
            // Hiding the button's GameObject also keeps it from being clicked.
            btnHowToPlay.gameObject.SetActive(active);
        }
    }
}
