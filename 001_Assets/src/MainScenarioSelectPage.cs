/*
 * Shows an archive page listing one main-quest chapter's scenarios, keeping only missions whose
 * quest has a user archive record and a main-quest situation type. Prepare builds the model from
 * the chapter id, then loads the chapter's unit and voice cue sheet alongside the base
 * preparation. Open sets the header title, builds entries sorted by mission order and wires quest
 * clicks and unit taps. Tapping the unit plays a chapter voice with lip sync until playback ends.
 * After a scenario has been read, ReloadPage runs Open again with the same model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx; using Unit = UniRx.Unit;
using Spy.Common;

using Jallalio.Networking;

using Jallalio.Model;
using Jallalio.Master;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.MainQuest.UI;
using Jallalio.Home.QuestSelect;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Adv;

namespace Jallalio.Home.ScenarioArchive
{
    public class MainScenarioSelectPage : ScenarioSelectPageBase
    {
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        /// <summary>
        /// Required page data key; Prepare casts its value to int directly.
        /// </summary>
        public const string DATA_KEY_CHAPTER_ID = "chapter_id";
        private MainQuestQuestSelectPageView view;
        private MainQuestQuestSelectPageModel model;
        /// <summary>
        /// Handle of the current voice, stopped before a new one starts and once playback is
        /// removed.
        /// </summary>
        private CriAtomExPlayback unitTalkPlayBack;
        /// <summary>
        /// Holds the subscriptions from Open and from unit taps; ReloadPage and Dispose release it.
        /// </summary>
        private CompositeDisposable pageDisposables;

        public override PageType PageType => PageType.ScenarioArchiveMainQuestSelect;

        public override BGMType BGMType => BGMType.Base;

        public override BGType BGType => BGType.Archive;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            Dispose();
            pageDisposables = new CompositeDisposable();

            model = new MainQuestQuestSelectPageModel();
            // A missing chapter id key or a non-int value throws here.
            model.ChapterId = (int)data[DATA_KEY_CHAPTER_ID];
            model.mMainquestChapter = MainquestChapter.Get(model.ChapterId);

            if (view == null)
            {
                view = MainQuestQuestSelectPageView.Create();
                // Hidden only when first created; Close hides it again on leaving.
                view.SetActive(false);
            }

            var loadUnit = view.LoadUnit(model.mMainquestChapter.unit_id);

            // Downloads and registers the chapter's voice cue sheet, turned into a single Unit so
            // it can join the Zip.
            var loadCue = SoundManager.Instance
                .DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect(1, model.ChapterId), true)
                .AsSingleUnitObservable();

            // Emits one Unit at once, so the Zip is never held back by a background load.
            IObservable<Unit> loadAssetBg = Observable.ReturnUnit();

            // Emits once the base preparation, unit, background and cue sheet have each emitted.
            return Observable.Zip(
                base.Prepare(data),
                loadUnit,
                loadAssetBg,
                loadCue
            ).Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            var title = $"{model.mMainquestChapter.chapter_name} {model.mMainquestChapter.chapter_description }";
            CommonHeaderPresenter.Instance.SetTitle(title);

            view.SetActive(true);
            var mMainQuestMissions = MainquestMission.Gets(model.mMainquestChapter.chapter_id);

            var dtos = new List<MainQuestDTO>();
            mMainQuestMissions.ForEach(mMainQuestMission =>
            {
                var questId = mMainQuestMission.quest_id;
                var userArchive = LocalUser.Instance.UserArchive.Find(questId);
                var mQuestAdv = QuestAdv.Get(questId);
                // Missions without a user archive record, a master entry or the main-quest
                // situation type are left out completely, not shown as locked.
                if (userArchive != null && mQuestAdv != null && mQuestAdv.situation_type == (int)Jallalio.Quest.Model.AdvSituationType.MainQuest)
                {
                    // Every listed entry counts as cleared, released and visible, never new or
                    // complete, with no stars.
                    var isComplete = false;
                    var isClear = true;
                    var stars = new bool[] { false, false, false };
                    var isRelease = true;
                    var isView = true;
                    var isNew = false;
                    var unreleasedReason = string.Empty;

                    var dto = new MainQuestDTO()
                    {
                        QuestId = mMainQuestMission.quest_id,
                        IsNew = isNew,
                        IsClear = isClear,
                        IsComplete = isComplete,
                        Stars = stars,
                        IsRelease = isRelease,
                        IsView = isView,
                        UnreleasedReason = unreleasedReason,
                        mMainquestMission = mMainQuestMission
                    };
                    dtos.Add(dto);
                }
            });

            // Sorted by ascending mission order and stored on the model.
            model.MainQuestModels = dtos.OrderBy(d => d.mMainquestMission.order).ToArray();

            view.questList.SetQuests(model.MainQuestModels.Where(d => d.IsView).Select(d => (IQuestDTO)d), false);
            view.questList.SetActiveStoryButtonQuestNumber(true);

            view.questList.OnClickQuest.Subscribe(id =>
            {
                ReadArchive(id);
            }).AddTo(pageDisposables);

            view.OnClickUnit.Subscribe(_ =>
            {
                OnClickUnit();
            }).AddTo(pageDisposables);
        }

        protected override void OnADVStart()
        {
            base.OnADVStart();
            view.SetActive(false);
        }

        protected override void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();
            ReloadPage();
        }

        private void OnClickUnit()
        {
            // Stops any voice still playing so taps don't overlap.
            unitTalkPlayBack.Stop();
            view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer, 0.05f);
            unitTalkPlayBack = SoundManager.Instance.PlayVoice(CueName.GetQuestSelect(1, model.ChapterId), true);

            // Polls the playback status every frame until it reports Removed; since the stream
            // sits in pageDisposables, reload or dispose also ends the polling, and Finally then
            // clears lip sync and stops the voice.
            Observable.EveryUpdate().Select(_ => unitTalkPlayBack)
            .Where(t => t.status == CriAtomExPlayback.Status.Removed)
            .Take(1)
            .Finally(()=> {
                // The view may be null by the time Finally runs.
                if (view != null)
                {
                    view.standingUnit.SetLipSync(null, 0.05f);
                }
                unitTalkPlayBack.Stop();
            })
            .Subscribe()
            .AddTo(pageDisposables)
            ;
        }

        /// <summary>
        /// Drops earlier subscriptions so reopening doesn't double the click handlers, then reruns
        /// Open with only the chapter id.
        /// </summary>
        private void ReloadPage()
        {
            pageDisposables.DisposeSafe();
            pageDisposables = new CompositeDisposable();

            var data = new Dictionary<string, object>
            {
                {DATA_KEY_CHAPTER_ID, model.ChapterId }
            };
            Open(data);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            view.SetActive(false);

            Dispose();
        }

        /// <summary>
        /// Only the chapter id is needed for Prepare to rebuild this page.
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>
            {
                {DATA_KEY_CHAPTER_ID, model.ChapterId }
            };
            BackManager.Register(this.PageType, data);
        }

        public override void Dispose()
        {
            base.Dispose();
            pageDisposables.DisposeSafe();
            model.DisposeSafe();
            model = null;
        }
    }
}
