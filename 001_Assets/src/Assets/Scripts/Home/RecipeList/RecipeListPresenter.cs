/*
 * Drives the recipe list screen: SetView must supply the view before Initialize wires its filter,
 * sort and sort-order buttons through a FilterSortPresenter and its icon clicks to a detail popup.
 * UpdateModel creates the RecipeListModel on its first call and refreshes it afterwards, and
 * UpdateView then renders that model, so it must follow UpdateModel. The filter and sort popups
 * are built on first use and reused, and every subscription held in the CompositeDisposable ends
 * on Dispose.
 */
using UnityEngine;
using UniRx;
using System;
using Jallalio.UI;
using Jallalio.Model;

namespace Jallalio.Home
{
    public class RecipeListPresenter : IDisposable 
    {
        FilterPopup filterPopup;
        SortPopup sortPopup;

        CompositeDisposable disposable = new CompositeDisposable();

        FilterSortPresenter filterSortPresenter;

        public RecipeListModel Model { get; private set; }
        public RecipeListView View { get; private set; }

        public void Initialize()
        {
            filterSortPresenter = new FilterSortPresenter();
            filterSortPresenter.SetAction(OpenFilterPopup, OpenSortPopup, SwitchSortOrder);
            filterSortPresenter.Initialize(View.OnClickFilter, View.OnClickSort, View.OnClickSortOrder);

            View.OnClickIcon.Subscribe(icon => { OpenDetailPopup(icon.RecipeID); }).AddTo(disposable);
        }

        public void UpdateModel() {
            if(Model == null) Model = new RecipeListModel();
            else Model.Update();
        }

        public void UpdateView()
        {
            if(View == null) Initialize();
            View.SetView(Model);
            View.Show();
        }

        void UpdateFilterAndView()
        {
            Model.UpdateFilter();
            UpdateView();
        }

        public void SetView(RecipeListView view)
        {
            View = view;
        }

        void OpenDetailPopup(int id)
        {
            var popup = RecipeDetailPopup.Instance;

            // When no recipe is found for the id, the popup is not opened and nothing else
            // happens.
            var model = LocalUser.Instance.FindRecipeIgnoreTerm(id);
            if (model != null)
            {
                popup.SetData(model);
                PopupManager.Open(popup);
            }
        }

        void OpenFilterPopup()
        {
            if (filterPopup == null)
            {
                filterPopup = FilterPopup.Create();
                filterPopup.SetData(
                    WordManager.GetWord("title_filter"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () =>
                    {
                        PopupManager.CloseLatest();
                        UpdateFilterAndView();
                    },
                    () => { PopupManager.CloseLatest(); }
                                  );

                // The popup is created once, so it stays bound to the TypeFilter of the model
                // present at first open; OK re-runs the filter before redrawing, while Cancel only
                // closes.
                filterPopup.Add(Model.ListWithFilterSort.TypeFilter);
            }
            PopupManager.Open(filterPopup);
        }
        void OpenSortPopup()
        {
            if (sortPopup == null)
            {
                sortPopup = SortPopup.Create();
                sortPopup.SetData(
                    WordManager.GetWord("title_sort"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    () =>
                    {
                        PopupManager.CloseLatest();
                        UpdateView();
                    },
                    () => { PopupManager.CloseLatest(); }
                                 );

                // Unlike the filter popup's OK, the sort popup's OK only redraws the view without
                // calling UpdateFilter.
                sortPopup.Add(Model.ListWithFilterSort.Sort);
            }
            PopupManager.Open(sortPopup);
        }
        void SwitchSortOrder()
        {
            // Flips the order in the model first, then redraws so the view's order toggle and icon
            // order follow it.
            Model.SwitchSortOrder();
            UpdateView();
        }
        public void Dispose()
        {
            // Nulling the field makes a second Dispose call a no-op.
            if(disposable != null) {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
