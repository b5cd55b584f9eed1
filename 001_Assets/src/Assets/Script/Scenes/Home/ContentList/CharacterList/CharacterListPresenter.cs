/*
 * Connects a character list view to its model: it renders the model's filtered characters,
 * forwards character clicks to a callback, and redraws whenever the model's division choice
 * changes. A division is chosen through a filter popup, which writes the choice back into the
 * model and so triggers that redraw. Subscriptions go into one CompositeDisposable that Dispose
 * releases.
 */
using System;
using UnityEngine;
using UniRx;
using Jallalio.Home.QuestSelect.CharacterQuest.UI; using FilterPopup = Jallalio.Home.QuestSelect.CharacterQuest.UI.FilterPopup;
using Jallalio.Master;
using Jallalio.UI;
using System.Linq;

namespace Jallalio.Home.ContentList.CharacterList
{
    public class CharacterListPresenter : IDisposable
    {
        private CharacterListView view;
        private CharacterListModel model;
        private FilterPopup filterPopup;
        private Action<int> onClickCharacter;


        /// <summary>
        /// Holds every subscription made here, including those on a popup created in
        /// OpenDivisionFilterPopup; the view and model themselves are not disposed.
        /// </summary>
        private CompositeDisposable disposables = new CompositeDisposable();


        public CharacterListPresenter(
            CharacterListView view,
            CharacterListModel model,
            FilterPopup filterPopup,
            Action<int> onClickCharacter,
            bool isSmall = false)
        {
            this.model = model;
            this.view = view;
            this.filterPopup = filterPopup;
            this.onClickCharacter = onClickCharacter;

            view.InitView(this.model.DisplayModels());
            view.UpdateView(this.model.DisplayModels());

            model.DivisionIdRP.Subscribe(id =>
            {
                UpdateCharacterListByFilter(id);
            }).AddTo(disposables);

			// Read after UpdateView, so it covers the division headers created so far, and it is
			// null when none exist; id 0 is filtered out before the callback.
			var character = view.MergedObservable;
            if (character != null)
			character.Where(id => id != 0).Subscribe(id =>
			{
				if(this.onClickCharacter == null) return;
				this.onClickCharacter(id);
			}).AddTo(disposables);
			
            view.OnFilter.Subscribe(_ =>
            {
                OpenDivisionFilterPopup();
            }).AddTo(disposables);

            view.Show();
        }

        /// <summary>
        /// 部隊を絞るポップアップを表示する。
        /// </summary>
        private void OpenDivisionFilterPopup()
        {
            if (filterPopup == null)
            {
                // Created on first use only when no popup was passed in, then reused.
                var prefab = FilterPopup.Create();
                filterPopup = prefab;

                prefab.OnClickOK.Subscribe(id =>
                {
                    // Writing the model's division value fires the constructor's subscription,
                    // which relabels the filter button and redraws the list.
                    this.model.DivisionIdRP.Value = id;
                    PopupManager.CloseLatest();
                }).AddTo(disposables);

                prefab.OnClickClose.Subscribe(_ => PopupManager.CloseLatest()).AddTo(disposables);
            }
            // Gives the popup the current choice and the division ids the model has.
            filterPopup.SetData(this.model.DivisionIdRP.Value, this.model.DivisionIds);
            PopupManager.Open(filterPopup);
        }

        /// <summary>
        /// フィルターによってキャラクタの表示の更新
        /// </summary>
        /// <param name="divisionId">Division identifier.</param>
        private void UpdateCharacterListByFilter(int? divisionId)
        {
            if (divisionId.HasValue)
            {
                var division = Division.Get(divisionId.Value);
                view.FilterButton.SetDivision(divisionId.Value, division.name);
            }
            else
            {
                view.FilterButton.SetAll();
            }
            view.UpdateView(this.model.DisplayModels());
        }

        public void Dispose()
        {
            this.disposables?.Dispose();
        }
    }
}
