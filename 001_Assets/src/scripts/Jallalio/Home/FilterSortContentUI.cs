/*
 * Wraps the filter, sort and sort-order controls of a list header. Clicks go out as UniRx streams
 * for a presenter to subscribe to. The presenter pushes back the label text, the sort-order switch
 * state and whether filter and sort can be pressed. The component keeps no state beyond its
 * serialized references.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;

using Jallalio.UI;

namespace Jallalio.Home
{
    public class FilterSortContentUI : MonoBehaviour
    {
        [SerializeField] Jallalio.UI.ButtonEx btnFilter;
        [SerializeField] Jallalio.UI.ButtonEx btnSort;
        [SerializeField] Jallalio.UI.ButtonEx btnSortOrder;
        [SerializeField] Text txtFilter;
        [SerializeField] Text txtSort;
        [SerializeField] SwitchComponent switchSortOrder;

        /// <summary>
        /// Each get calls OnClickAsObservable on the button, so a subscriber keeps and disposes its
        /// own subscription.
        /// </summary>
        public System.IObservable<Unit> OnClickFilter
        {
            get { return btnFilter.OnClickAsObservable(); }
        }

        public System.IObservable<Unit> OnClickSort
        {
            get { return btnSort.OnClickAsObservable(); }
        }

        public System.IObservable<Unit> OnClickSortOrder
        {
            get { return btnSortOrder.OnClickAsObservable(); }
        }

        /// <summary>
        /// Passes the flag straight to the switch component; that component decides what true and
        /// false show.
        /// </summary>
        public void SortOrderSwitch(bool b)
        {
            switchSortOrder.Switch(b);
        }

        public void SetFilterText(string str)
        {
            txtFilter.text = str;
        }

        public void SetSortText(string str)
        {
            txtSort.text = str;
        }

        public void SetFilterInteractable(bool b)
        {
            btnFilter.interactable = b;
        }

        public void SetSortInteractable(bool b)
        {
            btnSort.interactable = b;
        }
    }
}
