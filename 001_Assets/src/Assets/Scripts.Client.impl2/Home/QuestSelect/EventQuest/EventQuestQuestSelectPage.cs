/*
 * Drives the event quest selection screen for one place on an event map. Prepare reads the event
 * and place ids, plus an optional return flag and map scroll position, into a fresh page model. It
 * reuses or creates the view and returns one observable that emits only after the optional map
 * refresh and the background, logo, unit and cue sheet loads have all emitted. Open then builds
 * quest rows from master data and the user's progress, fills the view and header, and wires taps
 * to page changes. Close and Dispose release the model and subscriptions, so Prepare must run
 * again before the next Open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Jallalio.Networking;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Home.QuestSelect.EventQuest.Model;

namespace Jallalio.Home.QuestSelect.EventQuest
{
	public class EventQuestQuestSelectPage : QuestSelectPageBase
	{
		/// <summary>
		/// Keys of the data dictionary given to Prepare: the event and place ids are required,
		/// while the return flag and the scroll position are optional. The same keys are reused
		/// when this page hands data to other pages or to the back stack.
		/// </summary>
		public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
		public const string DATA_KEY_EVENT_ID = "event_id";
		public const string DATA_KEY_PLACE_ID = "place_id";
		public const string DATA_KEY_BG_MAP_SCROLL_POS = "bg_map_pos";

		private EventQuestQuestSelectPageView view;
		private EventQuestQuestSelectPageModel model;
		private EventQuestSharedModel eventQuestSharedModel;

		/// <summary>
		/// Handle of the voice started by a unit tap; it is replaced on each tap and stopped before
		/// the next voice starts.
		/// </summary>
		private CriAtomExPlayback unitTalkPlayBack = new CriAtomExPlayback();

		/// <summary>
		/// Created in Prepare and cleared in Dispose; it holds the subscriptions made in Open and
		/// by unit taps, so they end when the page closes.
		/// </summary>
		CompositeDisposable pageDisposables;

		public EventQuestQuestSelectPage
			(
				[Zenject.Inject] EventQuestSharedModel eventQuestSharedModel
			)
		{
			this.eventQuestSharedModel = eventQuestSharedModel;
		}
		public override PageType PageType
		{
			get { return PageType.EventQuestQuestSelect; }
		}

		public override BGMType BGMType
		{
			get { return BGMType.Briefing; }
		}

		public override IObservable<Unit> Prepare(Dictionary<string, object> data)
		{
			// Drops the model and subscriptions left from any earlier Prepare before new ones are
			// made.
			this.Dispose();
			pageDisposables = new CompositeDisposable();

			// Both ids are required: a missing key throws KeyNotFoundException, and a value that
			// is not a boxed int throws InvalidCastException.
			var eventId = (int)data[DATA_KEY_EVENT_ID];
			var placeId = (int)data[DATA_KEY_PLACE_ID];
			this.model = new EventQuestQuestSelectPageModel(eventId, placeId);
			// Optional entries fall back to false and Vector2.zero, so data saved by
			// RegisterToBackStack, which has no flag, reopens without the return-from-quest
			// handling.
			if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE))
			{
				this.model.BackFromQuestScene = (bool)data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE];
			}
			else
			{
				this.model.BackFromQuestScene = false;
			}

			if (data.ContainsKey(DATA_KEY_BG_MAP_SCROLL_POS))
			{
				this.model.BgMapScrollPos = (Vector2)data[DATA_KEY_BG_MAP_SCROLL_POS];
			}
			else
			{
				this.model.BgMapScrollPos = Vector2.zero;
			}

			// Close only hides the view, so it is created once and reused; it stays hidden until
			// Open.
			if (this.view == null)
			{
				view = EventQuestQuestSelectPageView.Create();
			}
			this.view.SetActive(false);

			// When not returning from a quest, this step emits one Unit at once, so Zip waits only
			// on the asset loads.
			var base1 = Observable.ReturnUnit();
			if (this.model.BackFromQuestScene)
			{
				// The EventMapGet request is deferred until Prepare's result is subscribed, and
				// the returned request subscription lets an unsubscribe drop it.
				base1 = Observable.Create<Unit>(observer =>
				{
					return API.EventMapGet(this.model.EventId).Subscribe(r =>
					{
						// LocalUser takes the server's quest and event lists before Prepare's
						// observable can emit.
						LocalUser.Instance.Update(r.Response.TUserQuestList);
						LocalUser.Instance.Update(r.Response.TUserEvent);

						// r.Response をパースしにいく
						this.eventQuestSharedModel.Get(model.EventId).UserItemUsedList.Update(r.Response.TUserEventMapItemUsedList);

						// 結果イベントから戻ってきた時に、最新の達成状況を上書きする
						this.eventQuestSharedModel.Get(model.EventId).ExistsNewClearEventAchievement = r.Response.ExistsNewClearEventAchievement;

						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					});
				});
			}

			var cueSheetLoad = SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect((int)QuestCategory.Event, this.model.EventId), true).AsSingleUnitObservable();
			var bgLoad = view.LoadBG(model.mEventMap.map_id);
			var logoLoad = view.LoadLogo(model.EventId);
			var unitLoad = view.LoadUnit(model.mEventMapPlace.view_unit_id);
			// Zip emits once each of the five sources has emitted; if any source never emits,
			// Prepare never emits.
			return
				Observable
					.Zip(base1, bgLoad, logoLoad, unitLoad, cueSheetLoad)
					.Select(_ => Unit.Default)
					;
		}

		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.SetEventPointEventId(model.EventId);
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);

			if (this.model.BackFromQuestScene)
			{
				this.OnBackFromQuestScene();
			}

			var source = Jallalio.Master.EventMapQuest.GetsByEventIdAndPlaceId(this.model.EventId, this.model.PlaceId);

			var dtos = new List<EventQuestDTO>();
			// Pairs each map quest with its quest master row so that only quest_type 1 entries are
			// kept, then builds one row per kept quest.
			source.Select(m =>
			{
				var m1 = m;
				var m2 = Jallalio.Master.Quest.Get(m.quest_id);
				return new { m1, m2 };
			})
			.Where(pair => pair.m2.quest_type == 1)	// normalのみを表示対象とする
			.Select(pair => pair.m1).ForEach(mEventMapQuest =>
			{
				var questId = mEventMapQuest.quest_id;
				var IsComplete = UserQuestProgressHelper.IsCompleteQuest(questId);
				// A completed quest also counts as cleared, even when IsClearQuest alone would say
				// no.
				var IsClear = IsComplete || UserQuestProgressHelper.IsClearQuest(questId);
				var Stars = UserQuestProgressHelper.GetQuestStar(questId);
				var IsRelease = UserQuestProgressHelper.CheckIsRelease(questId);
				var IsNotIntroDuction = (Jallalio.Master.Quest.Get(questId).quest_type == 2);
				// For quest_type 2, a row shows only while CheckIsView holds and the quest is not
				// cleared; otherwise it shows when the quest is released or CheckIsView holds. For
				// example, released true with CheckIsView false is still shown.
				var IsView = IsNotIntroDuction ? (UserQuestProgressHelper.CheckIsView(questId) && !IsClear) : (IsRelease || UserQuestProgressHelper.CheckIsView(questId));
				// New means released but never accessed. The reason text is fetched only for
				// unreleased quests and is empty for released ones.
				var IsNew = IsRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);
				var UnreleasedReason = IsRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(questId);

				var dto = new EventQuestDTO
				{
					QuestId = questId,
					IsComplete = IsComplete,
					IsClear = IsClear,
					Stars = Stars,
					IsRelease = IsRelease,
					IsView = IsView,
					IsNew = IsNew,
					UnreleasedReason = UnreleasedReason,
					mEventMapQuest = mEventMapQuest
				};
				dtos.Add(dto);
			});
			// Highest order comes first, so orders 1, 2, 3 become 3, 2, 1. Every row stays in the
			// model, and only IsView rows reach the list.
			this.model.EventQuestModels =
				dtos
					.OrderByDescending(d => d.mEventMapQuest.order)
					.ToArray()
					;

			view.SetActive(true);

			view.questList.SetQuests(this.model.EventQuestModels.Where(d => d.IsView).Select(d => d as IQuestDTO), false);

			view.SetBGScrollPos(this.model.BgMapScrollPos);
			view.Header.termArea.SetTerm(this.model.mEvent.start_at, this.model.mEvent.end_at);
			view.Header.currentEventPointArea.SetIcon(this.model.EventId);
			view.Header.currentEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventPoint(this.model.EventId));
			view.Header.totalEventPointArea.SetIcon(this.model.EventId);
			view.Header.totalEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventMaxPoint(this.model.EventId));

			view.Header.SetActiveHowToPlay(false);

			// The badge reads the shared model, which Prepare overwrites from the server on a
			// return from a quest.
			view.btnAchievement.SetActiveExclamation(eventQuestSharedModel.Get(this.model.EventId).ExistsNewClearEventAchievement);
			view.btnStory.SetActiveExclamation(IsExistNewStory());
			view.btnShop.SetActiveExclamation(false);

			// Open subscribes anew each time. Because Prepare disposed the previous
			// pageDisposables, taps fire once as long as Prepare ran before this Open.
			view.questList.OnClickQuest.Subscribe(id =>
			{
				this.OnClickQuest(id);
			})
			.AddTo(pageDisposables);

			view.btnStory.OnClick.Subscribe(_ =>
			{
				var data1 = new Dictionary<string, object>();
				data1.Add(DATA_KEY_EVENT_ID, model.EventId);
				data1.Add(DATA_KEY_BG_MAP_SCROLL_POS, model.BgMapScrollPos);
				HomePresenter.Instance.ChangePage(PageType.EventQuestStory, data1);
			})
			.AddTo(pageDisposables);

			view.btnAchievement.OnClick.Subscribe(_ =>
			{
				var data1 = new Dictionary<string, object>()
					{
						{ "category", Achievement.CategoryType.Limited },
					};
				HomePresenter.Instance.ChangePage(PageType.Achievement, data1);
			})
			.AddTo(pageDisposables);

			view.btnShop.OnClick.Subscribe(_ =>
			{
				var data1 = new Dictionary<string, object>()
					{
						{ "shop_id", this.model.mEventShop.shop_id }
					};
				HomePresenter.Instance.ChangePage(PageType.Shop, data1);
			})
			.AddTo(pageDisposables);

			// イベントマップポップアップを表示するボタンを選択した時にキャラボイス再生
			this.view.OnClickUnit.Subscribe(_ =>
			{
				OnClickUnit();
			})
			.AddTo(this.pageDisposables);

		}

		/// <summary>
		/// Stops any voice still playing so voices never overlap. It then points the standing
		/// unit's lip sync at the voice player and starts this event's voice.
		/// </summary>
		private void OnClickUnit()
		{
			this.unitTalkPlayBack.Stop();
			this.view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
			this.unitTalkPlayBack = SoundManager.Instance
					.PlayVoice(CueName.GetQuestSelect((int)QuestCategory.Event, this.model.EventId), true);

			// Polls every frame, and the selector rereads the field each frame, so the watcher
			// follows whichever playback is current. Once that playback is Removed, Take(1)
			// completes, and Finally clears lip sync if the view exists and then stops the handle.
			Observable.EveryUpdate()
				.Select(_ => this.unitTalkPlayBack)
				.Where(t => t.status == CriAtomExPlayback.Status.Removed)
				.Take(1)
				.Finally(() =>
				{
					if (view != null)
					{
						this.view.standingUnit.SetLipSync(null);
					}
					this.unitTalkPlayBack.Stop();
				})
				.Subscribe()
				.AddTo(this.pageDisposables);
		}

		/// <summary>
		/// Returns true at the first story quest that is released and never accessed; it returns
		/// false when there is none, including an event with no story entries.
		/// </summary>
		private bool IsExistNewStory()
		{
			var source = Jallalio.Master.EventAdv.Gets(model.EventId);
			foreach (var mEventAdv in source)
			{
				var questId = mEventAdv.quest_id;
				var IsRelease = UserQuestProgressHelper.CheckIsRelease(questId);
				var IsNew = IsRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);

				if (IsNew)
				{
					// どれか１つでも読んでいないストーリーがあれば即座に終了
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Registers Top, QuestSelectTop, EventQuestEventSelect and EventQuestMap in this order.
		/// The map entry carries this page's event and place ids, so back navigation leads to the
		/// same event map.
		/// </summary>
		private void OnBackFromQuestScene()
		{
			BackManager.Register(PageType.Top, new Dictionary<string, object>());
			BackManager.Register(PageType.QuestSelectTop, new Dictionary<string, object>());
			BackManager.Register(PageType.EventQuestEventSelect, new Dictionary<string, object>());
			BackManager.Register(PageType.EventQuestMap, new Dictionary<string, object>()
			{
				{ DATA_KEY_EVENT_ID, this.model.EventId },
				{ DATA_KEY_PLACE_ID, this.model.PlaceId },
			});
		}

		/// <summary>
		/// The view is only hidden, not destroyed, so the next Prepare reuses it.
		/// </summary>
		public override void Close(PageType destination)
		{
			base.Close(destination);
			Dispose();
			if (this.view != null)
				view.SetActive(false);
		}

		/// <summary>
		/// Reads model, so it works only between Prepare and Dispose. The saved scroll position
		/// lets the page reopen at the same map offset.
		/// </summary>
		public override void RegisterToBackStack()
		{
			var data = new Dictionary<string, object>();
			data.Add(DATA_KEY_EVENT_ID, model.EventId);
			data.Add(DATA_KEY_PLACE_ID, model.PlaceId);
			data.Add(DATA_KEY_BG_MAP_SCROLL_POS, model.BgMapScrollPos);

			BackManager.Register(this.PageType, data);
		}

		/// <summary>
		/// Sets model to null, so Open or RegisterToBackStack needs a new Prepare after this.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.pageDisposables.DisposeSafe();
			this.model.DisposeSafe();
			this.model = null;
		}
	}
}
