/*
 * Drives the event quest selection page. Prepare builds or reuses the view, hides it, and waits
 * for both the base preparation and the home unit's standing image to finish. Open reads every
 * event master row and marks each one open or closed by its period and, for event_type 1, by
 * today's weekday. It sorts them by order into the model and picks the starting tab from the
 * transition data. The model's CurrentTab then drives both the tab highlight and the list, and a
 * click on a row leaves for a page chosen by event_type. Close hides the view and disposes the
 * subscriptions and the model, so each Open rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Master;
using Jallalio.Model;
using UniRx; using Unit = UniRx.Unit;

namespace Jallalio.Home.QuestSelect.EventQuest
{
    public class EventQuestEventSelectPage : PageBase, IDisposable
    {
        /// <summary>
        /// Key in the page data that holds a boxed TabType; RegisterToBackStack writes it and Open
        /// reads it back to restore the tab.
        /// </summary>
        public const string DATA_KEY_TAB = "tab";

        public enum TabType
        {
            Limited,
            DayOfWeek
        }

        /// <summary>
        /// Created in Open and set back to null by Dispose, so one model lives for one open-close
        /// cycle.
        /// </summary>
        private EventQuestEventSelectPageModel model;
        private EventQuestEventSelectPageView view;
        /// <summary>
        /// Holds the subscriptions made in Open; each Open disposes the previous set and replaces
        /// it.
        /// </summary>
        private CompositeDisposable disposables;

        public override PageType PageType
        {
            get { return PageType.EventQuestEventSelect; }
        }

        public override BGMType BGMType
        {
            get { return BGMType.Briefing; }
        }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // The view is created once and reused across openings; it stays hidden until Open
            // shows it.
            if (view == null)
                view = EventQuestEventSelectPageView.Create();
            view.SetActive(false);

            // Zip emits only after both the base preparation and the unit load have produced a
            // value, and AsSingleUnitObservable reduces that to a single Unit.
            return Observable.Zip(
                base.Prepare(data),
                view.SetUnit(LocalUser.Instance.HomeUnitIdOne.Value)
            ).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("event_title"));
			
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.EventQuestEventSelectPage, true);
			
            // Disposing any earlier set first keeps subscriptions from a previous Open from
            // stacking up.
            if (disposables != null)
                disposables.Dispose();
            disposables = new CompositeDisposable();

            if (model == null)
                model = new EventQuestEventSelectPageModel();
            view.SetActive(true);

            var eventMaster = Master.Event.GetAll();
            var eventQuests = new List<EventQuestGroupDTO>();
            // IsOpen throws for any event_type other than 1, 2 or 3, so a single such master row
            // stops Open.
            eventMaster.ForEach(m =>
            {
                var isOpen = IsOpen(m);
                // Visibility and release share the same open flag, and nothing here marks an event
                // as new.
                var eventQuestGroup = new EventQuestGroupDTO
                {
                    EventId = m.event_id, 
                    mEvent = m, 
                    IsView = isOpen, 
                    IsRelease = isOpen,
                    IsNew = false
                };
                eventQuests.Add(eventQuestGroup);
            });
            model.EventQuests = eventQuests.OrderBy(d => d.mEvent.order).ToArray();
            var initialTab = TabType.Limited;
            // Without a tab key the page starts on Limited; a value stored by RegisterToBackStack
            // returns the user to the tab they left.
            if (data.ContainsKeySafe(DATA_KEY_TAB))
                initialTab = (TabType) data[DATA_KEY_TAB];
            model.CurrentTab.Value = initialTab;

            // Takes the first open event_type 2 entry in order; its id drives the Limited tab's
            // event point icon, and null is passed when there is none.
            var eventPointEvent = model.EventQuests
                .Where(d => d.mEvent.event_type == 2) //イベントマップのみ
                .Where(d => d.IsView) //開放されたもののみ
                .FirstOrDefault();
            if (eventPointEvent != null)
                view.SetTabEventPointIcon(eventPointEvent.EventId);
            else
                view.SetTabEventPointIcon(null);

            // A ReactiveProperty pushes its current value on subscribe, so this fills the list for
            // the initial tab right away and again on each tab change.
            model.CurrentTab.Subscribe(tab =>
            {
                view.SwitchTab(tab);
                UpdateList(tab);
            }).AddTo(disposables);

            view.OnClickEvent.Subscribe(dto =>
            {
                OnClickEvent(dto);
            }).AddTo(disposables);

            // After a tab click, further tab clicks within 500 ms are dropped.
            view.OnClickTab.ThrottleFirst(TimeSpan.FromMilliseconds(500))
                .Subscribe(tab =>
                {
                    model.CurrentTab.Value = tab;
                }).AddTo(disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            view.SetActive(false);
            // Dispose nulls the model, and the next Open creates a fresh one.
            Dispose();
        }

        public override void RegisterToBackStack()
        {
            BackManager.Register(PageType, new Dictionary<string, object>
            {
                {DATA_KEY_TAB, model.CurrentTab.Value}
            });
        }

        /// <summary>
        /// The page can be entered only once the event content is unlocked; otherwise this shows
        /// the locked popup with that id and reports false.
        /// </summary>
        public override IObservable<bool> IsTransition()
        {
            // アンロック処理
            if (LockUnlock.IsUnlockEvent())
            {
                return base.IsTransition();
            }
            LockUnlock.OpenLockedPopup(10100018);
            return Observable.Return(false);
        }

        /// <summary>
        /// Limited shows open entries of event_type 2 and 3, and DayOfWeek shows open entries of
        /// type 1, each sorted by order. The query stays lazy until SetList enumerates it.
        /// </summary>
        private void UpdateList(TabType type)
        {
            IEnumerable<EventQuestGroupDTO> dtos = null;
            if (type == TabType.Limited)
                dtos = model.EventQuests
                    .Where(e => e.mEvent.event_type == 2 || e.mEvent.event_type == 3) //イベントマップ or ミニイベントマップ
                    .Where(e => e.IsView) //解放されたもののみ
                    .OrderBy(e => e.mEvent.order);
            else if (type == TabType.DayOfWeek)
                dtos = model.EventQuests
                    .Where(e => e.mEvent.event_type == 1) //曜日クエストのみ
                    .Where(e => e.IsView) //解放されたもののみ
                    .OrderBy(e => e.mEvent.order);
            else
                throw new NotImplementedException();

            view.SetList(dtos, type);
        }

        /// <summary>
        /// Types 2 and 3 count as open inside their start/end period. Type 1 also needs today's
        /// weekday among those listed in EventDaily for that event; for example, a type 1 event
        /// inside its period that lists only Saturday is closed on a Monday. Any other type throws.
        /// </summary>
        private bool IsOpen(Master.Event mEvent)
        {
            if (mEvent.event_type == 2 || mEvent.event_type == 3)
                return TimeEx.IsWithInPeriod(mEvent.start_at, mEvent.end_at);
            if (mEvent.event_type == 1)
            {
                if (!TimeEx.IsWithInPeriod(mEvent.start_at, mEvent.end_at)) return false; //期限外
                var currentDayOfWeek = TimeEx.NowDateTime().DayOfWeek;
                var eventDaily = EventDaily.Get(mEvent.event_id);
                return eventDaily.DayOfWeeks.Any(w => w == currentDayOfWeek); //当たり曜日
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each type passes its event id under "event_id" to a different page: type 2 goes to
        /// EventQuestMap, type 1 to DayOfWeekQuestSelect, and type 3 to MiniEventQuestSelect.
        /// </summary>
        private void OnClickEvent(EventQuestGroupDTO dto)
        {
            if (dto.mEvent.event_type == 2)
            {
                var transitionData = new Dictionary<string, object>();
                transitionData.Add("event_id", dto.EventId);
                HomePresenter.Instance.ChangePage(PageType.EventQuestMap, transitionData, true, false, false);
            }
            else if (dto.mEvent.event_type == 1)
            {
                var transitionData = new Dictionary<string, object>();
                transitionData.Add("event_id", dto.EventId);
                HomePresenter.Instance.ChangePage(PageType.DayOfWeekQuestSelect, transitionData, true, false, false);
            }
            else if (dto.mEvent.event_type == 3)
            {
                var transitionData = new Dictionary<string, object>();
                transitionData.Add("event_id", dto.EventId);
                HomePresenter.Instance.ChangePage(PageType.MiniEventQuestSelect, transitionData, true, false, false);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Called from Close; the view is not destroyed here and is kept for the next Prepare.
        /// </summary>
        public void Dispose()
        {
            disposables.DisposeSafe();

            if (model != null)
            {
                model.Dispose();
                model = null;
            }
        }
    }
}
