/*
 * Builds one selectable row of a filter list from a prefab and reports which division it stands
 * for when clicked. A row is either the "all" entry, with a null DivisionId and no icons, or a
 * division entry with a name and icon. The on and off variants of text and icon are filled
 * together so that the row looks the same whichever state SwitchComponent shows.
 */
#pragma warning disable 0108
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class FilterElement : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private SwitchComponent switchComponent;
        [SerializeField] private Text txtOn;
        [SerializeField] private Text txtOff;
        [SerializeField] private DivisionSmallImage divIconOn;
        [SerializeField] private DivisionSmallImage divIconOff;

        public static FilterElement Create(Transform parent)
        {
            string path = "Prefabs/UI/QuestSelect/CharacterQuest/FilterElement";
            var prefab = ResourceLoader.Load<UnityEngine.Object>(path) as GameObject;
            var go = GameObject.Instantiate(prefab) as GameObject;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            go.transform.SetParent(parent, false);
            return go.GetComponent<FilterElement>();
        }

        public int? DivisionId { get; private set; }
        /// <summary>
        /// DivisionId is read when the click happens, not when the stream is built, so a row
        /// reassigned later by SetAllButton or SetDivitionButton reports its current id.
        /// </summary>
        public IObservable<int?> OnClick { get { return this.btn.OnClickAsObservable().Select(_ => DivisionId); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void Switch(bool on)
        {
            switchComponent.Switch(on);
        }

        public void SetAllButton()
        {
            // Null is the marker for "no division filter", which FilterPopup compares against its
            // current filter.
            this.DivisionId = null;
            var all = WordManager.GetWord("title_all");
            this.txtOff.text = all;
            this.txtOn.text = all;
            this.divIconOn.gameObject.SetActive(false);
            this.divIconOff.gameObject.SetActive(false);
        }

        public void SetDivitionButton(string msg, int divisionId)
        {
            this.DivisionId = divisionId;

            // Both labels get the same text, so switching on or off changes only the look, never
            // the wording.
            this.txtOff.text = this.txtOn.text = msg;

            this.divIconOn.gameObject.SetActive(true);
            this.divIconOff.gameObject.SetActive(true);

            this.divIconOn.divisionId.Value = this.divIconOff.divisionId.Value = divisionId;
        }
    }
}
