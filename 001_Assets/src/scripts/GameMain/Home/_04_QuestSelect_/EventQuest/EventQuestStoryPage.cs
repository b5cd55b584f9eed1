/*
 * Builds and drives the event story quest-select page. Prepare resets any earlier session, builds
 * a fresh page model from the event id in the data dictionary, and waits for the background, logo,
 * standing unit and cue sheet to load. Open turns each story entry for the event into a DTO with
 * its progress flags, shows the visible ones, fills the header, and subscribes the buttons into
 * pageDisposables. After an ADV clear, ReloadPage fetches fresh event-map data, updates local and
 * shared state, and calls Open again. The call order is Prepare, then Open, then Close or Dispose;
 * model is null outside that window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.Achievement;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;
using Jallalio.Networking;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Zenject;

namespace Jallalio.Home.QuestSelect.EventQuest
{
    public class EventQuestStoryPage : QuestSelectPageBase
    {
        /// <summary>
        /// Required key: Prepare casts its value straight to Int32, so a missing key or a
        /// differently boxed number throws there.
        /// </summary>
        public const String DATA_KEY_EVENT_ID = "event_id";
        /// <summary>
        /// Optional key for the normalized background scroll position; Prepare falls back to
        /// Vector2.zero without it.
        /// </summary>
        public const String DATA_KEY_BG_MAP_SCROLL_POS = "bg_map_pos";

        /// <summary>
        /// Created once on the first Prepare and reused by later ones; Dispose does not destroy it.
        /// </summary>
        EventQuestQuestSelectPageView view;
        EventQuestStoryPageModel model;
        /// <summary>
        /// Injected and shared beyond this page; it outlives each Prepare/Dispose cycle, so
        /// achievement and item-used state carries over between visits.
        /// </summary>
        EventQuestSharedModel eventQuestSharedModel;

        /// <summary>
        /// Handle of the character voice started by OnClickUnit, kept so the next click or the
        /// cleanup can stop it.
        /// </summary>
        CriAtomExPlayback unitTalkPlayBack;
        /// <summary>
        /// Holds every subscription of one page session, so disposing it removes all button
        /// handlers and any running voice watcher together.
        /// </summary>
        CompositeDisposable pageDisposables;


        public EventQuestStoryPage([Inject] EventQuestSharedModel eventQuestSharedModel)  {
            this.eventQuestSharedModel = eventQuestSharedModel;
        }

        public override PageType PageType {
            get { return PageType.EventQuestStory; }
        }

        public override BGMType BGMType {
            get { return BGMType.Briefing; }
        }

        public override IObservable<Unit> Prepare(Dictionary<String, object> data) {
            // Clears the previous session's subscriptions and model first, so calling Prepare
            // again never leaves two sets of click handlers.
            Dispose ();

            pageDisposables = new CompositeDisposable ();

            var eventId = (Int32)data [DATA_KEY_EVENT_ID];
            model = new EventQuestStoryPageModel (eventId);
            if (data.ContainsKey (DATA_KEY_BG_MAP_SCROLL_POS)) {
                model.BgMapScrollPos = (Vector2)data[DATA_KEY_BG_MAP_SCROLL_POS];
            } else {
                model.BgMapScrollPos = Vector2.zero;
            }

            if (view == null) {
                view = EventQuestQuestSelectPageView.Create ();
            }
            // Kept hidden while assets load; Open shows it.
            view.SetActive (false);

            var cueSheetLoad = SoundManager.Instance.DownLoadAndRegisterCueSheet (CueSheetName.GetQuestSelect((int)QuestCategory.Event, model.EventId), true)
                                           .AsSingleUnitObservable ();

            // Zip emits once, after each of the four loads has emitted, so the caller's
            // continuation waits for the slowest load.
            return Observable.Zip (
                view.LoadBG (model.mEventMap.map_id),
                view.LoadLogo (model.EventId),
                view.LoadUnit (model.mEventMap.unit_id),
                cueSheetLoad
            ).Select (_ => Unit.Default);
        }

        public override void Open(Dictionary<String, System.Object> data) {
            CommonHeaderPresenter.Instance.SetEventPointEventId (model.EventId);
            CommonHeaderPresenter.Instance.Show (CommonHeaderPresenter.ElementFlag.Back);

            var eventAdvList = EventAdv.Gets (model.EventId);
            var dtos = new List<EventQuestStoryDTO> ();
            eventAdvList.ForEach(
                mEventAdv => {
                    var questId = mEventAdv.quest_id;
                    var isComplete = false;
                    var isClear = false;
                    // Both flags come from the same clear check, so they always match for story
                    // entries.
                    isComplete = isClear = UserQuestProgressHelper.IsClearQuest (questId);
                    var isRelease = UserQuestProgressHelper.CheckIsRelease(questId);
                    // Released quests are always listed; an unreleased quest is listed only if
                    // CheckIsView allows it.
                    var isView = isRelease ? true : UserQuestProgressHelper.CheckIsView(questId);
                    // New means released, never opened and not cleared; for example, a released,
                    // unopened quest becomes not new as soon as it is cleared.
                    var isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest (questId) && !isClear;
                    // The reason is looked up only for unreleased quests; released ones get an
                    // empty string.
                    var unreleasedReason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(questId);
                    var dto = new EventQuestStoryDTO {
                        QuestId = questId,
                        IsComplete = isComplete,
                        IsClear = isClear,
                        IsRelease = isRelease,
                        IsView = isView,
                        IsNew = isNew,
                        UnreleasedReason = unreleasedReason,
                        Order = mEventAdv.order,
                        mEventADV = mEventAdv
                    };
                    dtos.Add (dto);
                }
            );

            // Sorted by descending Order, so entries with orders 1, 2, 3 are listed as 3, 2, 1.
            model.EventQuestStoryModels = dtos.OrderByDescending (d => d.Order).ToArray ();

            view.SetActive (true);
            // Hidden entries stay in EventQuestStoryModels but are not passed to the list.
            view.questList.SetQuests (model.EventQuestStoryModels.Where(d => d.IsView).Select(d => (IQuestDTO)d), false);
            view.SetBGScrollPos (model.BgMapScrollPos);

            view.Header.termArea.SetTerm (model.mEvent.start_at, model.mEvent.end_at);
            view.Header.currentEventPointArea.SetIcon (model.EventId);
            view.Header.currentEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventPoint (model.EventId));
            view.Header.totalEventPointArea.SetIcon (model.EventId);
            view.Header.totalEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventMaxPoint (model.EventId));
            view.Header.SetActiveHowToPlay (false);
            // Reads the flag that ReloadPage refreshes from the server, so after a reload the
            // exclamation matches the latest response.
            view.btnAchievement.SetActiveExclamation (eventQuestSharedModel.Get(model.EventId).ExistsNewClearEventAchievement);
            view.btnStory.SetActiveExclamation (false);
            view.btnShop.SetActiveExclamation (false);

            view.questList
                .OnClickQuest
                .Subscribe(id => OnClickQuest(id))
                .AddTo (pageDisposables);

            view.btnAchievement.OnClick
                .Subscribe(_ => {
                    var param = new Dictionary<string, object> {
                        {"category", CategoryType.Limited}
                    };
                    HomePresenter.Instance.ChangePage (PageType.Achievement, param);
                }).AddTo(pageDisposables);

            view.btnShop.OnClick
                .Subscribe (_ =>
                {
                    var param = new Dictionary<String, object> () {
                        {"shop_id", model.mEventShop.shop_id}
                    };
                    HomePresenter.Instance.ChangePage (PageType.Shop, param);
                })
                .AddTo (pageDisposables);

            view.OnClickUnit
                .Subscribe (_ => OnClickUnit ())
                .AddTo (pageDisposables);
        }

        void OnClickUnit ()
        {
            // Stops any voice still playing from an earlier click before the new one starts, so
            // voices never overlap.
            unitTalkPlayBack.Stop ();
            view.standingUnit.SetLipSync (SoundManager.Instance.AdvUnitVoicePlayer);
            unitTalkPlayBack = SoundManager.Instance.PlayVoice (CueName.GetQuestSelect((int)QuestCategory.Event, model.EventId), true);

            // Checks the playback status every frame; Take(1) ends the watch the first frame the
            // playback reports Removed, which runs Finally.
            Observable.EveryUpdate ()
                .Select (_ => unitTalkPlayBack)
                .Where (t => t.status == CriAtomExPlayback.Status.Removed)
                .Take (1)
                .Finally (() =>
                {
                    if (view != null) {
                        view.standingUnit.SetLipSync (null);
                    }
                    unitTalkPlayBack.Stop ();
                })
                .Subscribe ()
                .AddTo (pageDisposables);
        }

        protected override void OnADVStart() {
            base.OnADVStart();
            // Hides the page while the ADV plays over it.
            view.SetActive (false);
        }

        protected override void OnADVClearAPISuccessed ()
        {
            base.OnADVClearAPISuccessed ();
            // Reloads so the cleared story updates its flags and newly released entries show up.
            ReloadPage ();
        }

        void ReloadPage()
        {
            Loading.Instance.Show (LoadingType.Mini);
            API.EventMapGet (model.EventId)
               .Subscribe (
                   r => {
                       // Replaces the subscription set before Open subscribes again; otherwise
                       // each reload would add another handler for every button.
                       DisposableExtensions.DisposeSafe (pageDisposables);
                       pageDisposables = new CompositeDisposable ();
                       // Local quest and event data are updated before Open, because Open reads
                       // clear, release and access state and event points from them.
                       LocalUser.Instance.Update (r.Response.TUserQuestList);
                       LocalUser.Instance.Update (r.Response.TUserEvent);
                       eventQuestSharedModel.Get(model.EventId).UserItemUsedList.Update (r.Response.TUserEventMapItemUsedList);
                       eventQuestSharedModel.Get(model.EventId).ExistsNewClearEventAchievement = r.Response.ExistsNewClearEventAchievement;

                       Loading.Instance.Hide ();

                       var data = new Dictionary<String, object> ();
                       data.Add (DATA_KEY_EVENT_ID, model.EventId);
                       data.Add (DATA_KEY_BG_MAP_SCROLL_POS, model.BgMapScrollPos);

                       // Reopens with the same event id and scroll position, so the list and
                       // header rebuild in place without going through Prepare.
                       Open (data);
                   }
               )
               .AddTo (pageDisposables);
        }

        public override void Close(PageType destination) {
            base.Close (destination);
            view.SetActive(false);
            Dispose ();
        }

        /// <summary>
        /// Stores the same keys Prepare reads, so going back restores this event at the same scroll
        /// position.
        /// </summary>
        public override void RegisterToBackStack() {
            var data = new Dictionary<String, object>();
            data.Add(DATA_KEY_EVENT_ID, model.EventId);
            data.Add(DATA_KEY_BG_MAP_SCROLL_POS, model.BgMapScrollPos);
            BackManager.Register(PageType, data);
        }

        public override void Dispose ()
        {
            base.Dispose ();
            DisposableExtensions.DisposeSafe (pageDisposables);
            DisposableExtensions.DisposeSafe (model);
            // Cleared so that a stale model cannot be reused; the next Prepare builds a new one.
            model = null;
        }

    }
}
