/*
 * Page listing the mission quests of one mini event. Prepare creates the view once and waits for
 * the base preparation, the event's standing unit and its quest-select cue sheet. Open then builds
 * a fresh model of visible quests from master and progress data and subscribes to list and unit
 * clicks. All subscriptions sit in one CompositeDisposable that Open, Close and Dispose tear down,
 * and ReloadPage re-runs Open with only the event id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Master;
using Jallalio.UI;

using UniRx; using Unit = UniRx.Unit;
using UnityEngine;


namespace Jallalio.Home.QuestSelect.EventQuest
{
    public class MiniEventQuestSelectPage : QuestSelectPageBase
    {
        /// <summary>
        /// Open reads these data keys, and the event id must be stored as a boxed int or the casts
        /// throw.
        /// </summary>
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        public const string DATA_KEY_EVENT_ID = "event_id";

        private MiniEventQuestSelectPageModel model;
        private MiniEventQuestSelectPageView view;
        private CriAtomExPlayback unitTalkPlayBack;
        private CompositeDisposable disposables;

        override public BGMType BGMType
        {
            get { return BGMType.Briefing; }
        }

        override public PageType PageType
        {
            get { return PageType.MiniEventQuestSelect; }
        }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // The view survives across Prepare calls and is created and hidden only the first
            // time.
            if (view == null)
            {
                view = MiniEventQuestSelectPageView.Create();
                view.SetActive(false);
            }

            int event_id = (int)data[DATA_KEY_EVENT_ID];
            var mEvent = Master.EventMini.Get(event_id);
            var unitLoadObs = view.LoadUnit(mEvent.view_unit_id);

            var cueSheetLoadObs =
                SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect(4, event_id))
                .AsSingleUnitObservable();
            // Zip emits once all three sources have each produced a value; their payloads are
            // dropped and a single Unit is returned.
            return Observable.Zip(
                base.Prepare(data),
                unitLoadObs,
                cueSheetLoadObs
            ).Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            // Tearing down the previous subscriptions first keeps a reopened page, such as one
            // rebuilt by ReloadPage, from handling each click twice.
            Dispose();
            disposables = new CompositeDisposable();

            model = new MiniEventQuestSelectPageModel();
            model.EventId = (int)data[DATA_KEY_EVENT_ID];

            var mEvent = Master.Event.Get(model.EventId);

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(mEvent.title);

            view.SetActive(true);

            // Only a return from a quest scene rewrites the back stack; ReloadPage passes no such
            // flag.
            if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE) && (bool)data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE])
            {
                OnBackFromQuestScene();
            }

            var mEventMiniMissions = Master.EventMiniMission.Gets(model.EventId);
            var dtos = new List<MiniEventQuestDTO>();
            mEventMiniMissions.ForEach(mEventMiniMission => {
                int quest_id = mEventMiniMission.quest_id;
                bool isComplete = UserQuestProgressHelper.IsCompleteQuest(quest_id);
                bool isClear = isComplete ? true : UserQuestProgressHelper.IsClearQuest(quest_id);
                bool[] stars = UserQuestProgressHelper.GetQuestStar(quest_id);
                bool isRelease = UserQuestProgressHelper.CheckIsRelease(quest_id);

                var mQuest = Master.Quest.Get(quest_id);
                bool isView;
                // SingleClear quests stay visible only while viewable and not yet cleared, so they
                // drop out once cleared. Other quests show when released or viewable. For example,
                // a released but not viewable normal quest is shown, while a viewable SingleClear
                // quest that is complete is hidden, because completion forces isClear to true.
                bool is_independence = mQuest.quest_type == (int)QuestType.SingleClear;
                if (is_independence)
                {
                    isView = UserQuestProgressHelper.CheckIsView(quest_id) && !isClear;
                }
                else
                {
                    isView = isRelease ? true : UserQuestProgressHelper.CheckIsView(quest_id);
                }

                // A quest is new when it is released but never accessed; unreleased quests carry a
                // reason string instead.
                bool isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest(quest_id);
                string reason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(quest_id);

                var dto = new MiniEventQuestDTO
                {
                    QuestId = quest_id,
                    IsNew = isNew,
                    IsClear = isClear,
                    IsComplete = isComplete,
                    Stars = stars,
                    IsRelease = isRelease,
                    IsView = isView,
                    UnreleasedReason = reason,
                    mEventMiniMission = mEventMiniMission
                };
                dtos.Add(dto);
            });

            // Hidden quests are dropped and the rest are sorted by mission order, highest first,
            // so orders 1, 3, 2 list as 3, 2, 1.
            model.MiniEventQuestModels = dtos.Where(q => q.IsView).OrderByDescending(q => q.mEventMiniMission.order).ToArray();
            view.questList.SetQuests(model.MiniEventQuestModels.Where(d => d.IsView).Select(d => (Jallalio.Home.QuestSelect.Model.IQuestDTO)d), false);
            view.questList.OnClickQuest.Subscribe(id => OnClickQuest(id)).AddTo(disposables);
            view.OnClickUnit.Subscribe(_ => OnClickUnit()).AddTo(disposables);
        }

        private void OnClickUnit()
        {
            // Any voice still playing is stopped before the next one starts, and the standing
            // unit's lip sync is bound to the voice player.
            unitTalkPlayBack.Stop();
            view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
            unitTalkPlayBack = SoundManager.Instance.PlayVoice(CueName.GetQuestSelect(4, model.EventId));

            // Polls the playback status every frame until it reaches PlayEnd, then unbinds lip
            // sync if the view still exists and stops the playback. The poll is held in
            // disposables, so closing the page ends it.
            Observable.EveryUpdate()
                .Select(_ => unitTalkPlayBack)
                .Where(t => t.status == CriAtomExPlayback.Status.PlayEnd)
                .Take(1)
                .Finally(() =>
                {
                    if (view != null)
                    {
                        view.standingUnit.SetLipSync(null);
                    }
                    unitTalkPlayBack.Stop();
                })
                .Subscribe()
                .AddTo(disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            view.SetActive(false);
            Dispose();
        }

        protected override void OnADVStart()
        {
            base.OnADVStart();
            view.SetActive(false);
        }

        protected override void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();
            // After an ADV clear succeeds, the page is rebuilt so the quest states reflect the new
            // progress.
            ReloadPage();
        }

        void ReloadPage()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_EVENT_ID, model.EventId);
            Open(data);
        }

        private void OnBackFromQuestScene()
        {
            // Registers Top, the quest select top and the event select page on its limited tab, in
            // that order, so backing out of this page walks through them.
            BackManager.Register(PageType.Top, new Dictionary<string, object>());
            BackManager.Register(PageType.QuestSelectTop, new Dictionary<string, object>());
            var data = new Dictionary<string, object>
            {
                { "tab",
                    EventQuestEventSelectPage.TabType.Limited }
            };
            BackManager.Register(PageType.EventQuestEventSelect, data);
        }


        override public void RegisterToBackStack()
        {
            // Only the event id is stored, which is all Open needs to rebuild the page.
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_EVENT_ID, model.EventId);
            BackManager.Register(PageType, data);
        }

        override public void Dispose()
        {
            base.Dispose();

            // Open calls this before the first model exists, so on the first open both fields are
            // still null here.
            disposables.DisposeSafe();
            model.DisposeSafe();
        }
    }
}
