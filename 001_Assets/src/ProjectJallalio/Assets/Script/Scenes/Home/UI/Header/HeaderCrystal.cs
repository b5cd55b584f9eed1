/*
 * Header crystal counter: SetCrystal writes the number as plain digits with no grouping, callers
 * act on the plus button's exposed clicks, and SetActive toggles the root.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderCrystal : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private UnityEngine.UI.Text txtCrystal = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnPlus = null;

        public IObservable<Unit> OnClickPlusButton { get { return btnPlus.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetCrystal(int crystal)
        {
            txtCrystal.text = crystal.ToString();
        }
    }
}
