/*
 * Lists one unit's archived scenarios. These are either its character quest missions or the
 * friendly stories of its character, depending on the scenario type in the page data. Prepare
 * builds a fresh model and creates the view hidden. It then waits for the base preparation, the
 * unit load and the character's voice cue sheet. Open builds one DTO per mission or adv entry,
 * sorts them by Order, stores them all on the model and shows only the viewable ones. Clicking a
 * quest calls ReadArchive, and clicking the unit plays a voice with lip sync. After a successful
 * ADV clear API call the subscriptions are reset and Open runs again, so the flags follow the new
 * archive state.
 */
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;
using Jallalio.Home.QuestSelect.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using MasterTable = Jallalio.Master;

namespace Jallalio.Home.ScenarioArchive
{
    public class CharacterScenarioCharacterSelectPage : ScenarioSelectPageBase
    {
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        /// <summary>
        /// Prepare casts this value to int and the scenario type value to CharacterScenarioType, so
        /// both keys must be present with those boxed types.
        /// </summary>
        public const string DATA_KEY_UNIT_ID = "unit_id";
        public const string DATA_KEY_SCENARIO_TYPE = "scenario_type";
        public const string DATA_KEY_CHAPTER_ID = "chapter_id";

        private CharacterQuestQuestSelectPageModel model;
        private CharacterQuestQuestSelectPageView view;
        /// <summary>
        /// Handle of the current unit voice; each unit click replaces it, and it is stopped once
        /// playback ends.
        /// </summary>
        private CriAtomExPlayback unitTalkPlayBack;

        private CompositeDisposable pageDisposables;

        /// <summary>
        /// Set in Prepare; it chooses which branch Open builds and is saved into the back stack.
        /// </summary>
        private CharacterScenarioType type;

        override public PageType PageType
        {
            get { return PageType.ScenarioArchiveCharacterQuestSelect; }
        }

        override public BGMType BGMType
        {
            get { return BGMType.Base; }
        }

        override public BGType BGType
        {
            get { return BGType.Archive; }
        }

        override public IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Clears the previous page's subscriptions and model before new ones are made.
            Dispose();
            pageDisposables = new CompositeDisposable();
            model = new CharacterQuestQuestSelectPageModel();
            model.UnitId = (int)data[DATA_KEY_UNIT_ID];
            type = (CharacterScenarioType)data[DATA_KEY_SCENARIO_TYPE];

            if (view == null)
            {
                view = CharacterQuestQuestSelectPageView.Create();
                // The view is created hidden so that nothing shows before Open fills it.
                view.SetActive(false);
            }

            var prepareUnit = view.LoadUnit(model.UnitId);
            // Loads the cue sheet for the character's voice that OnClickUnit plays, so a click
            // does not wait on a download.
            var prepareSound = SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect(3, model.mUnit.character_id))
                                                    .AsSingleUnitObservable();
            var prepareOther = Observable.ReturnUnit();

