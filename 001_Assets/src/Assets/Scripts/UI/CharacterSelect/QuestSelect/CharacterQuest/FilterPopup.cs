/*
 * Runs a popup that lets the user pick one division filter, or none, and returns the choice when
 * OK is pressed. SetData reuses FilterElement rows across calls, creating only as many as needed,
 * and rebuilds every subscription on each call. Clicks on any row write into currentFilter, and
 * each change of currentFilter re-highlights whichever row's DivisionId matches.
 */
#pragma warning disable 0108
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class FilterPopup : PopupBase
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform buttonParent;
        [SerializeField] private ButtonEx btnOk;

        /// <summary>
        /// Holds the subscriptions made by the latest SetData call; it is replaced on each call so
        /// older row subscriptions do not pile up.
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// Null means the "all" row is selected; any other value is a division id.
        /// </summary>
        private ReactiveProperty<int?> currentFilter = new ReactiveProperty<int?>();
        private List<FilterElement> filterElements = new List<FilterElement>();

        public static FilterPopup Create()
        {
            UnityEngine.Object prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/QuestSelect/CharacterQuest/FilterPopup");
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            obj.transform.SetParent(CanvasManager.Instance.PopupParent, false);
            return obj.GetComponent<FilterPopup>();
        }

        /// <summary>
        /// The filter is read at click time, so OK reports the last row chosen, or the initial
        /// filter if none was clicked.
        /// </summary>
        public IObservable<int?> OnClickOK { get { return this.btnOk.OnClickAsObservable().Select(_ => currentFilter.Value); } }
        public IObservable<Unit> OnClickClose { get { return OnRaiseCloseEvent; } }

        public void SetData(int? initialFilter, int[] divisionIds)
        {
            if (this.disposables != null) this.disposables.Dispose();
            this.disposables = new CompositeDisposable();

            this.currentFilter.Value = initialFilter;

            // Rows left over from an earlier call with more divisions stay in the list but are
            // hidden; only rows filled below are shown again.
            this.filterElements.ForEach(e => e.SetActive(false));
            if (!this.filterElements.Any())
            {
                var element = FilterElement.Create(this.buttonParent);
                this.filterElements.Add(element);
            }
            // The first row is always the "all" row, so division rows start at index 1.
            var allButton = this.filterElements.First();
            allButton.SetAllButton();
            allButton.SetActive(true);

            divisionIds.ForEachWithIncr((i, id) =>
            {
                // With i as the zero-based position of id, division i uses row i + 1; for
                // divisionIds {5, 8} and a single existing row, two rows are created and rows 1
                // and 2 get ids 5 and 8.
                if (filterElements.Count <= i + 1)
                {
                    var element = FilterElement.Create(this.buttonParent);
                    this.filterElements.Add(element);
                }
                var division = Jallalio.Master.Division.Get(id);
                var filter = this.filterElements[i + 1];

                filter.SetDivitionButton(division.name, id);
                filter.SetActive(true);
            });

            // All rows, hidden ones included, are merged into one stream feeding currentFilter.
            this.filterElements.Select(e => e.OnClick)
                .Merge()
                .Subscribe(filter =>
                {
                    this.currentFilter.Value = filter;
                })
                .AddTo(this.disposables);

            this.currentFilter.Subscribe(filter =>
            {
                // A ReactiveProperty sends its value on subscribe, so highlights match the initial
                // filter at once; for a null filter only the "all" row matches, since null == null
                // is true for nullable ints.
                this.filterElements.ForEach(e => e.Switch(e.DivisionId == filter));
            })
                .AddTo(this.disposables);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.currentFilter.Dispose();
            if (this.disposables != null)
                this.disposables.Dispose();
        }
    }
}
