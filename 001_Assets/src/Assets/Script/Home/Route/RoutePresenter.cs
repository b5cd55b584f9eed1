/*
 * Opens the route popup for a recipe and keeps it in step with the user's choices. The first Open
 * creates the model and manipulator, and later calls update and reuse them. Each Open draws the
 * header, drops the old subscriptions, binds again and then shows the popup. Tab and icon clicks
 * are written into the model's reactive selections, and any change to either redraws the list
 * through Switch. Clicking a list row jumps to the quest info page.
 */
using Jallalio.Quest;
using System;
using System.Collections.Generic;
using UniRx;
using Jallalio.Home.Route.UI;

namespace Jallalio.Home.Route {
	public class RoutePresenter : IDisposable {
		public RouteModel model;
		public RoutePopupManipulator manipulator;

		CompositeDisposable disposable = new CompositeDisposable();

		public void Open(int recipeId) {

			if (model == null) {
				model = new RouteModel(recipeId);
			} else {
				model.Update(recipeId);
			}

			if (manipulator == null) {
				manipulator = new RoutePopupManipulator();
			}
			manipulator.SetView(model);

			// Without disposing first, every reopen would add another set of handlers, so one
			// click would run once per earlier Open.
			disposable?.Dispose();
			disposable = new CompositeDisposable();
			Bind(model, manipulator);

			manipulator.OpenPopup();
		}

		void Bind(RouteModel model, RoutePopupManipulator manipulator) {
			/*
			ボタン入力を監視して処理する
			*/
			manipulator.OnTab.Subscribe(category => {
				model.SelectedQuestCategory.Value = category;
			}).AddTo(disposable);
			manipulator.OnContents.Subscribe(questId => {
				ToQuest(questId);
			}).AddTo(disposable);
			manipulator.OnIcons.Subscribe(resourceId => {
				model.SelectedResourceId.Value = resourceId;
			}).AddTo(disposable);

			// CombineLatest waits until both selections have produced a value, then redraws on
			// each later change of either one.
			model.SelectedQuestCategory.CombineLatest(model.SelectedResourceId, (category, resourceId) => new {
				category = category,
				resourceId = resourceId,
			}).Subscribe(a => {
				manipulator.Switch(model);
			}).AddTo(disposable);
		}

		void ToQuest(int questId) {
			var list = new Dictionary<string, object>();
			list.Add("quest_id", questId);
			// The recipe id goes along with the back target so the quest page has the recipe
			// needed to come back to it.
			list.Add("back_to_home", new BackToHomeModel(BackToPage.AtelierConfirm, model.RecipeId));
			HomePresenter.Instance.ChangePage(PageType.QuestInfo, list, true, false, false);
			// The popup is closed only after the page change has been requested.
			Jallalio.UI.PopupManager.CloseLatest();
		}

		public void Dispose() {
			disposable?.Dispose();
		}
	}
}