            // Zip emits once all four sources have emitted, and the result is reduced to one Unit.
            return Observable.Zip(
                base.Prepare(data),
                prepareUnit,
                prepareOther,
                prepareSound
                ).Select(_ =>
                {
                    return Unit.Default;
                });
        }

        override public void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_character_story"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            view.SetActive(true);

            var unit = MasterTable.Unit.Get(model.UnitId);
            view.SetName(unit.Name, unit.nickname);
            var character = MasterTable.Character.Get(unit.character_id);
            view.SetDivision(character.division_id);

            var dtos = new List<CharacterQuestDTO>();

            if (type == CharacterScenarioType.Quest)
            {
                var mCharacterQuestMissions = MasterTable.CharacterquestMission.GetsByUnitId(model.UnitId);
                
                mCharacterQuestMissions.ForEach(mCharacterQuestMission =>
                {
                    var questId = mCharacterQuestMission.quest_id;
                    // In the Quest branch an archived quest counts as clear, complete, released
                    // and viewable. It is new when archived but unread: an archived quest with
                    // ReadFlag false shows with IsNew true.
                    var isComplete = LocalUser.Instance.UserArchive.Contains(questId);
                    var isClear = isComplete;
                    // Stars are always three false values in both branches.
                    var stars = new bool[3];
                    var isRelease = LocalUser.Instance.UserArchive.Contains(questId);
                    var isView = isComplete;
                    var isNew = isComplete
                        && !LocalUser.Instance.UserArchive.Find(questId).ReadFlag;
                    var unreleasedReason = string.Empty;
                    var storyTitle = mCharacterQuestMission.title;
                    var difficulty = mCharacterQuestMission.difficulty;
                    var questNum = mCharacterQuestMission.quest_num;
                    var order = mCharacterQuestMission.order;

                    var dto = new CharacterQuestDTO
                    {
                        QuestId = questId,
                        IsNew = isNew,
                        IsClear = isClear,
                        IsComplete = isComplete,
                        Stars = stars,
                        IsRelease = isRelease,
                        IsView = isView,
                        UnreleasedReason = unreleasedReason,
                        StoryTitle = storyTitle,
                        Difficulty = difficulty,
                        QuestNum = questNum,
                        Order = order
                    };
                    dtos.Add(dto);
                });
                dtos = dtos.OrderBy(d => d.Order).ToList();
            }
            else if (type == CharacterScenarioType.Friendly)
            {
                var friendlies = MasterTable.CharacterFriendly.GetByCharacter(character.character_id);
                // Only friendlies that have adv data contribute; each one's dictionary values
                // become adv entries.
                var friendlyAdvs = friendlies
                    .Where(friendly => MasterTable.CharacterFriendlyAdv.Get(friendly.friendly_id) != null)
                    .SelectMany(friendly => MasterTable.CharacterFriendlyAdv.Get(friendly.friendly_id)
                    .Select(kvp => kvp.Value));
                friendlyAdvs.ForEach(adv =>
                {
                    var questId = adv.quest_id;
                    bool isClear = false;
                    var archiveModel = LocalUser.Instance.UserArchive.Find(questId);
                    // Here complete means archived and read, and isNew is simply its negation.
                    // Unarchived quests also get IsNew true, but their isView is false, so they
                    // are never shown.
                    var isComplete = archiveModel != null && archiveModel.ReadFlag;
                    var stars = new bool[3];
                    var isRelease = LocalUser.Instance.UserArchive.Contains(questId);
                    var isView = isRelease;
                    var isNew = !isComplete;
                    var unreleasedReason = string.Empty;
                    var storyTitle = adv.title;
                    var difficulty = 0;
                    var questNum = 0;
                    // Friendly stories have no order field, so the list is sorted by ascending
                    // quest id.
                    var order = questId;

                    var dto = new CharacterQuestDTO
                    {
                        QuestId = questId,
                        IsNew = isNew,
                        IsClear = isComplete,
                        IsComplete = isClear,
                        Stars = stars,
                        IsRelease = isRelease,
                        IsView = isView,
                        UnreleasedReason = unreleasedReason,
                        StoryTitle = storyTitle,
                        Difficulty = difficulty,
                        QuestNum = questNum,
                        Order = order
                    };
                    dtos.Add(dto);
                });
                dtos = dtos.OrderBy(d => d.Order).ToList();
            }

            // The model keeps every DTO, including ones that are not viewable, while the list
            // shows only viewable ones.
            model.QuestModels = dtos.ToArray();
            view.questList.SetQuests(dtos.Where(q => q.IsView).Select(d => d as IQuestDTO), false);

            if (type == CharacterScenarioType.Quest)
            {
                // The quest number display on story buttons is turned on only for character quest
                // missions.
                view.questList.SetActiveStoryButtonQuestNumber(true);
            }

            view.questList.OnClickQuest
                       .Subscribe(id =>
                       {
                           ReadArchive(id);
                       }).AddTo(pageDisposables);
            view.OnClickUnit
                .Subscribe(_ =>
            {
                OnClickUnit();
            }).AddTo(pageDisposables);
        }

        private void OnClickUnit()
        {
            // Stops any voice still playing so that two voices never overlap.
            unitTalkPlayBack.Stop();

            view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);

            unitTalkPlayBack = SoundManager.Instance.PlayVoice(CueName.GetQuestSelect(3, model.mUnit.character_id));

            // Polls every frame until the playback status becomes Removed. Finally then clears the
            // lip sync and stops the handle. Because the subscription is in pageDisposables,
            // disposing the page also ends the polling and runs Finally.
            Observable.EveryUpdate()
                .Select(_ => unitTalkPlayBack)
                .Where(t => t.status == CriAtomExPlayback.Status.Removed)
                .Take(1)
                .Finally(() =>
                {
                    if (view != null)
                        view.standingUnit.SetLipSync(null);
                    unitTalkPlayBack.Stop();
                })
                .Subscribe()
                .AddTo(pageDisposables);
        }

        override protected void OnADVStart()
        {
            base.OnADVStart();

            // ADVを起動している間は見えなくしておく
            // ADVを終了する = バックするときはこのページのOpenメソッドを読んでくるので表示されることになる
            view.SetActive(false);
        }

        override protected void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();
            // Rebuilds the list so that flags such as IsNew and IsView reflect the archive after
            // the clear.
            ReloadPage();
        }

        private void ReloadPage()
        {
            // Resetting the subscriptions stops the second Open from subscribing the click
            // handlers twice. Open ignores its data argument and relies on model and type, which
            // stay set.
            pageDisposables.DisposeSafe();
            pageDisposables = new CompositeDisposable();
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_UNIT_ID, model.UnitId);
            Open(data);
        }

        override public void Close(PageType destination)
        {
            base.Close(destination);
            // The view stays alive for reuse; only the page state is released.
            view.SetActive(false);
            Dispose();
        }

        override public void RegisterToBackStack()
        {
            // Rebuilds the Prepare arguments from the current state, so back navigation prepares
            // the same unit and scenario type again.
            var dic = new Dictionary<string, object>();
            dic.Add(DATA_KEY_UNIT_ID, model.UnitId);
            dic.Add(DATA_KEY_SCENARIO_TYPE, type);
            BackManager.Register(PageType, dic);
        }

        override public void Dispose()
        {
            // Releases the base state, the subscriptions and the model; the next Prepare creates a
            // new model.
            base.Dispose();
            pageDisposables.DisposeSafe();
            model.DisposeSafe();
            model = null;
        }
    }
}
