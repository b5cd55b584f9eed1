/*
 * ToggleEx lets base handling flip isOn, then logs the new state and plays toggleOnSE or
 * toggleOffSE by name. Until SetSEId replaces them, toggleOnSE is the enum's zero value and
 * toggleOffSE is SE.Cancel.
 */
using Jallalio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.UI
{
    /// <summary>Toggleをちょいと進化版</summary>
    public class ToggleEx : Toggle
    {
        private SE toggleOnSE;
        private SE toggleOffSE = SE.Cancel;

        public void SetSEId(SE on,SE off)
        {
            this.toggleOnSE = on;
            this.toggleOffSE = off;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            Debug.Log($"isOn = {this.isOn}");
            SoundManager.Instance.PlaySE((this.isOn ? toggleOnSE : toggleOffSE).ToString());

        }
    }
}
