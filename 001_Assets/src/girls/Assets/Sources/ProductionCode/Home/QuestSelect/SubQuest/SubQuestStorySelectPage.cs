/*
 * Lets the player pick a sub-quest story from a scrolling list and then moves on to that story's
 * chapter select page. Prepare creates the view hidden and preloads a few banner images. Open then
 * rebuilds the model from master data and progress, wires two click handlers on the same stream,
 * and can center a story named in the arguments. Close disposes and destroys the view, so every
 * visit after a close creates it anew.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Jallalio.Master;
using Jallalio.Home.QuestSelect.SubQuest.UI;

namespace Jallalio.Home.QuestSelect.SubQuest
{
    public class SubQuestStorySelectPage : PageBase, IDisposable
    {
        public const string DATA_KEY_CENTER_SUB_QUEST_ID = "sub_quest_id";

        public override PageType PageType { get { return PageType.SubQuestStorySelect; } }

        public override BGMType BGMType { get { return BGMType.Briefing; } }

        Model.SubQuestStorySelectPageModel model;
        SubQuestStorySelectPageView view;

        CompositeDisposable disposables;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            if (view == null)
            {
                view = SubQuestStorySelectPageView.Create();
            }
            view.SetActive(false);

            var storiesInOrder = Subquest.GetAll().OrderBy(m => m.order);
            // Picks the first two stories by order plus the last one, and Distinct drops repeats.
            // For example, orders A, B, C, D give A, B, D, while a single story A gives just A.
            var storyDescriptions = storiesInOrder.Take(2).Concat(storiesInOrder.Reverse().Take(1)).Distinct();
            var srcPaths = storyDescriptions.Select(m => AssetPath.ToSubStoryImage(m.banner_img)).ToArray();

            IObservable<Unit> subStoryImageObservable = null;
            // With no stories there is nothing to load, so a unit observable that completes at
            // once is used instead, letting the zip below finish.
            if (srcPaths.Any())
            {
                subStoryImageObservable = ResourceLoader
                .LoadAssetBundles(srcPaths, view.gameObject, justCache: false)
                .Select(_ => Unit.Default);
            }
            else
            {
                subStoryImageObservable = Observable.ReturnUnit();
            }

            // The page counts as prepared only after both the base preparation and the banner load
            // have produced a value, merged into one unit.
            return Observable.Zip(new[]
            {
                base.Prepare(data),
                subStoryImageObservable
            })
            .AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_side_story"));

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.SubQuestStorySelectPage);

            // Open relies on Prepare having created the view; earlier subscriptions and the model
            // are dropped here before new ones are made.
            Dispose();
            disposables = new CompositeDisposable();
            model = new Model.SubQuestStorySelectPageModel();

            view.SetActive(true);

            var subquests = Subquest.GetAll();

            var dtos = new List<Model.SubQuestStoryDTO>();

            subquests.ForEach(mSubQuest =>
            {
                var subQuestId = mSubQuest.sub_quest_id;
                var questIds = SubquestMission.Gets(subQuestId).Select(m => m.quest_id);

                // A story is listed when any of its mission quests is viewable, and IsRelease gets
                // the same value, so every listed story can be entered.
                var isView = questIds.Any(UserQuestProgressHelper.CheckIsView);

                // 未クリアのクエストがあり、そのクエストが遊べる状態で、さらにまだ遊んだことがなければ「NEW!」を出す
                var isNew = questIds
                    .Where(q => !UserQuestProgressHelper.IsClearQuest(q))
                    .Where(UserQuestProgressHelper.CheckIsRelease)
                    .Any(q => !UserQuestProgressHelper.IsAccessedQuest(q));

                var dto = new Model.SubQuestStoryDTO()
                {
                    SubQuestId = subQuestId,
                    IsView = isView,
                    IsRelease = isView,
                    IsNew = isNew,
                    mSubQuest = mSubQuest
                };

                dtos.Add(dto);
            });

            // Stories are sorted by ascending order, unlike the quest page, and only viewable ones
            // reach the view.
            model.SubQuests = dtos.OrderBy(d => d.mSubQuest.order).ToArray();

            view.SetData(model.SubQuests.Where(s => s.IsView).ToArray());

            // Tapping an item other than the centered one only scrolls to it. ThrottleFirst keeps
            // the first tap in each 0.2 second window and drops the rest.
            view.OnClickStory
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Where(pair => pair.Item1 != null && view.CenterItem != null)
                .Where(pair => pair.Item1 != view.CenterItem.Item1 || pair.Item2 != view.CenterItem.Item2)
                .Subscribe(pair =>
                {
                    view.Scroll(pair.Item2);
                })
                .AddTo(disposables);

            // Tapping the item that is already centered, matching both parts of the pair, opens
            // the chapter select page for that story if it is released.
            view.OnClickStory
                .Where(pair => pair.Item1 != null && view.CenterItem != null)
                .Where(pair => pair.Item1 == view.CenterItem.Item1 && pair.Item2 == view.CenterItem.Item2)
                .Select(pair => pair.Item1)
                .Where(dto => dto.IsRelease)
                .Subscribe(dto =>
                {
                    var argData = new Dictionary<string, object>();
                    argData.Add(DATA_KEY_CENTER_SUB_QUEST_ID, dto.SubQuestId);
                    HomePresenter.Instance.ChangePage(PageType.SubQuestChapterSelect, argData);
                })
                .AddTo(disposables);

            if (data != null && data.ContainsKey(DATA_KEY_CENTER_SUB_QUEST_ID))
            {
                var centerSubQuestId = (int)data[DATA_KEY_CENTER_SUB_QUEST_ID];

                var targetDTO = model.SubQuests.FirstOrDefault(d => d.SubQuestId == centerSubQuestId);
                if (targetDTO != null)
                {
                    // The scroll waits for the next frame after SetData, and it joins the
                    // disposables, so a close before then cancels it. An id that matches nothing
                    // leaves the default position.
                    Observable.NextFrame()
                        .Subscribe(_ =>
                        {
                            view.Scroll(targetDTO, immediate: true);
                        })
                        .AddTo(disposables);
                }
            }
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            Dispose();

            if (view != null)
            {
                // The view is destroyed rather than hidden, so the next Prepare builds it and
                // loads it again.
                GameObject.Destroy(view.gameObject);
                view = null;
            }
        }

        /// <summary>
        /// バックスタックに自分自身の情報を登録する
        /// </summary>
        public override void RegisterToBackStack()
        {
            var argData = new Dictionary<string, object>();
            // This needs a centered item; saving its id lets a return to this page center the same
            // story.
            argData.Add(DATA_KEY_CENTER_SUB_QUEST_ID, view.CenterItem.Item1.SubQuestId);

            BackManager.Register(PageType, argData);
        }

        public void Dispose()
        {
            // Each part is null-checked and then nulled, so repeated calls, as from Open and then
            // Close, do nothing extra.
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
