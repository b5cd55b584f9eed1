/*
 * Builds the unit selection page for one character's quests. Open reads the character id from the
 * page data and fills the header and character display. It then turns each in-period chapter of
 * that character into a UnitQuestGroupDTO with release, NEW and clear flags. The visible DTOs are
 * stored in the model and passed to the view, and the view's click stream then leads to the quest
 * select page. Subscriptions live in one CompositeDisposable that is disposed on Close and
 * replaced on every Open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Jallalio;
using Jallalio.Master;
using Jallalio.Home.ScenarioArchive;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.CharacterQuest {
    
    
    /// <summary>
    /// キャラクター期間限定クエスト選択：ユニット選択
    /// </summary>
    public class CharacterQuestUnitSelectPage : PageBase, IDisposable {
        /// <summary>
        /// Key under which Open expects an int character id; a missing key or a non-int value makes
        /// the lookup or cast in Open throw.
        /// </summary>
        public const string DATA_KEY_CHARACTER_ID = "character_id";

        private CharacterQuestUnitSelectPageView view;

        private CharacterQuestUnitSelectPageModel model;

        private CompositeDisposable disposables;

        private Dictionary<string, object> data;

        public override PageType PageType => PageType.CharacterQuestUnitSelect;

        public override BGMType BGMType => BGMType.Briefing;

        public override void Open(Dictionary<string, object> data) {
            this.data = data;
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_character_story"));

            // Disposes the subscriptions from a previous Open before the container is replaced, so
            // a reopened page never has two click handlers navigating at once.
            Dispose();
            this.disposables = new CompositeDisposable();

            // Model and view are created once and reused by later Opens; only their contents are
            // refreshed.
            if (this.model == null) {
                this.model = new CharacterQuestUnitSelectPageModel();
            }

            if (this.view == null) {
                this.view = CharacterQuestUnitSelectPageView.Create();
            }

            this.view.SetActive(true);

            // データ取得
            int characterId = (int)data[DATA_KEY_CHARACTER_ID];

            Character mCharacter = Master.Character.Get(characterId);

            view.SetCharacter(characterId);
            view.namePlate.SetName(mCharacter.name, mCharacter.code_name);
            view.SetDivision(mCharacter.division_id);

            IEnumerable<CharacterquestChapter> mCharacterQuestChapters = CharacterquestChapter.GetsByCharacterId(characterId);
            List<CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO> dtos = new List<CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO>();
            mCharacterQuestChapters.Where((m) => m.start_at.IsWithInPeriod(m.end_at)).ForEach((mCharacterQuestChapter) => {
                // The flags chain together. A unit is shown and released only if the player owns
                // it and it has at least one mission quest. NEW also needs some quest that is
                // uncleared, released and not yet accessed. questIds stays a deferred query, so
                // each check runs GetsByUnitId again.
                int unitId = mCharacterQuestChapter.unit_id;

                // プレイヤーの手持ち
                bool isUserHaveUnit = LocalUser.Instance.IsHaveUnit(unitId);

                // 開放クエストリスト
                IEnumerable<int> questIds = CharacterquestMission.GetsByUnitId(unitId).Select((q) => q.quest_id);

                // 括りに表示する
                bool isView = isUserHaveUnit && questIds.Any();

                // 開放
                bool isRelease = isView;

                // 「NEW」が付与される
                bool isNew = isRelease && questIds
                    .Where((q) => !UserQuestProgressHelper.IsClearQuest(q))
                    .Where(UserQuestProgressHelper.CheckIsRelease)
                    .Where((q) => !UserQuestProgressHelper.IsAccessedQuest(q))
                    .Any();

                // 全クリ
                var _isComplete = UserQuestProgressHelper.IsCompleteQuests(questIds);

                // クリア状態
                var isClear = _isComplete || UserQuestProgressHelper.IsClearQuests(questIds);

                var dto = new CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO() {
                    UnitId = unitId,
                    IsRelease = isRelease,
                    IsView = isView,
                    IsNew = isNew,
                    IsClear = isClear,
                    IsComplete = _isComplete
                };
                dtos.Add(dto);
            });


            // Hidden units are dropped and the rest are ordered by UnitId, so units 30 and 12
            // appear as 12 then 30. ToDictionary throws if two in-period chapters share a unit id.
            this.model.UnitQuests = dtos.Where((d) => d.IsView).OrderBy((d) => d.UnitId).ToDictionary((d) => d.UnitId, (d) => d);
            this.view.SetUnitQuests(this.model.UnitQuests.Values.ToArray());
            // OnClick is only built by SetUnitQuests, so this subscription must come after that
            // call; otherwise the getter logs an error and returns null.
            this.view.OnClick.Subscribe((unitId) => {
                var dic = new Dictionary<string, object>() {
                    { "unit_id", unitId }
                };
                HomePresenter.Instance.ChangePage(PageType.CharacterQuestQuestSelect, dic);
            }).AddTo(this.disposables);
        }

        public override void Close(PageType destination) {
            base.Close(destination);

            if (this.view != null) {
                this.view.SetActive(false);
            }

            this.Dispose();
        }

        /// <summary>
        /// Registers the same data, so going back reopens this page for the same character.
        /// </summary>
        public override void RegisterToBackStack() {
            BackManager.Register(PageType, data);
        }

        /// <summary>
        /// 購読の破棄
        /// </summary>
        public void Dispose() {
            // The container is disposed but not cleared, so Open always creates a fresh one
            // instead of reusing it.
            if (this.disposables != null) {
                this.disposables.Dispose();
            }
        }
    }
}
