/*
 * Footer button that exposes its click stream and an exclamation badge that callers toggle.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class FooterButton : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn;
        [SerializeField]
        private GameObject exclamation;

        /// <summary>
        /// Each access returns the button's click stream directly.
        /// </summary>
        public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }

        public void SetActiveExclamation(bool active)
        {
            this.exclamation.SetActive(active);
        }
    }
}
