/*
 * Header back button whose clicks are exposed as an observable; SetActive shows or hides it
 * through the assigned root object.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderBack : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btn = null;

        public IObservable<Unit> OnClickBack { get { return btn.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }
    }
}
