/*
 * Prepares and shows the quest list for one unit's character quests. Prepare clears old state and
 * builds a new model from the data dictionary. It creates the view only once and reuses it, then
 * waits for three things together: base preparation, the standing-unit load and the voice cue
 * sheet download. Open reads master data and user progress to fill the header, name plate,
 * division and a sorted, filtered quest list, then adds its click subscriptions to
 * pageDisposables. Open reads the model, so Prepare must run first; Close and Dispose drop the
 * model and subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;
using Jallalio.Home.QuestSelect.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.CharacterQuest {
    public class CharacterQuestQuestSelectPage : QuestSelectPageBase {
        /// <summary>
        /// Prepare requires unit_id: indexing the dictionary throws if the key is missing, and the
        /// unboxing cast needs a boxed int. The back-from-quest flag is optional and defaults to
        /// false.
        /// </summary>
        public const string DATA_KEY_UNIT_ID = "unit_id";
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        private CharacterQuestQuestSelectPageModel model;
        private CharacterQuestQuestSelectPageView view;
        /// <summary>
        /// Handle of the voice line that is playing now; OnClickUnit stops it before starting
        /// another, so repeated taps restart the line instead of overlapping it.
        /// </summary>
        private CriAtomExPlayback unitTalkPlayBack;
        /// <summary>
        /// Holds the subscriptions made in Open and OnClickUnit; ReloadPage and Prepare replace it
        /// so that opening again does not stack duplicate handlers.
        /// </summary>
        private CompositeDisposable pageDisposables;

        public override PageType PageType => PageType.CharacterQuestQuestSelect;
        public override BGMType BGMType => BGMType.Briefing;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data) {
            // The same page instance can be prepared again for another unit, so the old model and
            // subscriptions are released first.
            Dispose();
            pageDisposables = new CompositeDisposable();
            model = new CharacterQuestQuestSelectPageModel();
            model.UnitId = (int) data[DATA_KEY_UNIT_ID];
            if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE)) {
                model.BackFromQuestScene = (bool) data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE];
            } else {
                model.BackFromQuestScene = false;
            }

            if (view == null) {
                view = CharacterQuestQuestSelectPageView.Create();
                view.SetActive(false);
            }
            // The view stays hidden until Open; the standing unit starts loading here so Open can
            // show it at once.
            var unitRequest = view.LoadUnit(model.UnitId);
            // model.mUnit is loaded lazily from UnitId, so UnitId must be set before this line;
            // the cue sheet is picked by quest category and character id.
            var bgmRequest = SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect((int)QuestCategory.Character, model.mUnit.character_id)).AsSingleUnitObservable();
            var requests = new[] {
                base.Prepare(data),
                unitRequest,
                bgmRequest
            };
            // Zip emits once all three requests have emitted, and that result is reduced to a
            // single Unit.
            return
                requests.Zip()
                        .Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data) {
            // ヘッダーの設定
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            var mCharacterQuest = Master.CharacterquestChapter.GetByUnitId(model.UnitId);
            CommonHeaderPresenter.Instance.SetTitle(mCharacterQuest.chapter_description);
            // A return from the quest scene comes without the usual page history, so the back
            // stack is rebuilt before the page is shown.
            if (model.BackFromQuestScene) {
                OnBackFromQuestScene();
            }
            
            view.SetActive(true);
            var mUnit = Jallalio.Master.Unit.Get(model.UnitId);
            view.SetName(mUnit.Name, mUnit.nickname);
            var mCharacter = Jallalio.Master.Character.Get(mUnit.character_id);
            view.SetDivision(mCharacter.division_id);
            var mCharacterQuestMissions = Master.CharacterquestMission.GetsByUnitId(model.UnitId);
            var questModels = new List<CharacterQuestDTO>();
            mCharacterQuestMissions.ForEach(
                mCharacterQuestMission => {
                    var questId = mCharacterQuestMission.quest_id;
                    var isComplete = UserQuestProgressHelper.IsCompleteQuest(questId);
                    // Completing a quest counts as clearing it, even when IsClearQuest alone would
                    // return false.
                    var isClear = isComplete || UserQuestProgressHelper.IsClearQuest(questId);
                    var questStar = UserQuestProgressHelper.GetQuestStar(questId);
                    var isRelease = UserQuestProgressHelper.CheckIsRelease(questId);
                    var isAlba = Master.Quest.Get(questId).quest_type == (int) QuestType.Alba;
                    // Alba quests show only while viewable and not cleared, so they drop out once
                    // cleared; other quests show when released or viewable. Example: a cleared,
                    // viewable alba quest gives true && !true = false, so it is hidden.
                    var isView = isAlba
                        ? UserQuestProgressHelper.CheckIsView(questId) && !isClear
                        : isRelease || UserQuestProgressHelper.CheckIsView(questId);
                    // A quest is new when it is released but not yet accessed; a locked quest is
                    // never new.
                    var isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);
                    // Only locked quests look up a reason; released quests get an empty string.
                    var unreleasedReason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(questId);
                    var dto = new CharacterQuestDTO {
                        QuestId = mCharacterQuestMission.quest_id,
                        IsNew = isNew,
                        IsClear = isClear,
                        IsComplete = isComplete,
                        Stars = questStar,
                        IsRelease = isRelease,
                        IsView = isView,
                        UnreleasedReason = unreleasedReason,
                        StoryTitle = mCharacterQuestMission.title,
                        Difficulty = mCharacterQuestMission.difficulty,
                        QuestNum = mCharacterQuestMission.quest_num,
                        Order = mCharacterQuestMission.order
                    };
                    questModels.Add(dto);
                }
            );
            // Orders 1, 3, 2 come out as 3, 2, 1. The model keeps every quest, but the list gets
            // only the visible ones.
            model.QuestModels = questModels.OrderByDescending(d => d.Order).ToArray();
            view.questList.SetQuests(model.QuestModels.Where(q => q.IsView).Select(d => (IQuestDTO) d));

            // Each Open subscribes again, which is why ReloadPage disposes the old set before
            // calling Open.
            view.questList.OnClickQuest
                .Subscribe(id => OnClickQuest(id)).AddTo(pageDisposables);
            view.OnClickUnit
                .Subscribe(_ => OnClickUnit()).AddTo(pageDisposables);
        }

        private void OnClickUnit() {
            unitTalkPlayBack.Stop();
            view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
            unitTalkPlayBack = SoundManager.Instance.PlayVoice(CueName.GetQuestSelect((int)QuestCategory.Character, model.mUnit.character_id));

            // 再生完了したら口パク解除
            Observable
                .EveryUpdate()
                .Select(_ => unitTalkPlayBack)
                .Where(t => t.status == CriAtomExPlayback.Status.PlayEnd)
                .Take(1)
                .Finally(
                    () => {
                        if (view != null) {
                            view.standingUnit.SetLipSync(null);
                        }
                        unitTalkPlayBack.Stop();
                    }
                )
                .Subscribe()
                .AddTo(pageDisposables);
        }

        protected override void OnADVStart() {
            base.OnADVStart();
            // The page is hidden while the ADV plays.
            view.SetActive(false);
        }

        protected override void OnADVClearAPISuccessed() {
            base.OnADVClearAPISuccessed();
            // After a clear succeeds, the page is reopened so the new stars, release state and new
            // flags are shown.
            ReloadPage();
        }

        private void ReloadPage() {
            pageDisposables.DisposeSafe();
            pageDisposables = new CompositeDisposable();
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_UNIT_ID, model.UnitId);
            // The flag is reset so a reload does not register the back stack again.
            model.BackFromQuestScene = false;
            Open(data);
        }

        private void OnBackFromQuestScene() {
            // The pages are registered from the top level down to unit select. The last two pages
            // receive the unit's character_id so they can open for the same character.
            BackManager.Register(PageType.Top, new Dictionary<string, object>());
            BackManager.Register(PageType.QuestSelectTop, new Dictionary<string, object>());
            var mUnit = Jallalio.Master.Unit.Get(model.UnitId);
            BackManager.Register(
                PageType.CharacterQuestCharacterSelect,
                new Dictionary<string, object> {
                    { "character_id", mUnit.character_id }
                }
            );
            BackManager.Register(
                PageType.CharacterQuestUnitSelect,
                new Dictionary<string, object> {
                    { "character_id", mUnit.character_id }
                });
        }

        public override void Close(PageType destination) {
            base.Close(destination);
            // The view is only hidden so it can be reused. Dispose drops the model, so Prepare
            // must run again before the next Open.
            view.SetActive(false);
            Dispose();
        }

        /// <summary>
        /// Only the unit id is stored, so a page restored from the back stack gets
        /// BackFromQuestScene false in Prepare.
        /// </summary>
        public override void RegisterToBackStack() {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_UNIT_ID, model.UnitId);
            BackManager.Register(PageType, data);
        }

        public override void Dispose() {
            base.Dispose();
            pageDisposables.DisposeSafe();
            // The model is set to null so stale data cannot be reused; Prepare creates a new one.
            model.DisposeSafe();
            model = null;
        }
    }
}
