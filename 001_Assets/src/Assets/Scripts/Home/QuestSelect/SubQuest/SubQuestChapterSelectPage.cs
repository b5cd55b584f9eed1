/*
 * Builds the chapter list for one sub-quest when the page opens and hands it to the view. Open
 * reads the sub-quest id from the page data and shows the sub-quest's banner and title. It then
 * derives each chapter's progress flags from the quests of its missions, sorts the chapters by
 * descending id and shows only the visible ones. A chapter click opens the quest-select page with
 * both ids. Close and every reopen call Dispose, which ends the click subscription and drops the
 * model, while the view object is kept and reused.
 */
using System.Collections.Generic;
using Jallalio.Home.QuestSelect.SubQuest.UI;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using UnityEngine;
using System;
using System.Linq;
using UniRx;

namespace Jallalio.Home.QuestSelect.SubQuest
{
    public class SubQuestChapterSelectPage : PageBase, IDisposable
    {
        public const string DATA_KEY_SUB_QUEST_ID = "sub_quest_id";

        private SubQuestChapterSelectPageModel model;
        private SubQuestChapterSelectPageView view;
        private Dictionary<string, object> data;
        private CompositeDisposable disposables;


        public override PageType PageType
        {
            get
            {
                return Jallalio.Home.PageType.SubQuestChapterSelect;
            }
        }

        public override BGMType BGMType
        {
            get
            {
                return Jallalio.BGMType.Briefing;
            }
        }

        public override void Open(Dictionary<string, object> data)
        {
            // Kept so RegisterToBackStack can re-register the page with the same arguments.
            this.data = data;

            // Clears the subscription and model left by any earlier Open before new ones are made,
            // so a reopen does not leave an old click handler live.
            Dispose();

            disposables = new CompositeDisposable();
            model = new SubQuestChapterSelectPageModel();
            if (view == null)
            {
                view = SubQuestChapterSelectPageView.Create();
            }
            view.SetActive(true);

            // The data must hold a boxed int under this key: a missing key throws, and a value of
            // another type fails the cast.
            var subQuestId = (int)data[DATA_KEY_SUB_QUEST_ID];
            var mMasterSubQuest = Jallalio.Master.Subquest.Get(subQuestId);
             view.SetSubStoryImage(mMasterSubQuest.banner_img);

            // ヘッダー設定
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back
                          | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(mMasterSubQuest.title);

            // チャプターボタン作成
            var mMasterSubQuestChapters = Jallalio.Master.SubquestChapter.Gets(subQuestId);
            var chapterGroupDTOs = new List<ChapterGroupDTO>();
            mMasterSubQuestChapters.ForEach(mSubquestChapter =>
            {
                var chapterId = mSubquestChapter.chapter_id;
                var questIds = Jallalio.Master.SubquestMission.Gets(subQuestId, chapterId)
                                        .Select(m => m.quest_id);

                // 進捗設定
                var isRelease = questIds.Any(UserQuestProgressHelper.CheckIsRelease);
                var isView = isRelease;       // NOTE: 「完全に非表示」と「進行不可」はどちらもIsReleaseがfalseとなる。それ以外の違いはない。
                var isComplete = UserQuestProgressHelper.IsCompleteQuests(questIds);
                // Complete implies clear, so a complete chapter is marked clear even when the
                // clear check alone says otherwise.
                var isClear = isComplete || UserQuestProgressHelper.IsClearQuests(questIds);

                // New演出
                var isNew = isRelease && questIds.Where(q => !UserQuestProgressHelper.IsClearQuest(q))
                                                    .Where(UserQuestProgressHelper.CheckIsRelease)
                                                    .Any(q => !UserQuestProgressHelper.IsAccessedQuest(q));

                // IsNew, computed above, is true only for a released chapter that has a quest
                // which is released, not cleared and not yet accessed.
                var dto = new ChapterGroupDTO()
                {
                    SubQuestId = subQuestId,
                    ChapterId = chapterId,
                    IsView = isView,
                    IsRelease = isRelease,
                    IsNew = isNew,
                    IsClear = isClear,
                    IsComplete = isComplete
                };

                chapterGroupDTOs.Add(dto);
            });
            // Highest chapter id first: chapters 1, 2, 3 become 3, 2, 1, both in the model and on
            // screen.
            model.ChapterGroupDTOs = chapterGroupDTOs.OrderByDescending(d => d.ChapterId).ToArray();
            // Unreleased chapters stay in the model but get no button.
            view.SetChapters(model.ChapterGroupDTOs.Where(d => d.IsView).ToArray());

            // SetChapters builds OnClick, so this subscription must come after it or the view
            // returns null.
            view.OnClick
                .Subscribe(chapterId =>
                {
                    HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.SubQuestQuestSelect, new Dictionary<string, object>(){
                        { "chapter_id", chapterId },
                        { DATA_KEY_SUB_QUEST_ID, subQuestId }
                    }, true, false, false);
                }).AddTo(disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            // The base close runs first, then the subscriptions and model are released. The view
            // is only hidden, so the next Open reuses it.
            Dispose();
            if (view != null)
            {
                view.SetActive(false);
            }
        }

        public override void RegisterToBackStack()
        {
            BackManager.Register(Jallalio.Home.PageType.SubQuestChapterSelect, data);
        }



        /// <summary>
        /// Null checks and the resets to null make any call after the first do nothing.
        /// </summary>
        public void Dispose()
        {
            if (disposables != null)
            {
                disposables.Dispose();
                disposables = null;
            }
            if (model != null)
            {
                model.Dispose();
                model = null;
            }
        }
    }
}
