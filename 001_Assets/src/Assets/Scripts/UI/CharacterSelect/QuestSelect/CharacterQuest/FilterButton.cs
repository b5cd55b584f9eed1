/*
 * Switches a button between an "all" label and a division label with its icon, exposing its clicks
 * as a UniRx stream. SetAll and SetDivision always leave exactly one of the two looks visible, so
 * calling either replaces the other.
 */
#pragma warning disable 0108
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class FilterButton : MonoBehaviour
    {
        [SerializeField] private ButtonEx btn;
        [SerializeField] private Text txtAll;
        [SerializeField] private Text txtDivision;
        [SerializeField] private DivisionSmallImage iconDivision;

        /// <summary>
        /// A new click observable is built on each read, so each subscriber gets its own
        /// subscription to the button.
        /// </summary>
        public IObservable<Unit> OnClick { get { return this.btn.OnClickAsObservable(); } }

        public void SetAll()
        {
            this.txtAll.gameObject.SetActive(true);
            this.txtDivision.gameObject.SetActive(false);
            this.iconDivision.gameObject.SetActive(false);
        }

        public void SetDivision(int divisionId, string divisionName)
        {
            this.txtAll.gameObject.SetActive(false);
            this.txtDivision.gameObject.SetActive(true);
            this.iconDivision.gameObject.SetActive(true);

            this.txtDivision.text = divisionName;
            // The icon is driven through a reactive property rather than a direct setter, so the
            // icon reacts to the new value on its own.
            this.iconDivision.divisionId.Value = divisionId;
        }
    }
}
