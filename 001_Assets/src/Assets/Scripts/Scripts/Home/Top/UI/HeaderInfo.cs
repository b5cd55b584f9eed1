/*
 * Wraps a header info button: exposes its clicks as an observable and lets the caller show or hide
 * the element and its badge separately.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UI
{
    public class HeaderInfo : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private Jallalio.UI.ButtonEx btn = null;
        [SerializeField] private GameObject badgeRoot = null;

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetBadge(bool active)
        {
            badgeRoot.SetActive(active);
        }
    }
}
