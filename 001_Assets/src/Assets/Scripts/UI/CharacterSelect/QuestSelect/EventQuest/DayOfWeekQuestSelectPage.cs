/*
 * Drives the page that lists one event's daily quests. Prepare makes the view once and waits for
 * both the base preparation and the standing unit to load; Open then reads the event id from the
 * data, sets the header and builds one DTO per daily mission from the user's quest progress. Only
 * viewable quests are listed, sorted by the mission order from high to low, and clicks are
 * subscribed into disposables. Close, Dispose and a new Open all drop those subscriptions, and a
 * finished story clear reopens the page with the same event id.
 */
#pragma warning disable 0108
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using UIModel = Jallalio.Home.QuestSelect.Model;

namespace Jallalio.Home.QuestSelect.EventQuest
{
    public class DayOfWeekQuestSelectPage : QuestSelectPageBase
    {
        /// <summary>
        /// When this key is present and true, Open rebuilds the back stack as if the user had come
        /// through the menus.
        /// </summary>
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        public const string DATA_KEY_EVENT_ID = "event_id";

        /**********
         * private
        ***********/
        private DayOfWeekQuestSelectPageModel model;
        private DayOfWeekQuestSelectPageView view;

        private CompositeDisposable disposables;

        /**********
         * public
        ***********/
        public override PageType PageType { get { return PageType.DayOfWeekQuestSelect; } }
        public override BGMType BGMType { get { return BGMType.Briefing; } }

        /// <summary>
        /// The view is created hidden on the first call only; later calls reuse it and just reload
        /// the unit.
        /// </summary>
        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            if (view == null)
            {
                view = DayOfWeekQuestSelectPageView.Create();
                view.SetActive(false);
            }
            // Zip emits only after both the base preparation and the unit load have each produced
            // a value.
            return Observable.Zip(
                base.Prepare(data),
                view.LoadUnit(LocalUser.Instance.HomeUnitIdOne.Value)
            ).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            this.view.SetActive(true);

            if (this.model == null) this.model = new DayOfWeekQuestSelectPageModel();

            // The data must hold an int under event_id; the indexer throws if the key is missing,
            // and the cast fails for any other type.
            this.model.EventId = (int)data[DATA_KEY_EVENT_ID];

            if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE) && (bool)data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE])
                this.OnBackFromQuestScene();

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            var mEvent = Jallalio.Master.Event.Get(this.model.EventId);
            CommonHeaderPresenter.Instance.SetTitle(mEvent.title);

            // Drops the subscriptions of any earlier Open, for example the one before ReloadPage,
            // so quest clicks are not handled twice.
            this.Dispose();
            this.disposables = new CompositeDisposable();

            var mEventDailyMissions = Jallalio.Master.EventDailyMission.Gets(this.model.EventId);
            var dtos = new List<DayOfWeekQuestDTO>();
            mEventDailyMissions.ForEach(mEventDailyMission =>
            {
                var id = mEventDailyMission.quest_id;
                var isComplete = UserQuestProgressHelper.IsCompleteQuest(id);
                // A completed quest counts as cleared without asking again, and a released quest
                // counts as viewable; only a released quest the user has not yet opened is marked
                // new, and only an unreleased one gets a reason.
                var isClear = isComplete ? true : UserQuestProgressHelper.IsClearQuest(id);
                var stars = UserQuestProgressHelper.GetQuestStar(id);
                var isRelease = UserQuestProgressHelper.CheckIsRelease(id);
                var isView = isRelease ? true : UserQuestProgressHelper.CheckIsView(id);
                var isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest(id);
                var unreleasedReason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(id);

                dtos.Add(new DayOfWeekQuestDTO
                {
                    QuestId = id,
                    IsNew = isNew,
                    IsClear = isClear,
                    IsComplete = isComplete,
                    Stars = stars,
                    IsRelease = isRelease,
                    IsView = isView,
                    UnreleasedReason = unreleasedReason,
                    mEventDailyMission = mEventDailyMission,
                });
            });
            // Hidden quests are dropped, then orders 1, 2 and 3 are listed as 3, 2, 1.
            this.model.DayOfWeekQuestModels = dtos
                .Where(q => q.IsView)
                .OrderByDescending(q => q.mEventDailyMission.order)
                .ToArray();

            this.view.questList.SetQuests(this.model.DayOfWeekQuestModels.Where(d => d.IsView).Select(d => (UIModel.IQuestDTO)d), false);
            this.view.questList.OnClickQuest.Subscribe(id => this.OnClickQuest(id)).AddTo(this.disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            this.view.SetActive(false);
            this.Dispose();
        }

        protected override void OnADVStart()
        {
            base.OnADVStart();
            this.view.SetActive(false);
        }

        protected override void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();
            // Reopening rebuilds the DTOs, so the list picks up the progress changed by the
            // cleared story.
            this.ReloadPage();
        }

        /// <summary>
        /// Only the event id is passed, so a reload never rebuilds the back stack the way returning
        /// from the quest scene does.
        /// </summary>
        private void ReloadPage()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_EVENT_ID, this.model.EventId);
            this.Open(data);
        }

        private void OnBackFromQuestScene()
        {
            // Registered in this order: home top, quest select top, then event select opened on
            // its day-of-week tab.
            BackManager.Register(Home.PageType.Top, new Dictionary<string, object>());
            BackManager.Register(Home.PageType.QuestSelectTop, new Dictionary<string, object>());
            BackManager.Register(Home.PageType.EventQuestEventSelect, new Dictionary<string, object> { { "tab", EventQuestEventSelectPage.TabType.DayOfWeek } });
        }

        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();
            // Storing the event id lets a later back navigation reopen this page for the same
            // event, since Open needs it.
            data.Add(DATA_KEY_EVENT_ID, this.model.EventId);
            BackManager.Register(this.PageType, data);
        }

        /// <summary>
        /// Called both from Close and at the start of every Open, so it must stand being called
        /// again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.disposables.DisposeSafe();
            this.model.DisposeSafe();
        }
    }
}
