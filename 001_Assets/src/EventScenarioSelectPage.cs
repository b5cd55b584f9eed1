/*
 * Shows an archive page listing one event's story scenarios and decides for each quest whether it
 * is shown, released, new or locked, using master data and the local user's archive records.
 * Prepare clears earlier state, stores the event and unit ids and loads the view's unit alongside
 * the base preparation. Open then builds the entries, fills the quest list and wires its click
 * streams. A released entry plays through the base class's ReadArchive, and a locked one opens
 * either an item-cost release popup or a message naming the quest it waits on. After a release or
 * a finished scenario the page calls Open again on the same model, with subscriptions held in
 * pageDisposables, which is dropped and recreated on each reload.
 */
using Spy.Common;
using Jallalio.Adv;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Zenject;

namespace Jallalio.Home.ScenarioArchive
{
    public class EventScenarioSelectPage : ScenarioSelectPageBase
    {
        /// <summary>
        /// Page data keys that Prepare reads and RegisterToBackStack writes; the event id and unit
        /// id must be present as boxed ints, while the scroll position is optional.
        /// </summary>
        public const string DATA_KEY_EVENT_ID = "event_id";
        public const string DATA_KEY_BG_MAP_SCROLL_POS = "bg_map_pos";
        public const string DATA_KEY_UNIT_ID = "unit_id";
        /// <summary>
        /// The view is created once and reused by later Prepare calls, while the model is rebuilt
        /// on every Prepare.
        /// </summary>
        private EventQuestQuestSelectPageView view;
        private EventQuestStoryPageModel model;
        /// <summary>
        /// Holds the subscriptions made by the current Open and by ReleaseArchive; ReloadPage and
        /// Dispose release it.
        /// </summary>
        private CompositeDisposable pageDisposables;
        /// <summary>
        /// Holds only the release popup's decide and cancel subscriptions, replaced each time that
        /// popup opens.
        /// </summary>
        private CompositeDisposable popupDisposable;
        private ArchiveReleasePopup archiveReleasePopup;
        /// <summary>
        /// Kept so ReloadPage and RegisterToBackStack can pass the unit id on.
        /// </summary>
        private int unitId;

        public EventScenarioSelectPage([Inject] EventQuestSharedModel eventQuestSharedModel)
        {
        }

        public override PageType PageType => PageType.ScenarioArchiveEventStorySelect;

        public override BGMType BGMType => BGMType.Base;

        public override BGType BGType => BGType.Archive;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Releases subscriptions and the model left from an earlier visit before new state is
            // built.
            Dispose();
            pageDisposables = new CompositeDisposable();
            // Direct indexing and casts: a missing key throws KeyNotFoundException and a value
            // that is not an int throws InvalidCastException.
            int event_id = (int)data[DATA_KEY_EVENT_ID];
            unitId = (int)data[DATA_KEY_UNIT_ID];
            model = new EventQuestStoryPageModel(event_id);
            // The scroll position is present when the page is restored from data saved by
            // RegisterToBackStack; otherwise it starts at the origin.
            if (data.ContainsKey(DATA_KEY_BG_MAP_SCROLL_POS))
            {
                model.BgMapScrollPos = (Vector2)data[DATA_KEY_BG_MAP_SCROLL_POS];
            }
            else
            {
                model.BgMapScrollPos = Vector2.zero;
            }

            if (view == null)
            {
                view = EventQuestQuestSelectPageView.Create();
            }
            // Kept hidden, with logo and cover off, until Open shows it.
            view.SetActive(false);
            view.SetActiveLogo(false);
            view.SetActiveBGCover(false);

            var loadUnit = view.LoadUnit(unitId);
            // Zip emits once both the base preparation and the unit load have each emitted, and
            // the pair is reduced to one Unit.
            return Observable.Zip(
                base.Prepare(data),
                loadUnit
            ).Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetEventPointEventId(model.EventId);
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);
            var mArchiveEvent = ArchiveEventChapter.Get(model.EventId);

