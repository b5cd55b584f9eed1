/*
 * Drives the page where the player picks two units for an expedition spy slot. Open reads the slot
 * index and user spy id from the passed data, clears both selections and refreshes the view. Icon
 * clicks fill the first and second selections held in the model. Every change renumbers the icons,
 * and once both are set a start popup opens. Confirming checks the slot's term, then runs the
 * start API call and the character's voice download in parallel before playing the voice and going
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spy;
using Jallalio;
using Jallalio.Home.UnitSettings;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.Home.Expedition.UI;
using UniRx;
using Jallalio.UI;
using DateTimeExtensions = Jallalio.DateTimeExtensions;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionUnitListPage : Jallalio.Home.UnitSettings.UnitListPage
    {
        public const string DATA_KEY_SELECT_INDEX = "selected_index";
        public const string DATA_KEY_SELECT_USER_SPY_ID = "selected_user_spy_id";

        private ExpeditionStartPopup startPopup = null;
        private ExpeditionUnitListModel subModel => model as ExpeditionUnitListModel;
        private ExpeditionUnitListView subView {
            get {
                return (view as ExpeditionUnitListView);
            }
        }

        public override PageType PageType { get { return Jallalio.Home.PageType.ExpeditionUnitList; } }
        public override Jallalio.BGMType BGMType { get { return Jallalio.BGMType.Base; } }

        public override void Open(Dictionary<string, object> data)
        {
            int selectIndex = 0;
            int user_spy_id = 0;

            // Both keys must be present and hold boxed ints. A missing key or wrong type is logged
            // and the page is not opened, because base.Open is never reached.
            try
            {
                selectIndex = (int)data[DATA_KEY_SELECT_INDEX];
                user_spy_id = (int)data[DATA_KEY_SELECT_USER_SPY_ID];
            }
            catch (Exception e)
            {
                Debug.LogError("error : " + e.Message);
                return;
            }

            base.Open(data);

            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_expedition_unit_list"));
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back |
                CommonHeaderPresenter.ElementFlag.Title);

            subModel.SelectIndex = selectIndex;
            subModel.SelectUserSpyID = user_spy_id;
            subModel.SelectFirstUnitID.Value = 0;
            subModel.SelectSecondUnitID.Value = 0;
            UpdateView();
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
			// The back entry is kept when moving to ExpeditionTop or ExpeditionSelect and removed
			// for any other destination.
			if(destination != PageType.ExpeditionTop && destination != PageType.ExpeditionSelect)
            {
				BackManager.Remove();
            }
        }

        public override void RegisterToBackStack()
        {
            // Returns without registering, so this page adds no back-stack entry of its own.
            return;
        }

		protected override void InitializeOrigin()
		{
            view.OnClickIcon.Subscribe(id => 
            {
				// With no first unit, a click sets it. Clicking the first unit again clears it,
				// and any other click sets the second unit. Example: clicks on 10, 12, 10 leave
				// first at 0 and second at 12.
				if(subModel.SelectFirstUnitID.Value == 0)
                {
					subModel.SelectFirstUnitID.Value = id;
				}
				else if(subModel.SelectFirstUnitID.Value == id)
                {
					subModel.SelectFirstUnitID.Value = 0;
				}
				else
                {
					subModel.SelectSecondUnitID.Value = id;
				}
            }).AddTo(disposable);

			Observable.CombineLatest(subModel.SelectFirstUnitID, subModel.SelectSecondUnitID)
				.Subscribe(ids =>{
					// The ids are also stored in the view, so items scrolled in later get the same
					// numbering as the icons renumbered here.
					int firstUnitId = ids[0];
					int secondUnitId = ids[1];
					subView.SetSelectFirstUnitId(firstUnitId);
					subView.SetSelectSecondUnitId(secondUnitId);

					view.Contents.Select(content => content.UnitIcon).ForEach(icon => 
					{
						subView.SetIconNumber(icon, firstUnitId, secondUnitId);
					});
				}).AddTo(disposable);

			// Opens the start popup whenever a change leaves both selections non-zero.
			Observable.CombineLatest(subModel.SelectFirstUnitID, subModel.SelectSecondUnitID, (f, s) => new { first = f, second = s })
					.Where(a => a.first != 0 && a.second != 0)
					.Subscribe(a => OpenStartPopup(a.first, a.second))
					.AddTo(disposable);
		}

		protected override void UpdateModel(Dictionary<string, object> data)
		{
			if (model == null)
			{
				model = new ExpeditionUnitListModel(PageName);
			}
			else
			{
				subModel.Update();
			}
		}

        protected override void UpdateView()
        {
            if (view == null)
            {
				view = ExpeditionUnitListView.Create();
                Initialize();
            }

			//デッキに入っているキャラをを白枠にするのに必要
			IEnumerable<int> in_deck_list = LocalUser.Instance.UserDeckList.Values
				.SelectMany(deck => deck.members.SelectMany(member => new [] {member.MainUnitID, member.SubUnitID}))
				.Distinct().Where(id => id != 0);

			// The list is a deferred LINQ query over every deck's main and sub unit ids, with
			// duplicates and zeros removed, so it reflects the decks whenever the view enumerates
			// it. It is handed to the view before SetView.
			subView.SetInDeck(in_deck_list);
			view.SetView(model);

			// Re-sending the unchanged ids makes the CombineLatest subscribers renumber the icons
			// of the rebuilt list. A plain assignment of the same value would not notify.
			subModel.SelectFirstUnitID.SetValueAndForceNotify(subModel.SelectFirstUnitID.Value);
            subModel.SelectSecondUnitID.SetValueAndForceNotify(subModel.SelectSecondUnitID.Value);

            view.Show();
        }

		private void OpenStartPopup(int unitId1, int unitId2)
        {
            // The popup and its handlers are created once and reused, so later calls only refresh
            // its contents.
            if (startPopup == null)
            {
                startPopup = Jallalio.Home.Expedition.UI.ExpeditionStartPopup.Create();

                startPopup.OnStart.Subscribe(_ =>
                {
					// Shared by the success path and the out-of-term path. It closes the popup,
					// clears the selections, drops this page's back entry and goes back.
					Action onComplete = () =>
					{
						// 戻る
						PopupManager.CloseLatest();
						subModel.SelectFirstUnitID.Value = 0;
						subModel.SelectSecondUnitID.Value = 0;
						BackManager.Remove();
						BackManager.Back();
					};
					var playing = LocalUser.Instance.UserExpedition.UserSpyList.FirstOrDefault(kvp => kvp.Key == subModel.SelectUserSpyID).Value;
					// A slot with an end time must be within its term, and a time that fails to
					// parse stays at DateTime.MinValue. When the slot is out of term, the API call
					// is skipped and onComplete is passed to the out-of-term popup.
					if(!string.IsNullOrEmpty(playing.EndAt))
                    {
						DateTime start = DateTime.MinValue;
                        DateTime end = DateTime.MinValue;
						DateTime.TryParse(playing.StartAt, out start);
						DateTime.TryParse(playing.EndAt, out end);
                        
                        if(!DateTimeExtensions.IsInTerm(start, end))
						{
							UICreator.OpenOutOfTermPopup(onComplete);
							return;
						}
					}
					
					Loading.Instance.Show(LoadingType.Mini);
					// One of the two selected units is chosen at random to voice the start.
					int unitId = new int[]{subModel.SelectFirstUnitID.Value, subModel.SelectSecondUnitID.Value}.Random();
					int characterId = Jallalio.Master.Unit.Get(unitId).character_id;
					// Zip waits for one item from both the start request and the voice download.
					// CallStartAPI reads the selections here, before onComplete clears them.
					Observable.Zip(CallStartAPI(), DownloadVoice(characterId))
						.Subscribe(__ =>
						{
							Loading.Instance.Hide();
							SoundManager.Instance.PlayVoice(CueName.GetExpeditionStart(characterId), true);
							onComplete?.Invoke();
						}).AddTo(disposable);

                }).AddTo(disposable);

                startPopup.OnCancel.Subscribe(_ =>
                {
                    subModel.SelectFirstUnitID.Value = 0;
                    subModel.SelectSecondUnitID.Value = 0;
                    PopupManager.CloseLatest();

                }).AddTo(disposable);
            }
			
			
			// First throws when no spy matches SelectUserSpyID. The popup is refreshed with the
			// spy and both units on every call.
			UserSpyModel playingSpy = LocalUser.Instance.UserExpedition.UserSpyList.Values.First(userSpy => userSpy.UserSpyID == subModel.SelectUserSpyID);
            UserUnitModel unit1 = LocalUser.Instance.FindUnit(unitId1);
            UserUnitModel unit2 = LocalUser.Instance.FindUnit(unitId2);

            startPopup.SetView(playingSpy);
			startPopup.SetUnit1(unit1.UnitID, unit1.DisplayRarity, unit1.Style, unit1.Level);
			startPopup.SetUnit2(unit2.UnitID, unit2.DisplayRarity, unit2.Style, unit2.Level);
            startPopup.SetUnitSelectNumber();

            PopupManager.Open(startPopup);
        }
		private IObservable<Unit> CallStartAPI()
        {
			int user_spy_id = subModel.SelectUserSpyID;
			int unit_id = subModel.SelectFirstUnitID.Value;
			int sub_unit_id = subModel.SelectSecondUnitID.Value;
			// Observable.Create delays the request until Zip subscribes. Take(1) keeps the first
			// response, which becomes one Unit followed by completion.
			return Observable.Create<Unit>(observer =>
            {
				return API.SpyStart(user_spy_id, unit_id, sub_unit_id)
                    .Take(1)
                    .Subscribe(res =>
                    {
                        observer.OnNext(Unit.Default);
						observer.OnCompleted();
                    }).AddTo(disposable);
            });
        }

        private IObservable<Unit> DownloadVoice(int characterId)
        {
            // AsSingleUnitObservable turns the download into one Unit when it completes, so Zip
            // can pair it with the API result.
            return SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetExpedition(characterId), false).AsSingleUnitObservable();
        }
    }
}
