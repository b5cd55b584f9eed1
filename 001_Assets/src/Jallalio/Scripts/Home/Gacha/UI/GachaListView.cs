/*
 * Wraps the gacha list prefab: it instantiates and parents it, exposes arrow clicks as
 * observables, passes presenters to the looping scroll, and toggles visibility and arrow buttons.
 */
using Jallalio.Home.Gacha.Model;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private Button btnLeftArrow;
        [SerializeField]
        private Button btnRightArrow;
        [SerializeField]
        public GachaLoopList scroll;
        [SerializeField]
        public GachaHeader header;

        public static GachaListView Create(Transform parent)
        {
            var obj = Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaListUI"));
            var view = obj.GetComponent<GachaListView>();
            // worldPositionStays is false, so the prefab keeps its own local layout under the new
            // parent.
            view.transform.SetParent(parent, false);

            return view;
        }

        // イベント
        public IObservable<Unit> OnClickRightArrow => btnRightArrow.OnClickAsObservable();
        public IObservable<Unit> OnClickLeftArrow => btnLeftArrow.OnClickAsObservable();

        public void SetData(GachaPresenterBase[] gachaPresenters)
        {
            scroll.SetData(gachaPresenters);
        }

        public void SetActive(bool active)
        {
            // Only the root child is toggled, so this component stays active while hidden.
            root.SetActive(active);
        }

        public void SetActiveArrow(bool left, bool right)
        {
            btnLeftArrow.gameObject.SetActive(left);
            btnRightArrow.gameObject.SetActive(right);
        }
    }
}