            // The TryParse results are ignored, so a date string that fails to parse leaves
            // DateTime.MinValue, and that is what IsInTerm receives.
            DateTime.TryParse(mArchiveEvent.start_at, out var start);
            DateTime.TryParse(mArchiveEvent.end_at, out var end);
            var isOpen = start.IsInTerm(end);
            var mEventAdvs = ArchiveEventMission.Get(model.EventId).Values;
            var dtos = new List<EventScenarioStoryDTO>();
            // Three cases per mission: no prerequisite means always released and visible; inside
            // the event period an entry shows only once the user holds its archive record; outside
            // the period every entry shows, locked when the record is missing.
            mEventAdvs.ForEach(mEventAdv =>
            {
                var questId = mEventAdv.quest_id;
                var isRelease = false;
                var isView = false;
                var isNew = false;
                var unreleasedReason = string.Empty;
                var lockState = EventScenarioLockState.UnLock;

                // サーバーからの開放条件
                if (mEventAdv.unlock_quest_id == 0)
                {
                    isRelease = true;
                    isView = true;
                    isNew = !LocalUser.Instance.UserArchive.Contains(questId);
                }
                // 対象イベントの期間内であれば
                // 常設みたいな感じで表示する
                else if (isOpen)
                {
                    isRelease = LocalUser.Instance.UserArchive.Contains(questId);
                    isView = isRelease;
                    // Find is reached only after Contains succeeded, because && stops on a false
                    // left side.
                    isNew = isRelease && LocalUser.Instance.UserArchive.Find(questId).ReadFlag == false;
                }
                else
                {
                    // 期間外であれば、少し処理を変える
                    // 解放済みであれば、常設と同じように
                    var userArchive = LocalUser.Instance.UserArchive.Find(questId);
                    isRelease = userArchive != null;
                    isView = true;
                    isNew = userArchive != null && userArchive.ReadFlag == false;

                    if (!isRelease)
                    {
                        // 他作品は表示できないようにする
                        var lockOnUserArchive = LocalUser.Instance.UserArchive.Find(mEventAdv.unlock_quest_id);
                        // Example: outside the period with no record for this quest, a
                        // prerequisite record whose ReadFlag is true gives UnRead; a missing or
                        // unread prerequisite gives Lock.
                        lockState = (lockOnUserArchive != null && lockOnUserArchive.ReadFlag) ? EventScenarioLockState.UnRead : EventScenarioLockState.Lock;
                    }
                }

                // Event entries never report clear or complete; only release, visibility, new and
                // lock state vary.
                var dto = new EventScenarioStoryDTO()
                {
                    QuestId = questId,
                    IsComplete = false,
                    IsClear = false,
                    IsRelease = isRelease,
                    IsView = isView,
                    IsNew = isNew,
                    UnreleasedReason = unreleasedReason,
                    Order = mEventAdv.order,
                    State = lockState
                };
                dtos.Add(dto);
            });

            view.SetActive(true);
            // Entries with IsView false are dropped, and the rest are sorted by ascending master
            // order before being handed to the list.
            view.questList.SetQuests(
                dtos.Where(d => d.IsView).OrderBy(d => d.Order).Select(d => (IQuestDTO)d),
                true)
            ;
            view.questList.SetActiveStoryButtonQuestNumber(true);
            // The achievement, story and shop buttons and the map header are hidden on this
            // archive page.
            view.btnAchievement.gameObject.SetActive(false);
            view.btnStory.gameObject.SetActive(false);
            view.btnShop.gameObject.SetActive(false);
            view.SetActiveMapHeader(false);

            // Each subscription goes into pageDisposables, so ReloadPage can drop it before Open
            // subscribes again; without that, every reload would add one more handler per click.
            view.questList.OnClickQuest.Subscribe(id =>
            {
                ReadArchive(id);
            }).AddTo(pageDisposables);

            view.questList.OnClickScenarioLockout.Subscribe(id =>
            {
                OpenUnlockPopup(id);               
            }).AddTo(pageDisposables);

