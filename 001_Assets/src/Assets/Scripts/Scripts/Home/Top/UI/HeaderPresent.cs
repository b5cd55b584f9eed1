/*
 * Header present-box button that exposes its clicks, toggles its root and shows a numeric badge.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UI
{
    public class HeaderPresent : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private Jallalio.UI.ButtonEx btn = null;
        [SerializeField] private GameObject badgeRoot = null;
        [SerializeField] private Text txtBadge = null;

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetBadge(int badge)
        {
            badgeRoot.SetActive(badge > 0);
            // The badge hides for zero or less, and counts above 999, such as 1000, read 999+.
            var str = badge <= 999 ? badge.ToString() : "999+";
            txtBadge.text = str;
        }
    }
}
