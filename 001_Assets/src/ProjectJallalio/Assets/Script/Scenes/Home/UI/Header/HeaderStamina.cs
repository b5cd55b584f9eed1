/*
 * Header stamina display with a text, a gauge and a plus button whose clicks are exposed to
 * callers.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class HeaderStamina : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private UnityEngine.UI.Text txtStamina = null;

        [SerializeField]
        private Jallalio.GaugeEx gaugeStamina = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnPlus = null;

        public IObservable<Unit> OnClickPlusButton { get { return btnPlus.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetStamina(int current, int max)
        {
            this.txtStamina.text = string.Format(WordManager.GetWord("value_current_max"), current, max);
            // The float cast keeps the fraction: 30 of 120 fills 0.25, where integer division
            // would give 0.
            this.gaugeStamina.value = (float)current / max;
        }
    }
}
