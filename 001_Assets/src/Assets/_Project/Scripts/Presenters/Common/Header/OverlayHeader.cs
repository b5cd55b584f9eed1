using System;
using Jallalio;
using Jallalio.Home.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
    /// <summary>
    /// A back button and title bar for overlay pages, created from a prefab under the overlay page
    /// parent, that exposes back clicks as an observable.
    /// </summary>
    public class OverlayHeader : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] ButtonEx btnBack;
        [SerializeField] HeaderTitle title = default;

        public static OverlayHeader Create()
        {
            var path = "Prefabs/UI/Common/OverlayHeader";
            // Loads the prefab by resource path and instantiates a fresh copy on each call.
            var go = Instantiate(ResourceLoader.Load<GameObject>(path));
            var header = go.GetComponent<OverlayHeader>();
            // Passing false keeps the prefab's local layout under the overlay parent instead of
            // its world position.
            go.transform.SetParent(CanvasManager.Instance.OverlayPageParent, false);
            return header;
        }

        public IObservable<Unit> OnClickBack => btnBack.OnClickAsObservable();

        public void SetActive(bool active)
        {
            // Toggles the serialized root object, which isn't necessarily this component's own
            // GameObject.
            root.SetActive(active);
        }
        public void SetSiblingIndex(int index)
        {
            root.transform.SetSiblingIndex(index);
        }


        public void SetActiveTitle(bool active)
        {
            title.SetActive(active);
        }

        public void SetTitle(string txt)
        {
            title.SetTitle(txt);
        }
    }
}