            view.questList.OnClickScenarioLock.Subscribe(id =>
            {
                OpenLockPopup(id);
            }).AddTo(pageDisposables);
        }
        /// <summary>
        /// Hides the list while the scenario plays.
        /// </summary>
        protected override void OnADVStart()
        {
            base.OnADVStart();
            view.SetActive(false);
        }

        /// <summary>
        /// Runs after the read API succeeds and local archive records are updated, so rebuilding
        /// the list shows the new read and lock states.
        /// </summary>
        protected override void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();
            ReloadPage();
        }

        /// <summary>
        /// Compares held items with the release cost once, when the popup opens: with a cost of 3
        /// and 2 held, canRelease is false and Decide leads to the not-enough message; an item the
        /// user lacks counts as 0 held.
        /// </summary>
        private void OpenUnlockPopup(int questId)
        {
            // The popup instance is reused, so the previous quest's handlers are disposed to keep
            // Decide from releasing an earlier quest as well.
            popupDisposable?.Dispose();
            popupDisposable = new CompositeDisposable();
            var mArchiveEventAdv = ArchiveEventMission.GetByQuestId(questId);
            var title = mArchiveEventAdv.title;
            var itemId = mArchiveEventAdv.item_id;
            var mItem = Item.Get(itemId);
            var itemName = mItem.item_name;
            var amount = mArchiveEventAdv.amount;
            var item = LocalUser.Instance.FindItem(itemId);
            var haveAmount = item != null ? item.amount : 0;
            var canRelease = haveAmount >= amount;

            if (archiveReleasePopup == null) archiveReleasePopup = ArchiveReleasePopup.Create();
            archiveReleasePopup.OnClickDecide.Subscribe(_ =>
            {
                ReleaseArchive(questId, canRelease);
            })
            .AddTo(popupDisposable);
            archiveReleasePopup.OnClickCancel.Subscribe(_ =>
            {
                PopupManager.CloseLatest();
            })
            .AddTo(popupDisposable);
            archiveReleasePopup.SetData(title, itemName, itemId, amount, haveAmount);
            PopupManager.Open(archiveReleasePopup);
        }

        /// <summary>
        /// Looks up the prerequisite quest's master entry and puts its title into the message.
        /// </summary>
        private void OpenLockPopup(int questId)
        {
            // 他作品は表示できないようにする
            var mQuestAdv = ArchiveEventMission.GetByQuestId(questId);
            var lockOnQeestAdv = ArchiveEventMission.GetByQuestId(mQuestAdv.unlock_quest_id);
            var lockOnQuestTitle = lockOnQeestAdv.title;
            UICreator.OpenSimplePopup(string.Format(WordManager.GetWord("scenario_popup_msg_1"), lockOnQuestTitle), Constants.BUTTON_CONFIRM);

        }

        /// <summary>
        /// Closes the release popup first; when items are short it only shows a message and sends
        /// no request.
        /// </summary>
        private void ReleaseArchive(int questId, bool canRelease)
        {
            PopupManager.CloseLatest();
            if (!canRelease) 
            {
                UICreator.OpenSimplePopup(WordManager.GetWord("scenario_not_enough_item"), Constants.BUTTON_CONFIRM);
                return; 
            }
            Loading.Instance.Show(LoadingType.Mini);
            // Only the first response is taken; it updates archive records and resources, rebuilds
            // the list, then hides the loading indicator.
            API.ReleaseArchive(questId).Take(1).Subscribe(res =>
            {
                LocalUser.Instance.Update(res.Response.TUserArchiveList);
                LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                ReloadPage();
                Loading.Instance.Hide();
            })
            .AddTo(pageDisposables);
        }

        /// <summary>
        /// Drops the previous Open's subscriptions, then reopens with the stored event and unit
        /// ids; the model and view are kept, so no Prepare is needed.
        /// </summary>
        private void ReloadPage()
        {
            pageDisposables.DisposeSafe();
            pageDisposables = new CompositeDisposable();
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_EVENT_ID, model.EventId);
            data.Add(DATA_KEY_UNIT_ID, unitId);
            Open(data);
        }

        /// <summary>
        /// Hides the view and releases subscriptions and the model; the view object stays for the
        /// next Prepare.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.SetActive(false);
            Dispose();
        }

        /// <summary>
        /// Saves every key Prepare reads, including the scroll position, so a back navigation
        /// rebuilds the same page.
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_EVENT_ID, model.EventId);
            data.Add(DATA_KEY_BG_MAP_SCROLL_POS, model.BgMapScrollPos);
            data.Add(DATA_KEY_UNIT_ID, unitId);
            BackManager.Register(this.PageType, data);
        }

        public override void Dispose()
        {
            base.Dispose();
            pageDisposables.DisposeSafe();
            popupDisposable?.Dispose();
            model.DisposeSafe();
            model = null;
        }
    }

}
