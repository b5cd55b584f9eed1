/*
 * Runs the expedition selection screen, which moves data from the spy list API into a model and
 * then into a view. Prepare fetches the list and fills the model, and Open then applies the
 * selected index and builds the view. Initialize wires every live subscription into one shared
 * CompositeDisposable. Clear tears those subscriptions down and recreates that container together
 * with the daily reload flag, which the next Initialize subscribes to afresh. A countdown to local
 * midnight sets that flag, which forces an API refetch and view rebuild once the accordion menu is
 * closed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Spy;
using Spy.Spy;
using Jallalio;
using Jallalio.UI;
using Jallalio.Networking;
using Spy.Common;
using Jallalio.Model;
using Jallalio.Utility;
using System.Linq;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionSelectPage : PageBase, IDisposable
    {
        public static string DATA_KEY_INDEX = "index";

        private CompositeDisposable disposable = new CompositeDisposable();

        private ExpeditionModel model;
        private ExpeditionSelectView view;

        /// <summary>
        /// Set to true when the midnight countdown reaches zero. Clear replaces it with a fresh
        /// false instance, so each Initialize pass watches its own flag.
        /// </summary>
        private BoolReactiveProperty isForceReloadDaily = new BoolReactiveProperty(false);

        public override PageType PageType { get { return PageType.ExpeditionSelect; } }

        public override BGMType BGMType { get { return BGMType.Base; } }

        public override BGType BGType { get { return BGType.Expedition; } }

        public override void Open(Dictionary<string, object> data)
        {
            // The data must hold a boxed int under DATA_KEY_INDEX. A missing key or a wrong type
            // is caught, and the page then returns without showing the header or the view.
            int index = 0;

            try
            {
                index = (int)data[DATA_KEY_INDEX];
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("error : " + e.Message);

                return;
            }

            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("expedition_list_title"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            model.SelectIndex = index;
            UpdateView();
        }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Zip emits only after both the base preparation and the list fetch have emitted, so
            // the model exists before Open runs UpdateView.
            return Observable.Zip(
                    base.Prepare(data),
                    CallAPIGetList((response) => UpdateModel(response))
                )
                .Select(_ => Unit.Default);
        }

        public override void Close(PageType destination)
        {
            // Clearing first drops the page's subscriptions, including the midnight timer, before
            // the page leaves.
            Clear();

            base.Close(destination);

            // Only a move to the unit list stores a back entry carrying the selected index. Going
            // back then calls Open with the same index.
            if (destination == PageType.ExpeditionUnitList)
            {
                var prevData = new Dictionary<string, object>();
                prevData.Add(DATA_KEY_INDEX, model.SelectIndex);

                BackManager.Register(PageType.ExpeditionSelect, prevData);
            }

            view.Hide();
        }

        /// <summary>
        /// RegisterはClose内で行うので何もしません
        /// </summary>
        public override void RegisterToBackStack() { }



        #region private

        protected void Initialize()
        {
            view.SetView(model);

            model.SpyPlayingList.ForEach(spyModel =>
            {
                // Slots in the Empty state get no panel binding. Any other spy must have a panel
                // whose user_spy_id matches, or First throws InvalidOperationException.
                if (spyModel.State.Value == PlayingState.Empty) return;

                int id = spyModel.UserSpyID;
                var matchPanels = view.contents.Where(c => c.user_spy_id == id);
                var content = matchPanels.First();

                spyModel.State.Subscribe(state =>
                {
                    content.SetState(state);
                }).AddTo(disposable);
            });

            var selectedSpyTypeStream =
                view.OnStart
                    .Subscribe(tuple =>
                    {
                        int index = tuple.Item1;
                        int spyID = tuple.Item2;

                        var nextData = new Dictionary<string, object>();
                        // The tuple's Item2 is passed on as the user spy ID, and the index sent is
                        // the model's, not the tuple's Item1.
                        nextData.Add("selected_index", model.SelectIndex);
                        nextData.Add("selected_user_spy_id", spyID);

                        HomePresenter.Instance.ChangePage(PageType.ExpeditionUnitList, nextData);
                    })
                    .AddTo(disposable);

            // Defer recomputes the remaining time at each subscription, so a rebuilt page counts
            // from its own start. For example, at 23:00:00 the timer starts at 3600 seconds until
            // the next 00:00.
            var remainSecStream =
                Observable.Defer(() =>
                        {
                            var now = TimeEx.NowDateTime();
                            var tomorrow = TimeEx.NowDateTime().Date.AddDays(1);

                            var nowOffset = new DateTimeOffset(now);
                            var tomorrowOffset = new DateTimeOffset(tomorrow);

                            var nowUnixTime = nowOffset.ToUnixTimeSeconds();
                            var nextUnixTime = tomorrowOffset.ToUnixTimeSeconds();

                            return TimeEx.CreateTimer((int)(nextUnixTime - nowUnixTime));
                        }
                    );

            remainSecStream
                .Subscribe(remain =>
                {
                    view.SetTimer(remain);

                    if (remain == 0)
                    {
                        isForceReloadDaily.Value = true;
                    }
                })
                .AddTo(disposable);

            // A reload waits while the accordion menu is open and fires as soon as it closes with
            // the flag still set.
            Observable
                .CombineLatest(
                    isForceReloadDaily,
                    AccordionMenuPresenter.Instance.IsOpen,
                    (isForce, isOpen) => new { isForce = isForce, isOpen = isOpen }
                )
                .Where(a => a.isForce && !a.isOpen)
                .Subscribe(_ =>
                {
                    ForceReload(ExpeditionUtility.UPDATE_MESSAGE);
                })
                .AddTo(disposable);

            LocalUser.Instance.UserSubscription.ResetTimer();
            var isCurrentEffect = LocalUser.Instance.UserSubscription.IsEffect.Value;
            LocalUser.Instance.UserSubscription.IsEffect
                .Subscribe(flag => {
                    view.SubscriptionTermUI.gameObject.SetActive(flag);
                })
                .AddTo(disposable);

            LocalUser.Instance.UserSubscription.RemainSecond
                .Subscribe(remainSec => {
                    view.SubscriptionTermUI.SetDate(remainSec);
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// The model is built on first use and refreshed in place afterward. It takes nothing from
        /// the response directly, since CallAPIGetList has already pushed the lists into LocalUser.
        /// </summary>
        private void UpdateModel(ResponseGetList res)
        {
            var spyList = res.TUserSpyList;
            var spyPlayingList = res.TUserSpyPlayingList;

            if (model == null)
            {
                model = new ExpeditionModel();
            }
            else
            {
                model.Update();
            }
        }

        private void UpdateView()
        {
            if (view == null)
            {
                view = ExpeditionSelectView.Create();
            }

            // Initialize adds its subscriptions to the current disposable, so callers run Clear
            // before a repeat UpdateView to avoid duplicate bindings.
            Initialize();
            view.Show();
        }

        public IObservable<Unit> CallAPIGetList(Action<ResponseGetList> onComplete)
        {
            // The loading indicator appears when this method is called, not when the returned
            // observable is subscribed. It is hidden only once a response arrives.
            Loading.Instance.Show(LoadingType.Mini);

            return Observable.Create<Unit>(observer =>
                API.SpyGetList()
                    .Take(1)
                    .Subscribe(res =>
                    {
                        Loading.Instance.Hide();

                        LocalUser.Instance.Update(res.Response.TUserSpyList,
                            res.Response.TUserSpyPlayingList);
                        LocalUser.Instance.UpdateSpyToday(res.Response.TodayWork.CurrentCount,
                            res.Response.TodayWork.MaxCount);

                        onComplete?.Invoke(res.Response);

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    })
                    .AddTo(disposable)
            );
        }

        private void ForceReload(string message)
        {
            // Clear also disposes the subscription that triggered this reload, so the flag fires
            // at most once per Initialize pass. The fetch below attaches to the new container.
            Clear();

            CallAPIGetList((res) => UpdateModel(res))
            .Subscribe(_ =>
            {
                UpdateView();
                UICreator.OpenSimplePopup(message);
            })
            .AddTo(disposable);
        }

        private void Clear()
        {
            Dispose();
            disposable = new CompositeDisposable();
            isForceReloadDaily = new BoolReactiveProperty(false);
        }

        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

            // The flag is disposed but not nulled. Clear replaces it right after.
            if (isForceReloadDaily == null) return;
            isForceReloadDaily.Dispose();
        }
        #endregion
    }
}
