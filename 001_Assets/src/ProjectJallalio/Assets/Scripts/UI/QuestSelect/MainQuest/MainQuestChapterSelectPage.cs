/*
 * Drives the main-quest chapter list page. Prepare resets state, builds a fresh model, creates the
 * hidden view once and waits for the standing unit to load. Open works out progress flags for each
 * chapter, stores the visible chapters in the model, fills the view and sends a chapter click to
 * the quest select page with that chapter id. Close hides the view and disposes, which ends the
 * click subscription. Open relies on the model and disposables that Prepare creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.MainQuest.UI;
using Jallalio.Master;
using UniRx;

namespace Jallalio.Home.QuestSelect.MainQuest
{
    public class MainQuestChapterSelectPage : PageBase, IDisposable
    {
        public override PageType PageType
        {
            get { return PageType.MainQuestChapterSelect; }
        }

        public override BGMType BGMType
        {
            get
            {
                return BGMType.Briefing;
            }
        }

        private CompositeDisposable disposables;

        /// <summary>
        /// ビュー
        /// </summary>
        MainQuestChapterSelectPageView view;
        /// <summary>
        /// モデル
        /// </summary>
        MainQuestChapterSelectPageModel model;

        public override IObservable<UniRx.Unit> Prepare(Dictionary<string, object> data)
        {
            // Clears any model and subscriptions left from an earlier visit before new ones are
            // made.
            Dispose();

            disposables = new CompositeDisposable();

            model = new MainQuestChapterSelectPageModel();

            // The view is created once and kept across visits; only the model and subscriptions
            // are rebuilt.
            if (view == null)
            {
                view = MainQuestChapterSelectPageView.Create();
                view.SetActive(false);
            }

            // Preparation completes only after both the base preparation and the unit load have
            // emitted, collapsed into one Unit.
            return Observable.Zip(
                base.Prepare(data),
                view.LoadUnit(LocalUser.Instance.HomeUnitIdOne.Value)
            ).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_main_story"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.MainQuestChapterSelectPage, true);
           
            view.SetActive(true);

            var dtos = new List<MainQuestChapterSelectPageModel.ChapterGroupDTO>();

            MainquestChapter.GetAll()
                .ForEach(mMainQuestChapter =>
                {
                    int chapterId = mMainQuestChapter.chapter_id;

                    var questIds = MainquestMission.Gets(chapterId).Select(q => q.quest_id);
                    // A chapter is released when at least one of its quests is released, and only
                    // released chapters are shown.
                    bool isRelease = questIds.Any(UserQuestProgressHelper.CheckIsRelease);
                    bool isView = isRelease;
                    bool isComplete = UserQuestProgressHelper.IsCompleteQuests(questIds);
                    // A completed chapter counts as clear even if the clear check alone fails.
                    bool isClear = isComplete || UserQuestProgressHelper.IsClearQuests(questIds);
                    // True when a released chapter has a quest that is uncleared, released and not
                    // yet accessed. For example, quest A cleared plus quest B released but never
                    // opened gives true.
                    bool isNew = isRelease && questIds.Where(q => !UserQuestProgressHelper.IsClearQuest(q))
                        .Where(UserQuestProgressHelper.CheckIsRelease)
                        .Any(q => !UserQuestProgressHelper.IsAccessedQuest(q));

                    var dto = new MainQuestChapterSelectPageModel.ChapterGroupDTO
                    {
                        ChapterId = chapterId,
                        IsView = isView,
                        IsRelease = isRelease,
                        IsNew = isNew,
                        IsClear = isClear,
                        IsComplete = isComplete,
                    };

                    dtos.Add(dto);

                    // Runs for every cleared chapter each time the page opens, not just once per
                    // chapter.
                    if (isClear)
                    {
                        AppsflyerManager.Instance.TrackClearMainquestChapter(chapterId);
                    }
                });

            // Keeps visible chapters, highest id first: visible ids 1, 2, 3 become 3, 2, 1.
            model.ChapterGroupDTOs = dtos
                .Where(d => d.IsView)
                .OrderByDescending(d => d.ChapterId)
                .ToArray();

            view.SetChapters(model.ChapterGroupDTOs);
            // OnClick is only set by SetChapters, so this must come after it. The subscription
            // lives in disposables and ends on Close.
            view.OnClick
                .Subscribe(chapterId =>
                {
                    // クエスト選択ページへ
                    HomePresenter.Instance.ChangePage(
                        PageType.MainQuestQuestSelect,
                        new Dictionary<string, object>()
                        {
                            { "chapter_id", chapterId }
                        },
                        true);

                }).AddTo(disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            if (view != null)
            {
                view.SetActive(false);
            }
            Dispose();
        }

        /// <summary>
        /// Can be called repeatedly: each part is disposed once and then nulled, so later calls
        /// skip it.
        /// </summary>
        public void Dispose()
        {
            if (model != null)
            {
                model.Dispose();
                model = null;
            }
            if (disposables != null)
            {
                disposables.Dispose();
                disposables = null;
            }
        }
    }
}
