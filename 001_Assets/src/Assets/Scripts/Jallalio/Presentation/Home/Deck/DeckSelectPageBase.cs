/*
 * Runs a deck-editing page whose edits all go to the shared static
 * DeckSelectModelBase.SimulateDeck, and the model derives what the view shows from it. Initialize
 * wires view streams to navigation, popups and saves. SaveDeckAPI gates paging between teams,
 * opening details and leaving the page, so pending edits reach the server first. After each server
 * reply the local user is updated, the model is reloaded for the current deck number and the view
 * is refreshed. Subclasses must assign view and model before calling Initialize.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Jallalio.Networking;
using Jallalio.UI;

namespace Jallalio.Home.Deck
{
	public abstract class DeckSelectPageBase : PageBase, IDisposable
	{
		public const string DATA_KEY_DECK_NO = "deck_no";
		public const string DATA_KEY_VIEW_MODE = "team_view_mode";
		private const int TEAM_NAME_CHARACTER_LIMIT = 12;
		protected CompositeDisposable disposable = new CompositeDisposable();
		protected Jallalio.Home.Deck.UI.DeckSelectViewBase view;
		protected DeckSelectModelBase model;
		protected IDisposable accordionOpenDisposable;

		private CommonPopup transitionConfirmPopup;
		private CommonPopup commonPopup;
		private InputFieldPopup inputFieldPopup;
		private CommonPopup failedPopup;

		public override IObservable<bool> IsBackTransition(PageType destination)
		{
			// Going to unit or item selection keeps edits pending. Other destinations save first
			// while editing and allow the move once the save emits.
			if (destination == PageType.TeamOrganaizationSelectUnit || destination == PageType.TeamOrganaizationSelectItem)
				return base.IsBackTransition(destination);

			if (model.IsEditting)
			{
				return SaveDeckAPI().Select(_ => true);
			}

			return base.IsBackTransition(destination);
		}

		public override void Open(Dictionary<string, object> data)
		{
			base.Open(data);
			CommonBackgroundPresenter.Instance.SwitchBlack();
		}

		public override void Close(PageType destination)
		{
			// The simulated deck survives only trips to unit selection or the item list; any other
			// destination discards it.
			if (destination != PageType.TeamOrganaizationSelectUnit && destination != PageType.ItemList)
			{
				DeckSelectModelBase.SimulateDeck = null;
			}
			accordionOpenDisposable?.Dispose();
			accordionOpenDisposable = null;
			CommonBackgroundPresenter.Instance.SwitchWhite();
			view.Hide();
		}

		protected virtual void Initialize()
		{
			if (transitionConfirmPopup == null)
			{
				transitionConfirmPopup = CommonPopup.Create();
			}

			view.OnOrganize.Subscribe(areaId =>
			{
				ToSelectUnit(areaId);
			}).AddTo(disposable);

			view.OnSpineUnit.Subscribe(areaId =>
			{
				ToSelectUnit(areaId);
			}).AddTo(disposable);

			// 次へ
			view.OnForward.Subscribe(_ =>
			{
				// DelayFrame(1) runs the page turn one frame after the save callback has refreshed
				// the view. OnBack mirrors this with -1 and a backward slide.
				SaveDeckAPI().DelayFrame(1).Subscribe(__ =>
				{
					model.UpdateTeam(1);
					view.Switch(model, true);
				}).AddTo(disposable);
			}).AddTo(disposable);

			// 前へ
			view.OnBack.Subscribe(_ =>
			{
				SaveDeckAPI().DelayFrame(1).Subscribe(__ =>
				{
					model.UpdateTeam(-1);
					view.Switch(model, false);
				}).AddTo(disposable);
			}).AddTo(disposable);

			view.OnEditTeamName.Subscribe(_ =>
			{
				OpenInputPopup();
			}).AddTo(disposable);

			view.OnDetail.Subscribe(_ =>
			{
				SaveDeckAPI().DelayFrame(1).Subscribe(__ =>
				{
					var data = new Dictionary<string, object> { { "deck_id", model.CurrentDeckNo } };
					HomePresenter.Instance.ChangePage(PageType.DeckDetail, data, true);
				}).AddTo(disposable);
			}).AddTo(disposable);

			view.OnAllRemove.Subscribe(_ =>
			{
				OpenConfirmAllRemovePopup();
			}).AddTo(disposable);

			model.onUpdate.Subscribe(_ =>
			{
				UpdateView();
			}).AddTo(disposable);
		}

		protected void ToSelectUnit(int areaId)
		{
			// Passes the unit in the tapped area and all character ids of the simulated deck to
			// unit selection, so SimulateDeck must be non-null here.
			var team = DeckSelectModelBase.SimulateDeck;
			var unitId = team.GetUnitIdByArea((DeckUnitArea)areaId);
			var info = new global::Jallalio.Model.DeckMemberDTO(unitId, (DeckUnitArea)areaId);
			var data = new Dictionary<string, object>();
			data.Add("target_unit_info", info);
			data.Add("character_id_list", team.GetCharacterIds());
			HomePresenter.Instance.ChangePage(PageType.TeamOrganaizationSelectUnit, data, true);
		}

		protected IObservable<Unit> SaveDeckAPI()
		{
			// Alignment is applied on every call, including the no-edit path that returns one Unit
			// at once.
			DeckSelectModelBase.SimulateDeck.Alignment();
			if (!model.IsEditting)
			{
				return Observable.ReturnUnit();
			}

			Loading.Instance.Show(LoadingType.Mini);

			// Create defers the request until subscription. It emits once and completes only after
			// the local user, model and view are updated, so subscribers see fresh state.
			return Observable.Create<Unit>(observer =>
			{
				return API.DeckSave(DeckSelectModelBase.SimulateDeck).Subscribe(res =>
			   {
				   LocalUser.Instance.Update(res.Response.TUserDeck);
				   Loading.Instance.Hide();
				   model.Update(model.CurrentDeckNo);
				   UpdateView();
				   observer.OnNext(Unit.Default);
				   observer.OnCompleted();
			   });
			});
		}

		private void OpenInputPopup()
		{
			if (inputFieldPopup == null)
			{
				inputFieldPopup = InputFieldPopup.Create();
			}

			inputFieldPopup.SetData(
				WordManager.GetWord("popup_title_deck_rename"),
				WordManager.GetWord("msg_deck_rename"),
				Constants.BUTTON_REGIST,
				Constants.BUTTON_CANCEL,
				(name) =>
				{
					PopupManager.CloseLatest();
					// The input popup closes first; a name with an NG word opens a warning instead
					// of calling the rename API.
					if (InputWordValidator.NGWordContains(name))
					{
						OpenNGPopup();
					}
					else
					{
						APIChangeName(model.CurrentDeckNo, name);
					}
				},
				() =>
				{
					PopupManager.CloseLatest();
				});
			// Prefills the current name and caps input at 12 characters.
			inputFieldPopup.SetInputField(model.TeamName, TEAM_NAME_CHARACTER_LIMIT);

			PopupManager.Open(inputFieldPopup);
		}

		private void OpenNGPopup()
		{
			// Built and configured once, then reused.
			if (commonPopup == null)
			{
				commonPopup = CommonPopup.Create();
				commonPopup.SetData(Constants.BUTTON_CONFIRM, WordManager.GetWord("msg_contains_ng_word"), Constants.BUTTON_CONFIRM, PopupManager.CloseLatest);
			}
			PopupManager.Open(commonPopup);
		}

		private void OpenConfirmAllRemovePopup()
		{
			UICreator.OpenPopup(WordManager.GetWord("msg_confirm_all_remove"), Constants.BUTTON_YES, Constants.BUTTON_NO,
				() =>
				{
					AllRemove();
					PopupManager.CloseLatest();
				},
				PopupManager.CloseLatest
			);
		}

		private void AllRemove()
		{
			// Clears the local simulated deck without a server call, then rebuilds the model and
			// view from it.
			DeckSelectModelBase.SimulateDeck.RemoveAll();
			model.Update(model.CurrentDeckNo);
			UpdateView();
		}

		private void APIChangeName(int deckNo, string name)
		{
			Loading.Instance.Show(LoadingType.Mini);
			API.DeckChangeName(deckNo, name).Subscribe(res =>
		   {
			   Loading.Instance.Hide();
			   LocalUser.Instance.Update(res.Response.TUserDeck);
			   // Keeps the simulated deck's name matching the name the server returned.
			   DeckSelectModelBase.SimulateDeck.UpdateName(res.Response.TUserDeck.Name);
			   model.Update(deckNo);
			   UpdateView();
		   }).AddTo(disposable);
		}

		protected void UpdateView()
		{
			view.SetView(model);
			view.Show();
		}

		public void Dispose()
		{
			disposable?.Dispose();
			accordionOpenDisposable?.Dispose();
			model?.Dispose();
		}
	}
}
