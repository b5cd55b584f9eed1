/*
 * Drives the achievement screen. Prepare sends the newest local update time to the list API and
 * stores the returned lists in LocalUser. Open, which expects Prepare to have finished, builds a
 * fresh model, reuses or creates the view, and wires UniRx subscriptions so that tab changes and
 * model updates refresh the list, the tab exclamation marks and the accordion mark. Claiming a
 * reward calls the receive API and shows a confirm view; after confirmation, a subject rebuilds
 * the model from LocalUser. A timer reloads the page after local midnight through Prepare and
 * Open, and Dispose, run at the start of Open and on Close, tears down the subscriptions and the
 * model.
 */
using Spy.Achievement;
using Jallalio.Home.Achievement.Model;
using Jallalio.Home.Achievement.UI;
using Jallalio.Networking;
using Jallalio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Jallalio.Home.Achievement
{
    public class AchievementPage : PageBase, IDisposable
    {
        /// <summary>戻る時に使用</summary>
        public const string DATA_KEY_CATEGORY = "category";

        private AchievementPageModel model = null;
        private AchievementPageView view = null;
        private AchievementTransitionPopup transitionPopup = null;

        private Jallalio.UI.CommonPopup dateChangePopup = null;

        /// <summary>
        /// Carries fresh user achievements into UpdateAchievementList after a reward claim. It is
        /// recreated on each Open because Dispose ends it.
        /// </summary>
        private Subject<IEnumerable<IUserAchievement>> onUpdateUserAchievementModel = null;
        /// <summary>
        /// pageDisposables holds Open's subscriptions. receiveDisposables holds only the current
        /// claim's API and confirm subscriptions, so a new claim can cancel the old one without
        /// touching the page.
        /// </summary>
        private CompositeDisposable pageDisposables = null;
        private CompositeDisposable receiveDisposables = null;

        /// <summary>
        /// Subscription of the pending Prepare-then-Open reload; each Reload replaces it.
        /// </summary>
        private IDisposable reloadDisposable = null;

        public override PageType PageType { get { return PageType.Achievement; } }
        public override BGType BGType { get { return BGType.User; } }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // The newest local update time goes to the list API. The Do step then merges the four
            // returned lists into LocalUser before anything downstream sees the response.
            var lastUpdatedAt = LocalUser.Instance.UserAchievementList.LastUpadatedAt();
            var apiStream = API.AchievementGetList(lastUpdatedAt)
                .Do(res =>
                {
                    LocalUser.Instance.Update(res.Response.TUserAchievementList);
                    LocalUser.Instance.Update(res.Response.TUserAchievementDailyList);
                    LocalUser.Instance.Update(res.Response.TUserAchievementWeeklyList);
                    LocalUser.Instance.Update(res.Response.UserConditionCountList);
                })
                .AsSingleUnitObservable();

            // Zip waits until both the base preparation and the API call have emitted, and the
            // pair collapses to a single Unit. An error from either one ends the stream with that
            // error.
            var stream =
                Observable.Zip(
                    base.Prepare(data),
                    apiStream
                )
                .Select(_ => Unit.Default);
            return stream;
        }

        public override void Open(Dictionary<string, object> data)
        {
            //ヘッダー、アコーディオン設定
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back |
                CommonHeaderPresenter.ElementFlag.Title |
                CommonHeaderPresenter.ElementFlag.Stamina |
                CommonHeaderPresenter.ElementFlag.Gold |
                CommonHeaderPresenter.ElementFlag.Crystal);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_achievement"));

            // Clears the subscriptions and model left from an earlier Open, so reopening or
            // reloading never stacks duplicate handlers. The subject and composite are recreated
            // right after, because disposed ones can't be reused.
            Dispose();
            pageDisposables = new CompositeDisposable();
            onUpdateUserAchievementModel = new Subject<IEnumerable<IUserAchievement>>();

            // Model
            model = new AchievementPageModel();

            // View
            if (view == null)
            {
                // The view is created once and kept across Close and Open; only its active state
                // toggles.
                view = AchievementPageView.Create();
            }
            view.SetActive(true);

            // 引数で表示するカテゴリー指定があったらそれをセットする。
            if (data != null && data.ContainsKey(DATA_KEY_CATEGORY))
            {
                // The value is expected as a boxed int, the way Reload and RegisterToBackStack
                // write it. Another boxed type, such as long, would throw InvalidCastException
                // here.
                var category = (CategoryType)(int)data[DATA_KEY_CATEGORY];
                // This is set before the CurrentTab subscriptions below. ReactiveProperty replays
                // its current value to each new subscriber, so the first tab and list render
                // already use this category.
                model.CurrentTab.Value = category;
            }

            // Modelにデータ登録。
            UpdateAchievementList(LocalUser.Instance.UserAchievementList.All);

            // 更新
            onUpdateUserAchievementModel
                .Subscribe(userAchievements => { UpdateAchievementList(userAchievements); })
                .AddTo(pageDisposables);

            // 表示カテゴリー更新
            model.CurrentTab
                .DistinctUntilChanged()
                .Subscribe(category =>
                {
                    view.UpdateTab(category);
                })
                .AddTo(pageDisposables);

            // List更新
            model.CurrentTab
                .DistinctUntilChanged()
                .Merge(
                    model.List.OnUpdate.Select(_ => model.CurrentTab.Value)
                )
                .Select(category => model.List.GetValidAchievements(category))
                .Subscribe(list =>
                {
                    // The list is fed by tab changes and by every model update, each mapped to the
                    // current tab and re-filtered. The first list arrives through CurrentTab's
                    // replayed value, because UpdateAchievementList ran before this subscription
                    // and OnUpdate does not replay.
                    view.SetData(list);
                })
                .AddTo(pageDisposables);

            // !マーク更新
            model.List.OnUpdate
                .StartWith(Unit.Default)
                .Subscribe(_ =>
                {
                    // StartWith makes this run once at subscription for the data already loaded,
                    // then again on each model update. A category gets a mark when any of its
                    // valid achievements is cleared but not yet received.
                    var existsActiveCategories = new List<CategoryType>();
                    foreach (CategoryType category in System.Enum.GetValues(typeof(CategoryType)))
                    {
                        // 「すべて」はここでは判定しない
                        if (category == CategoryType.All)
                        {
                            continue;
                        }

                        // カテゴリー別で可視化判定
                        var isActiveCategory = model.List.GetValidAchievements(category)
                            .Any(d => d.IsClear && !d.IsReceive);
                        if (isActiveCategory)
                        {
                            existsActiveCategories.Add(category);
                        }
                    }

                    // タブ別のエクスクラメーション更新
                    if (existsActiveCategories.Any())
                    {
                        // 「すべて」にエクスクラメーションを付与するためリストに追加。
                        existsActiveCategories.Add(CategoryType.All);
                    }
                    // All is added only when another category is marked, so it never shows a mark
                    // on its own. E.g. one claimable item in a single category marks that tab and
                    // All.
                    view.SetActiveExclamation(existsActiveCategories);

                    // アコーディオンメニューのエクスクラメーション更新
                    AccordionMenuPresenter.Instance.AchievementExclamation.Value = existsActiveCategories.Any();
                })
                .AddTo(pageDisposables);

            // 日付変更
            var nowDateTime = TimeEx.NowDateTime();
            var nextDateTime = nowDateTime.Date.AddDays(1).Date;
            // Seconds left until the next local midnight, truncated to whole seconds: at 23:59:30
            // this gives 30.
            var nextDateSec = (int)(nextDateTime - nowDateTime).TotalSeconds;
            // Only the first timer value at or below zero passes, so the date change fires at most
            // once per Open.
            var dateChangeStream = TimeEx.CreateTimer(nextDateSec)
                .Where(sec => sec <= 0)
                .Take(1);

            dateChangeStream
                .Subscribe(_ =>
                {
                    OnDateChange();
                })
                .AddTo(pageDisposables);

            // タブクリック
            view.OnClickTab
                .Subscribe(category =>
                {
                    // タブ更新
                    model.CurrentTab.Value = category;
                })
                .AddTo(pageDisposables);

            // 受け取りボタンクリック
            view.OnClickReceive
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .Subscribe(achievement => { ReceiveAchievement(achievement); })
                .AddTo(pageDisposables);

            // 詳細ボタンクリック
            view.OnClickDetail
                .Subscribe(achievement =>
                {
                    // The transition popup is built on first use and reused for later detail
                    // clicks.
                    if (transitionPopup == null)
                    {
                        transitionPopup = AchievementTransitionPopup.Create();
                    }
                    var msg = TransitionManager.GetTransitionMessage(
                        achievement.TransitionType,
                        achievement.TransitionValue);
                    // ポップアップにメッセージと、遷移先ボタンとクローズボタンの処理を設定する。
                    transitionPopup.SetData(msg,
                        () =>
                        {
                            // The popup closes before the page change. Null transition data leaves
                            // the user on this page with the popup closed.
                            PopupManager.CloseLatest();
                            var transitionData =
                                TransitionManager.GetTransitionData(achievement.TransitionType,
                                    achievement.TransitionValue, true);
                            if (transitionData != null)
                            {
                                HomePresenter.Instance.ChangePage(transitionData);
                            }
                        },
                        () => { PopupManager.CloseLatest(); });
                    PopupManager.Open(transitionPopup);
                })
                .AddTo(pageDisposables);
        }

        /// <summary>
        /// Model 更新メソッド。
        /// </summary>
        /// <param name="userAchievements"></param>
        private void UpdateAchievementList(IEnumerable<IUserAchievement> userAchievements)
        {
            // Wraps each user record, together with its achievement id, in a Model.Achievement.
            // The whole array goes to the list, whose Update replaces the previous contents and
            // fires OnUpdate, refreshing both the list and the marks.
            var modelAchievements = new List<Model.Achievement>();
            foreach (var userAchievement in userAchievements)
            {
                var a = new Model.Achievement(userAchievement.AchievementId, userAchievement);
                modelAchievements.Add(a);
            }
            model.List.Update(modelAchievements.ToArray());
        }

        /// <summary>
        /// アチーブ報酬受取メソッド
        /// </summary>
        private void ReceiveAchievement(Model.Achievement achievement)
        {
            // Clicks reach here after a 0.5 second ThrottleFirst, which drops repeat taps. The
            // claim itself runs as a coroutine on the shared MonoBehaviour.
            Action execReceive = () => { SharedMonoBehaviour.Instance.StartCoroutine(ReceiveAchievementCoroutine(achievement)); };

            // 報酬に武器があれば、所持武器数をチェック。
            var isContainsWeaponReward = achievement.Rewards.Any(r => r.resource_type == ResourceType.Weapon);
            if (isContainsWeaponReward)
            {
                // With a weapon reward, the claim is passed to the weapon-count check as its
                // callback instead of running directly. The return stops a second, immediate run.
                JudgeCondition.JudgeWeaponCountInHome(
                    execReceive,
                    null,
                    JudgeCondition.WeaponJudgeType.AndOver);
                return;
            }
            execReceive();
        }

        /// <summary>
        /// アチーブ報酬受取Coroutine
        /// </summary>
        private IEnumerator ReceiveAchievementCoroutine(Model.Achievement achievement)
        {
            // Disposing the previous claim's subscriptions cancels any of its pending API or
            // confirm waits before this claim starts.
            if (receiveDisposables != null)
            {
                receiveDisposables.Dispose();
            }
            receiveDisposables = new CompositeDisposable();

            var apiStream = Observable.Create<Unit>(observer =>
            {
                // The API subscription is both kept in receiveDisposables and returned from
                // Create, so disposing either one cancels it. The stream emits once, after the
                // resources and the three achievement lists are merged into LocalUser.
                return API.AchievementReceive(achievement.AchievementId).Subscribe(res =>
                {
                    // 所持情報更新
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                    LocalUser.Instance.Update(res.Response.TUserAchievementList);
                    LocalUser.Instance.Update(res.Response.TUserAchievementDailyList);
                    LocalUser.Instance.Update(res.Response.TUserAchievementWeeklyList);

                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(receiveDisposables);
            });
            Loading.Instance.Show(LoadingType.Mini);
            // Waits, with the mini loading indicator shown, until the API stream completes.
            yield return apiStream.ToYieldInstruction();
            Loading.Instance.Hide();

            // ヘッダー等非表示。
            var tmpHeaderElement = CommonHeaderPresenter.Instance.CurrentElement;
            // The current header elements were captured just before this, so the same set can be
            // restored once the confirm view is dismissed.
            CommonHeaderPresenter.Instance.Hide();
            AccordionMenuPresenter.Instance.SetActive(false);
            // リストスクロール禁止
            view.SetScrollable(false);

            // 確認画面開く。
            view.CancelConfirmView();

            // Any confirm view still open is cancelled before this achievement's view is set.
            view.SetConfirmView(achievement);

            var confirmStream = Observable.Create<Unit>(observer =>
            {
                // First takes only the first confirm click. That click restores the header,
                // accordion and scrolling and closes the confirm view before the stream completes.
                return view.OnClickConfirm
                    .Select(_ => Unit.Default)
                    .First()
                    .Subscribe(_ =>
                    {
                        // ヘッダー等表示。
                        CommonHeaderPresenter.Instance.Show(tmpHeaderElement);
                        AccordionMenuPresenter.Instance.SetActive(true);

                        // リストスクロール許可
                        view.SetScrollable(true);

                        // 確認View閉じる
                        view.CancelConfirmView();
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    })
                    .AddTo(receiveDisposables);
            });
            // Only after confirmation does the page rebuild its model from LocalUser, so the list
            // changes once the confirm view is gone.
            yield return confirmStream.ToYieldInstruction();

            // モデル更新。
            onUpdateUserAchievementModel.OnNext(LocalUser.Instance.UserAchievementList.All);
        }

        /// <summary>
        /// 日付変更
        /// </summary>
        private void OnDateChange()
        {
            // The date-change popup is created on first use and reused.
            if (dateChangePopup == null)
            {
                dateChangePopup = CommonPopup.Create();
            }

            dateChangePopup
                .SetData(
                    WordManager.GetWord("btn_confirm"),
                    WordManager.GetWord("achieve_msg_change_date"),
                    WordManager.GetWord("btn_ok"),
                    () =>
                    {
                        // The OK button closes every popup and reloads the page for the new day.
                        PopupManager.CloseAll();
                        Reload();
                    });

            PopupManager.Open(dateChangePopup);
        }

        private void Reload()
        {
            // Cancels a reload still in flight, then refetches with the current tab stored as an
            // int. It reopens with the same data, so the user stays on the tab they had.
            if (reloadDisposable != null)
            {
                reloadDisposable.Dispose();
            }
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_CATEGORY, (int)model.CurrentTab.Value);
            reloadDisposable = Prepare(data).Subscribe(_ => { Open(data); });
        }

        /// <summary>
        /// Dispose runs after base.Close. The view is only hidden, so the next Open reuses it.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            Dispose();
            view.SetActive(false);
        }

        public override void RegisterToBackStack()
        {
            // Records the current tab as an int, so navigating back reopens on it through Open's
            // category check.
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_CATEGORY, (int)model.CurrentTab.Value);
            BackManager.Register(PageType, data);
        }

        public void Dispose()
        {
            // Each member is null-checked because Dispose also runs at the start of the first
            // Open, before any of them are assigned.
            if (onUpdateUserAchievementModel != null)
            {
                onUpdateUserAchievementModel.Dispose();
            }
            if (pageDisposables != null)
            {
                pageDisposables.Dispose();
            }
            if (receiveDisposables != null)
            {
                receiveDisposables.Dispose();
            }
            if (reloadDisposable != null)
            {
                reloadDisposable.Dispose();
            }
            if (model != null)
            {
                model.Dispose();
            }
        }
    }
}
