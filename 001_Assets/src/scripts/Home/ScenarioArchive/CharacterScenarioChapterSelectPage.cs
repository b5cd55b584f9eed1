/*
 * Builds the list of one character's story chapters for the scenario archive and opens the
 * matching quest-select archive page when an entry is clicked. Prepare only stores the page data
 * and finishes as soon as the base preparation does. Open reads the character id from that data
 * and builds one entry for each character quest chapter in its period, plus at most one entry for
 * friendly stories. It then passes only the viewable entries to the view. Subscriptions live in
 * one CompositeDisposable, which Open replaces and Close disposes. The stored data lets
 * RegisterToBackStack reopen the same character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MasterTable = Jallalio.Master;
using UniRx;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;

namespace Jallalio.Home.ScenarioArchive
{
    public class CharacterScenarioChapterSelectPage : PageBase, IDisposable
    {
        /// <summary>
        /// Open casts this value straight to int, so callers must supply a boxed int; a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        public const string DATA_KEY_CHARACTER_ID = "character_id";

        private CharacterQuestUnitSelectPageView view;
        private CharacterQuestUnitSelectPageModel model;
        private CompositeDisposable disposables;

        /// <summary>
        /// Kept from Prepare so that RegisterToBackStack registers the same arguments, and back
        /// navigation reopens the same character.
        /// </summary>
        private Dictionary<string, object> data;

        override public PageType PageType
        {
            get { return PageType.ScenarioArchiveCharacterChapterSelect; }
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
            this.data = data;

            // Emits one Unit at once, so the zip below depends only on the base preparation.
            var prepareCharacterScenarios = Observable.ReturnUnit();

            // Zip emits once both sources have emitted, and the result is collapsed to a single
            // Unit.
            return Observable.Zip(
                base.Prepare(data),
                prepareCharacterScenarios
            ).Select(_ =>
            {
                return Unit.Default;
            });
        }

        override public void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_character_story"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            // Disposing before creating a fresh set stops subscriptions from an earlier Open, such
            // as OnClickArchive, from stacking up and calling ChangePage twice per click.
            Dispose();
            disposables = new CompositeDisposable();
            // The model and view are created only once and are reused by later opens.
            if (model == null) model = new CharacterQuestUnitSelectPageModel();
            if (view == null) view = CharacterQuestUnitSelectPageView.Create();

            view.SetActive(true);

            var characterId = (int)data[DATA_KEY_CHARACTER_ID];
            var character = MasterTable.Character.Get(characterId);
            view.SetCharacter(characterId);
            view.namePlate.SetName(character.name, character.code_name);
            view.SetDivision(character.division_id);

            var mCharacterQuestChapters = MasterTable.CharacterquestChapter.GetsByCharacterId(characterId);
            var dtos = new List<CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO>();

            // Only chapters whose start_at to end_at window contains the current time get an
            // entry.
            mCharacterQuestChapters
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .ForEach(mCharacterQuestChapter =>
                {
                    var unitId = mCharacterQuestChapter.unit_id;
                    var isRelease = LocalUser.Instance.IsHaveUnit(unitId);
                    var missions = MasterTable.CharacterquestMission.GetsByUnitId(unitId).Select(mission => MasterTable.Quest.Get(mission.quest_id));
                    var questIds = missions.Select(q => q.quest_id); // QUESTテーブルを取得しなければ存在しないクエストが含まれるため、QUESTテーブルから再度IDを取得して揃えます
                    // A chapter is viewable only if the unit is owned and at least one of its
                    // quest_type 2 quests is archived. For example, an owned unit with no archived
                    // type 2 quest gets isView false, and the filter before SetUnitArchives drops
                    // it.
                    var isView = isRelease && missions.Where(quest => quest.quest_type == 2).Any(quest =>                                      // スペシャルが読むことが出来るか
                        LocalUser.Instance.UserArchive.Contains(quest.quest_id));
                    // Chapter entries are never marked new, and IsRelease and IsClear both mirror
                    // isView.
                    var isNew = false;
                    var isComplete = LocalUser.Instance.UserArchive.IsCompleteChapter(questIds.ToArray());
                    var isClear = isView;
                    var archivedate = new CharacterQuestUnitSelectPageModel.CharacterArchiveGroupDTO
                    {
                        ScenarioType = CharacterScenarioType.Quest,
                        UnitId = unitId,
                        IsRelease = isView,
                        IsView = isView,
                        IsNew = isNew,
                        IsClear = isClear,
                        IsComplete = isComplete
                    };
                    dtos.Add(archivedate);
                });

            // The friendly entry is added only when at least one of the character's friendlies has
            // adv data.
            bool existFriendly = false;
            var friendlies = MasterTable.CharacterFriendly.GetByCharacter(characterId);

            if (friendlies != null)
            {
                friendlies.ForEach(friendly =>
                {
                    var temp = MasterTable.CharacterFriendlyAdv.Get(friendly.friendly_id);
                    if (temp != null)
                        existFriendly = true;
                });
            }

            if (existFriendly)
            {
                var defaultUnitId = MasterTable.Character.Get(characterId).default_unit_id;
                // The friendly entry always uses chapter 1 and the character's default unit.
                var chapterId = 1;

                // Each friendly's adv dictionary values are flattened into quest ids and
                // deduplicated. Because the query is deferred, each Any and ToArray below runs the
                // master lookups again.
                var questIds = friendlies
                    .Select(friendly => MasterTable.CharacterFriendlyAdv.Get(friendly.friendly_id))
                    .Where(friendly => friendly != null)
                    .SelectMany(friendly => friendly.Select(kvp => kvp.Value))
                    .Select(adv => adv.quest_id)
                    .Distinct();

                // Released when any of the quests is archived. New when any archived quest is
                // unread: for quests {10, 11} with only 10 archived and ReadFlag false, both
                // isRelease and isNew are true.
                bool isRelease = questIds.Any(questId =>
                    LocalUser.Instance.UserArchive.Contains(questId));

                bool isView = isRelease;

                bool isNew = questIds.Any(questId =>
                           LocalUser.Instance.UserArchive.Contains(questId)
                        && !LocalUser.Instance.UserArchive.Find(questId).ReadFlag);

                bool isComplete = LocalUser.Instance.UserArchive.IsCompleteChapter(questIds.ToArray());

                var archiveDTO = new CharacterQuestUnitSelectPageModel.CharacterArchiveGroupDTO
                {
                    ScenarioType = CharacterScenarioType.Friendly,
                    UnitId = defaultUnitId,
                    CharacterId = characterId,
                    ChapterId = chapterId,
                    IsRelease = isRelease,
                    IsView = isView,
                    IsNew = isNew,
                    IsClear = isComplete,
                    IsComplete = isComplete,
                    TitleArchive1 = WordManager.GetWord("scenario_archive_title"),
                    TitleArchive2 = WordManager.GetWord("friendly_story_title")
                };
                dtos.Add(archiveDTO);
            }

            // The friendly entry sorts by its default unit id among the chapter entries, which are
            // sorted by unit id.
            view.SetUnitArchives(dtos.Where(d => d.IsView).OrderBy(d => d.UnitId).ToArray());

            // The tuple items become the scenario_type, unit_id and chapter_id keys of the next
            // page's data. That page casts these values to CharacterScenarioType and int.
            view.OnClickArchive
            .Subscribe(tuple =>
            {
                HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.ScenarioArchiveCharacterQuestSelect,
                new Dictionary<string, object>(){
                    {"scenario_type", tuple.Item1},
                    {"unit_id", tuple.Item2},
                    {"chapter_id", tuple.Item3}
                });
            }).AddTo(disposables);
        }

        override public void Close(PageType destination)
        {
            base.Close(destination);
            // The view is hidden rather than destroyed, so the next Open reuses it.
            if (view != null)
                view.SetActive(false);
            Dispose();
        }

        override public void RegisterToBackStack()
        {
            BackManager.Register(PageType, data);
        }

        public void Dispose()
        {
            // This can run more than once, because each Open replaces the disposed set with a new
            // one.
            if (disposables != null) disposables.Dispose();
        }
    }
}
