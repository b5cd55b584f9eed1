/*
 * Shows the quests of one sub-quest chapter and builds that list from the player's progress.
 * Prepare must run before Open: it creates a fresh model from the navigation data, and Open reads
 * that model to set the header, build one DTO per mission and bind quest clicks into the shared
 * disposables. Close and the next Prepare both call Dispose, which drops the subscriptions and the
 * model but keeps the view object for reuse. After an ADV clear, ReloadPage runs Open again with
 * the stored ids so the flags are recomputed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Jallalio.Master;
using Jallalio.Home.QuestSelect.SubQuest.UI;

namespace Jallalio.Home.QuestSelect.SubQuest
{
    public class SubQuestQuestSelectPage : QuestSelectPageBase
    {
        public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
        public const string DATA_KEY_SUB_QUEST_ID = "sub_quest_id";
        public const string DATA_KEY_CHAPTER_ID = "chapter_id";
        public const string DATA_KEY_IS_NEW = "is_new";

        public override PageType PageType { get { return PageType.SubQuestQuestSelect; } }

        public override BGMType BGMType { get { return BGMType.Briefing; } }

        Model.SubQuestQuestSelectPageModel model;
        SubQuestQuestSelectPageView view;

        UniRx.CompositeDisposable disposables;

        public override System.IObservable<UniRx.Unit> Prepare(Dictionary<string, object> data)
        {
            Dispose();
            disposables = new UniRx.CompositeDisposable();
            model = new Model.SubQuestQuestSelectPageModel();

            // Both ids are required: a missing key makes the indexer throw, and a value that is
            // not an int fails the unboxing cast. The two optional flags below default to false
            // when their keys are absent.
            model.SubQuestId = (int)data[DATA_KEY_SUB_QUEST_ID];
            model.ChapterId = (int)data[DATA_KEY_CHAPTER_ID];

            if (data.ContainsKey(DATA_KEY_IS_NEW))
            {
                model.IsNew = (bool)data[DATA_KEY_IS_NEW];
            }
            else
            {
                model.IsNew = false;
            }

            if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE))
            {
                model.BackFromQuestScene = (bool)data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE];
            }
            else
            {
                model.BackFromQuestScene = false;
            }

            return base.Prepare(data);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            var chapter = SubquestChapter.Get(model.SubQuestId, model.ChapterId);
            CommonHeaderPresenter.Instance.SetTitle(chapter.chapter_name);

            // The back-stack entries are rebuilt only on the first open after returning from a
            // quest; ReloadPage clears the flag so a reload does not register them again.
            if (model.BackFromQuestScene)
            {
                OnBackFromQuestScene();
            }

            if (view == null)
            {
                view = SubQuestQuestSelectPageView.Create();
            }
            view.SetActive(true);

            view.SetActiveNew(model.IsNew);

            // This is read from the argument rather than the model, so every caller of Open,
            // ReloadPage included, must pass the chapter id.
            var chapterId = (int)data[DATA_KEY_CHAPTER_ID];

            var subquest = Subquest.Get(model.SubQuestId);
            view.SetSubStoryImage(subquest.banner_img);

            var missions = SubquestMission.Gets(model.SubQuestId, chapterId);

            var dtos = new List<Model.SubQuestDTO>();
            missions.ForEach(mSubquestMission =>
            {
                var questId = mSubquestMission.quest_id;

                var isComplete = UserQuestProgressHelper.IsCompleteQuest(questId);
                // A complete quest counts as cleared even when the clear check alone would say no.
                var isClear = isComplete || UserQuestProgressHelper.IsClearQuest(questId);
                var stars = UserQuestProgressHelper.GetQuestStar(questId);

                var isRelease = UserQuestProgressHelper.CheckIsRelease(questId);

                var mQuest = Master.Quest.Get(questId);
                // Single-clear quests stay visible only while viewable and not yet cleared, so a
                // cleared one is hidden. Any other quest is visible when released, and otherwise
                // only when the view check allows it.
                var isAlwaysView = mQuest.quest_type == (int)QuestType.SingleClear;
                bool isView;
                if (isAlwaysView)
                {
                    isView = UserQuestProgressHelper.CheckIsView(questId) && !isClear;
                }
                else
                {
                    isView = isRelease ? true : UserQuestProgressHelper.CheckIsView(questId);
                }

                // NEW marks a released quest the player has not accessed yet; the unreleased
                // reason is looked up only for locked quests and is empty otherwise.
                var isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);
                var unreleasedReason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(questId);

                var dto = new Model.SubQuestDTO()
                {
                    mSubquestMission = mSubquestMission,
                    QuestId = questId,
                    IsNew = isNew,
                    IsClear = isClear,
                    IsComplete = isComplete,
                    Stars = stars,
                    IsRelease = isRelease,
                    IsView = isView,
                    UnreleasedReason = unreleasedReason
                };

                dtos.Add(dto);
            });

            // Descending order puts the highest mission order first, e.g. orders 1, 2 and 3 are
            // listed as 3, 2, 1. Hidden quests stay in the model but are filtered out of the list.
            model.QuestDTOs = dtos.OrderByDescending(m => m.mSubquestMission.order).ToArray();

            view.questList.SetQuests(model.QuestDTOs.Where(d => d.IsView).Select(q => (QuestSelect.Model.IQuestDTO)q), false);

            // Each Open adds a new subscription, so anything that runs Open again must first
            // dispose the old ones, or a click would be handled twice.
            view.questList.OnClickQuest.Subscribe(id =>
            {
                OnClickQuest(id);
            }).AddTo(disposables);
        }

        protected override void OnADVStart()
        {
            base.OnADVStart();

            view.SetActive(false);
        }

        protected override void OnADVClearAPISuccessed()
        {
            base.OnADVClearAPISuccessed();

            // Reopens the page so the clear that was just recorded shows in each quest's flags.
            ReloadPage();
        }

        void ReloadPage()
        {
            if (disposables != null)
            {
                disposables.DisposeSafe();
            }
            disposables = new UniRx.CompositeDisposable();

            var argData = new Dictionary<string, object>();
            argData.Add(DATA_KEY_SUB_QUEST_ID, model.SubQuestId);
            argData.Add(DATA_KEY_CHAPTER_ID, model.ChapterId);
            argData.Add(DATA_KEY_IS_NEW, model.IsNew);
            model.BackFromQuestScene = false;
            Open(argData);
        }

        /// <summary>
        /// 帰還処理
        /// クエスト画面から戻った直後だけ
        /// </summary>
        void OnBackFromQuestScene()
        {
            // クエスト選択画面にそのまま戻るのはナシ！
            // かならずストーリー選択画面が上に来ること。
            BackManager.Register(PageType.Top, new Dictionary<string, object>());
            BackManager.Register(PageType.QuestSelectTop, new Dictionary<string, object>());
            // The story and chapter select entries both carry the sub-quest id. The story select
            // page reads that same key string to center the current story.
            BackManager.Register(PageType.SubQuestStorySelect, new Dictionary<string, object>() { { DATA_KEY_SUB_QUEST_ID, model.SubQuestId } });
            BackManager.Register(PageType.SubQuestChapterSelect, new Dictionary<string, object>() { { DATA_KEY_SUB_QUEST_ID, model.SubQuestId } });
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            // The view is only hidden, not destroyed, so the next Open reuses it.
            if (view != null)
            {
                view.SetActive(false);
            }

            Dispose();
        }

        /// <summary>
        /// バックスタックに自分自身の情報を登録する
        /// </summary>
        public override void RegisterToBackStack()
        {
            // The return-from-quest flag is not stored, so coming back through the back stack
            // opens the page without registering the quest-return entries again.
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_SUB_QUEST_ID, model.SubQuestId);
            data.Add(DATA_KEY_CHAPTER_ID, model.ChapterId);
            data.Add(DATA_KEY_IS_NEW, model.IsNew);

            BackManager.Register(PageType.SubQuestQuestSelect, data);
        }

        public override void Dispose()
        {
            disposables.DisposeSafe();

            model.DisposeSafe();
            model = null;
        }
    }
}
