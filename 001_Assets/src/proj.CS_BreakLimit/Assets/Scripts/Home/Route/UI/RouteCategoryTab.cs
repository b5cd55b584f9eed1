/*
 * A route category tab button: it exposes its button's clicks, shows or hides its root, and Switch
 * shows the on objects and hides the off objects, or the reverse.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Route.UI
{
    public class RouteCategoryTab : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Jallalio.UI.ButtonEx btn;
        [SerializeField] GameObject[] onObjects;
        [SerializeField] GameObject[] offObjects;

        public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void Switch(bool on)
        {
            onObjects.ForEach(g => g.SetActive(on));
            offObjects.ForEach(g => g.SetActive(!on));
        }
    }
}
