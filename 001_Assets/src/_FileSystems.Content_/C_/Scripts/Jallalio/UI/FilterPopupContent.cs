/*
 * Holds one filter category: a title, one FilterButton per id-and-name pair in the model, and an
 * extra all button with id -1. Presses change tempIDList, a pending copy of the selection. Only
 * Set writes that copy back into the model's SelectedIDList, while Cancel reloads the pending list
 * and button states from the model. The all button is on exactly when nothing is selected, and
 * pressing it clears the pending selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;
using System;
using UniRx;
using System.Linq;

namespace Jallalio.UI {
	public class FilterPopupContent : MonoBehaviour {

		[SerializeField]
		Text txtTitle;
		[SerializeField]
		Transform parent;

		FilterButton[] buttons;
		FilterButton allButton;

		FilterContentModel model;

		CompositeDisposable disposable = new CompositeDisposable();

		public List<int> tempIDList { get; private set; } = new List<int>();

		public static FilterPopupContent Create(Transform parent, FilterContentModel model) {

			string path = "Prefabs/UI/Content/FilterPopupContent";
			var instance = UICreator.Create<FilterPopupContent>(path, parent);
			instance.SetData(model);

			return instance;
		}

		public FilterContentModel Model => model;

		void SetData(FilterContentModel model) {
			this.model = model;
			txtTitle.text = model.Title;
			buttons = new FilterButton[model.Pairs.Length];
			model.Pairs.ForEachWithIncr ((i, pair) => {
				buttons [i] = FilterButton.Create (parent, pair.id, pair.name, pair.imageType);
				// Buttons start switched on for ids already in the model's selection.
				buttons [i].Switch (model.SelectedIDList.Contains (pair.id));
			});

			buttons.ForEach (button => {
				// Toggles the pressed id in the pending list. For example, pressing ids 2 and then
				// 5 leaves [2, 5] with the all button off; pressing both again empties the list
				// and turns all back on. allButton is assigned below, within this same call,
				// before any press can arrive.
				button.OnClick.Subscribe (id => {
					if (tempIDList.Contains (id)) {
						tempIDList.Remove (id);
					} else {
						tempIDList.Add (id);
					}

					button.Switch ();
					allButton.Switch (tempIDList.Count == 0);
				}).AddTo (disposable);
			});
			allButton = FilterButton.Create (parent, -1, WordManager.GetWord ("filter_sort_all"));
			allButton.OnClick.Subscribe (id => {
				SetAll();
			}).AddTo (disposable);
			// With no stored selection, the all button starts on and the pending list stays empty.
			// Otherwise the pending list is seeded from the model so later toggles start from it.
			if (model.SelectedIDList.IsNullOrNotAny ()) {
				allButton.Switch (true);
			} else {
				model.SelectedIDList.ForEach (id => {
					tempIDList.Add (id);
				});
			}
		}

		public void SetButtonActive (IEnumerable<int> activeIds) {
			buttons.ForEach(btn => btn.Interactable(activeIds.Contains(btn.ID)));
		}

		public void Set() {
			model.SelectedIDList.Clear ();
			tempIDList.ForEach (id => {
				model.SelectedIDList.Add (id);
			});
			allButton.Switch (model.SelectedIDList.Count == 0);
		}

		public void Cancel() {
			tempIDList.Clear ();
			model.SelectedIDList.ForEach (id => {
				tempIDList.Add (id);
			});
			buttons.ForEach (btn => btn.Switch (model.SelectedIDList.Contains(btn.ID)));
			allButton.Switch (model.SelectedIDList.Count == 0);
		}

		public void SetAll() {
			tempIDList.Clear ();
			buttons.ForEach (btn => btn.Switch (false));
			allButton.Switch (true);
		}

		public void OnDestroy() {
			if (disposable != null) {
				disposable.Dispose ();
			}
		}
	}
}
