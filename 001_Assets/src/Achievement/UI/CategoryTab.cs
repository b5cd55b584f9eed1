/*
 * One category tab: it exposes its button's clicks, swaps between the on and off object sets with
 * Switch, and toggles an optional exclamation mark.
 */
using Jallalio.Master;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Achievement.UI {
    public class CategoryTab : MonoBehaviour {
        [SerializeField]
        GameObject root;

        [SerializeField]
        ButtonEx btn;

        [SerializeField]
        GameObject[] onObjects;

        [SerializeField]
        GameObject[] offObjects;

        [SerializeField]
        GameObject imgExclamation;

        public System.IObservable<UniRx.Unit> OnClick {
            get {
                return btn.OnClickAsObservable ();
            }
        }

        public void SetActive (bool active) {
            root.SetActive (active);
        }

        public void Switch (bool on) {
            onObjects.ForEach (g => g.SetActive (on));
            offObjects.ForEach (g => g.SetActive (!on));
        }

        public void SetActiveExclamation (bool active) {
            // ReferenceEquals skips only a field that was never assigned, so tabs without an
            // exclamation object ignore the call.
            if (ReferenceEquals (imgExclamation, null)) {
                return;
            }

            imgExclamation.SetActive (active);
        }

        /// <summary>
        /// Unity editor callback that fills default references. It expects a child named
        /// Exclamation, because Find returns null otherwise and reading its gameObject throws.
        /// </summary>
        void Reset () {
            root = gameObject;
            btn = GetComponentInChildren<ButtonEx> ();
            imgExclamation = transform.Find ("Exclamation").gameObject;
        }
    }
}
