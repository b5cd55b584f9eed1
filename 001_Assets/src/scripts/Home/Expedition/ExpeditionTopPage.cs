/*
 * Runs the expedition top page. Prepare fetches the spy list from the server, refreshes LocalUser
 * and builds or updates the model; Open then sets the header and tutorial and binds the model to
 * the view. Initialize wires each slot's timer and state, the select, stop, force-clear and clear
 * buttons, and a midnight timer that requests a forced reload. Each server action ends in a
 * reload: Clear disposes the shared CompositeDisposable and recreates both reactive flags, then
 * the model and view are refreshed and Initialize subscribes again. API callbacks are added to
 * that same disposable, so Clear or Close also cancels any pending ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy;
using Spy.Spy;
using Jallalio.Home.Expedition.UI;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using Unit = UniRx.Unit;

namespace Jallalio.Home.Expedition
{
    public class ExpeditionTopPage : PageBase, IDisposable
    {
        /// <summary>
        /// Holds every subscription made by Initialize, the popup handlers and the API calls. Clear
        /// disposes it and puts a fresh instance in its place; Dispose alone leaves it null.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        // NOTE: 時間切れの強制リフレッシュが必要か, Resultが開いているか
        private BoolReactiveProperty isForceReload = new BoolReactiveProperty(false);
        /// <summary>
        /// Clear replaces both flags with new instances. The CombineLatest built in Initialize
        /// watches the old ones until Initialize runs again, which UpdateView does after every
        /// Clear.
        /// </summary>
        private BoolReactiveProperty isResultOpen = new BoolReactiveProperty(false);

        // NOTE: 依存するModel
        private ExpeditionModel model;
        // NOTE: 依存するView
        private ExpeditionTopView view;
        /// <summary>
        /// Each page and popup below is created on first use and then reused for later openings.
        /// </summary>
        private ExpeditionResultOverlayPage resultPage;
        private ExpeditionConfirmStopPopup confirmStopPopup;
        private ConfirmConsumeCurrencyPopup confirmConsumeCurrencyPopup;
        private ResultConsumeCurrencyPopup resultConsumeCurrencyPopup;
        private CommonPopup commonPopup;
        private ReceivePopup receiveReplacePopup;

        public ExpeditionTopPage() : base()
        {
        }

        public override PageType PageType
        {
            get { return PageType.ExpeditionTop; }
        }
        public override BGMType BGMType
        {
            get { return BGMType.Base; }
        }
        public override BGType BGType
        {
            get { return BGType.Expedition; }
        }

        /// <summary>
        /// Prepare has already run UpdateModel by this point, so the model is available to
        /// UpdateView and Initialize.
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("expedition_title_view"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.ExpeditionTopPage, callReadAPI: true);
            UpdateView();
        }

        /// <summary>
        /// Zip emits once, when both the base preparation and the list fetch have emitted.
        /// CallAPIGetList runs UpdateModel before emitting, so the model is ready before Open.
        /// </summary>
        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            return Observable.Zip(
                     base.Prepare(data),
                     CallAPIGetList(UpdateModel)
                     ).Select(_ => Unit.Default);
        }

        /// <summary>
        /// Clear disposes every subscription, which stops the timers and drops pending API
        /// callbacks. The view and the cached popups are kept for the next Open.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
            Clear();
        }

        /// <summary>
        /// When expedition is locked, the locked popup opens with that message id and the
        /// transition is refused by returning false.
        /// </summary>
        public override IObservable<bool> IsTransition()
        {
            if (LockUnlock.IsUnlockExpedition())
            {
                return base.IsTransition();
            }
            else
            {
                LockUnlock.OpenLockedPopup(10100012);
                return Observable.Return(false);
            }
        }

        private void Initialize()
        {
            // Each enum value is a 1-based slot number. For example, value 1 maps to
            // SpyPlayingList element 0 and view.contents[0]. The list and the view must hold at
            // least as many entries as the enum has values, or ElementAt and the indexer throw.
            Array sSpyIndexs = Enum.GetValues(typeof(ExpeditionSpyIndex));
            // NOTE: Spyの初期化
            foreach (ExpeditionSpyIndex index in sSpyIndexs)
            {
                int ind = (int)index - 1;
                var spyModel = model.SpyPlayingList.ElementAt(ind);
                var contentUI = view.contents[ind];
                contentUI.SetIndex((int)index);
                // 派遣中・受取待ちのSpyの残り時間タイマー
                if (spyModel.State.Value == PlayingState.During ||
                    spyModel.State.Value == PlayingState.WaitReceive)
                {
                    // First throws if no offer has this UserSpyID, so every During or WaitReceive
                    // slot must have a matching offer in OfferList.
                    var offer = model.OfferList.First(o => o.UserSpyID == spyModel.UserSpyID);
                    contentUI.SetView(offer);
                    var unit = LocalUser.Instance.FindUnit(offer.UnitID);
                    var subUnit = LocalUser.Instance.FindUnit(offer.SubUnitID);
                    contentUI.SetUnit1(unit.UnitID, unit.DisplayRarity, unit.Style, unit.Level);
                    contentUI.SetUnit2(subUnit.UnitID, subUnit.DisplayRarity, subUnit.Style, subUnit.Level);
                    // The countdown is only subscribed for slots that are running or waiting when
                    // Initialize runs. Idle slots never get a timer binding until the next reload.
                    spyModel.RemainSecond
                         .Subscribe(time =>
                         {
                             contentUI.SetTimer(time);
                         }).AddTo(disposable);
                }
                // Spyの状態
                spyModel.State
                     .Subscribe(state =>
                     {
                         // A ReactiveProperty emits its current value on subscribe, so the slot
                         // view is set at once and again on each state change. Any state outside
                         // these three leaves the view unchanged.
                         switch (state)
                         {
                             case PlayingState.Nothing:
                                 contentUI.SetCanView();
                                 break;
                             case PlayingState.During:
                                 contentUI.SetDuringView();
                                 break;
                             case PlayingState.WaitReceive:
                                 contentUI.SetReceiveView();
                                 break;
                         }
                     }).AddTo(disposable);
                // ロックされているもの
                if (spyModel.SpyState == ExpeditionSpyState.HoldFlameNotUnlock)
                {
                    // This runs after the state subscription has already applied its initial view,
                    // so the lock view is set last for slots whose frame is not unlocked.
                    string message = ExpeditionUtility.GetLockMessage((ExpeditionSpyIndex)spyModel.Index);
                    contentUI.SetLockView(message);
                }
            }

            // NOTE: 選択したら選択ページへ遷移
            view.OnSelect
                 .Subscribe(index =>
                 {
                     TransitionToSelectPage(index);
                 })
                 .AddTo(disposable);

            // NOTE: 中止ボタンを押したら確認ポップアップを開く
            view.OnStop
                 .Subscribe(index =>
                 {
                     // The view reports the 1-based slot number, which is matched against each
                     // model's Index rather than used as a list position.
                     OpenConfirmStopPopup(model.SpyPlayingList.First(p => p.Index == index).UserSpyID);
                 })
                 .AddTo(disposable);

            // NOTE: 即時完了ボタンを押したらクリスタルの所持を判定する
            view.OnForceClear
                 .Subscribe(index =>
                 {
                     JudgeHaveCrystalForForceClear(model.SpyPlayingList.First(p => p.Index == index));
                 })
                 .AddTo(disposable);

            view.OnClear
                 .Subscribe(index =>
                 {
                     // NOTE: 完了ボタンを押したら結果を開く
                     OpenResult(model.SpyPlayingList.First(p => p.Index == index).UserSpyID);
                 })
                 .AddTo(disposable);

            // NOTE: リロード処理など
            var now = TimeEx.NowDateTime();
            // Gives midnight of the next day. The timer length is the seconds left until then,
            // e.g. at 22:00:00 it is 7200.
            var tomorrow = TimeEx.NowDateTime().Date.AddDays(1);
            DateTimeOffset nowDateTimeOffset = new DateTimeOffset(now);
            DateTimeOffset tomorrowDateTimeOffset = new DateTimeOffset(tomorrow);
            var unixSecondsNow = nowDateTimeOffset.ToUnixTimeSeconds();
            var unixSecondsTomorrow = tomorrowDateTimeOffset.ToUnixTimeSeconds();
            TimeEx.CreateTimer((int)(unixSecondsTomorrow - unixSecondsNow))
                 .Subscribe(remain =>
                 {
                     // Setting the flag only requests a reload. The CombineLatest below runs
                     // ForceReload once the flag is true and no accordion menu, result overlay or
                     // popup is open. For example, if a popup is showing at midnight, the reload
                     // waits until PopupManager.StackCount falls back to 0.
                     if (remain == 0)
                         isForceReload.Value = true;
                 }).AddTo(disposable);

            LocalUser.Instance.UserSubscription.IsEffect
                     .Subscribe(flag =>
                     {
                         // The subscription term UI is shown only while the subscription flag is
                         // true.
                         view.SubscriptionTermUI.gameObject.SetActive(flag);
                     }).AddTo(disposable);

            LocalUser.Instance.UserSubscription.RemainSecond
                     .Subscribe(remainSec =>
                     {
                         view.SubscriptionTermUI.SetDate(remainSec);
                     }).AddTo(disposable);

            // NOTE: 依存する値の更新処理
            isForceReload
                 .CombineLatest(
                     AccordionMenuPresenter.Instance.IsOpen,
                     isResultOpen,
                     PopupManager.StackCount,
                     (isForce, isAccordionOpen, isResultOpen, popupStackCount) => new { isForce, isAccordionOpen, isResultOpen, isPopupOpen = popupStackCount != 0 }
                 )
                 .Where(a => a.isForce && !a.isAccordionOpen && !a.isResultOpen && !a.isPopupOpen)
                 .Subscribe(_ => ForceReload())
                 .AddTo(disposable);
        }

        /// <summary>
        /// Creates the model on the first call and afterwards calls Update on the same instance. It
        /// is passed as CallAPIGetList's completion callback, so it runs after LocalUser has been
        /// refreshed from the response.
        /// </summary>
        private void UpdateModel()
        {
            if (model == null)
            {
                model = new ExpeditionModel();
            }
            else
            {
                model.Update();
            }
        }

        /// <summary>
        /// Initialize is called on every pass, so each call after the first must come after Clear,
        /// or every subscription would be doubled. Reload, ForceReload and Close followed by Open
        /// all meet this.
        /// </summary>
        private void UpdateView()
        {
            if (view == null)
            {
                view = ExpeditionTopView.Create();
            }
            view.SetView(model);

            Initialize();
            view.Show();
        }

        /// <summary>
        /// The 1-based slot number is passed to the select page under its index data key.
        /// </summary>
        private void TransitionToSelectPage(int index)
        {
            var page = HomePresenter.Instance;
            Dictionary<string, object> pageData = new Dictionary<string, object>();
            pageData.Add(ExpeditionSelectPage.DATA_KEY_INDEX, index);
            page.ChangePage(PageType.ExpeditionSelect, pageData);
        }

        private void JudgeHaveCrystalForForceClear(UserSpyPlayingModel playing)
        {
            // The crystal cost is derived from the seconds remaining at the moment of the tap. The
            // confirm popup opens only through JudgeHaveResource's onExecute path.
            int remainSecond = playing.RemainSecond.Value;
            var data = model.OfferList.First(offer => offer.UserSpyID == playing.UserSpyID);

            ResourcePair needResource = new ResourcePair(ResourceType.Crystal, 3, ExpeditionUtility.UseCrystal(remainSecond), 0);
            JudgeCondition.JudgeHaveResource(needResource,
                onExecute: () => OpenConfirmForceClearPopup(needResource, playing.Index, data),
                onFailed: null);
        }

        private void OpenConfirmStopPopup(int user_spy_id)
        {
            if (confirmStopPopup == null)
            {
                confirmStopPopup = ExpeditionConfirmStopPopup.Create();
            }

            // Each opening adds one Take(1) handler for each button, and each handler ends when
            // the other button fires, so a single answer is acted on once.
            confirmStopPopup.OnPositive
                            .TakeUntil(confirmStopPopup.OnNegative)
                            .Take(1)
                            .Subscribe(_ =>
                            {
                                Action onComplete = () =>
                                {
                                    // Runs from CallAPIStop after the server replies and before
                                    // the page reloads.
                                    OpenResultStopPopup();
                                };
                                CallAPIStop(user_spy_id, onComplete);
                            }).AddTo(disposable);

            confirmStopPopup.OnNegative
                            .TakeUntil(confirmStopPopup.OnPositive)
                            .Take(1)
                            .Subscribe(_ =>
                            {
                                PopupManager.CloseLatest();
                            }).AddTo(disposable);

            PopupManager.Open(confirmStopPopup);
        }

        private void OpenResultStopPopup()
        {
            if (commonPopup == null)
            {
                commonPopup = CommonPopup.Create();
            }

            // The confirm button closes every popup, including the stop confirmation still
            // underneath.
            commonPopup.SetData(
                title: Constants.BUTTON_CONFIRM,
                message: WordManager.GetWord("expedition_after_stop"),
                positive: Constants.BUTTON_CONFIRM,
                onPositive: PopupManager.CloseAll);

            PopupManager.Open(commonPopup);
        }

        // NOTE: 確認モーダル
        private void OpenConfirmForceClearPopup(ResourcePair needResource, int index, UserSpyModel dto)
        {
            if (confirmConsumeCurrencyPopup == null)
            {
                confirmConsumeCurrencyPopup = ConfirmConsumeCurrencyPopup.Create();
            }
            // Both totals come from the local value at opening time. For example, 100 crystals and
            // a cost of 30 show 100 then 70.
            int before = LocalUser.Instance.CrystalTotal.Value;
            int after = before - needResource.amount;
            confirmConsumeCurrencyPopup.SetData(
                resource: needResource,
                before: before,
                after: after,
                title: WordManager.GetWord("expedition_title_force_clear"),
                message1: string.Format(WordManager.GetWord("expedition_confirm_force_clear"), needResource.amount),
                message2: WordManager.GetWord("msg_confirm_common_1"),
                positive: WordManager.GetWord("expedition_btn_force_clear"),
                negative: Constants.BUTTON_CANCEL,
                onPositive: () =>
                {
                    // CallAPIForceClear invokes this before LocalUser.Update(TUserCrystal), so
                    // "before" is read from the local total as it was before that update. "after"
                    // is the amount the server returned.
                    Action<int> onComplete = crystal =>
                    {
                        OpenResultForceClearPopup(before: LocalUser.Instance.CrystalTotal.Value, after: crystal);
                    };
                    CallAPIForceClear(dto, onComplete);
                },
                onNegative: PopupManager.CloseLatest);
            PopupManager.Open(confirmConsumeCurrencyPopup);
        }

        // NOTE: 結果モーダル
        private void OpenResultForceClearPopup(int before, int after)
        {
            // Equal totals mean no crystals were spent, e.g. 100 and 100, so the already-cleared
            // message is shown instead of a before/after result.
            if (before == after)
            {
                OpenAlreadyClearPopup();
                return;
            }
            if (resultConsumeCurrencyPopup == null)
            {
                resultConsumeCurrencyPopup = ResultConsumeCurrencyPopup.Create();
            }
            // The resource amount is 0 because this popup only displays the before and after
            // totals.
            resultConsumeCurrencyPopup.SetData(
                resource: new ResourcePair(ResourceType.Crystal, 0, 0, 0),
                before: before,
                after: after,
                title: WordManager.GetWord("expedition_title_force_clear"),
                message1: WordManager.GetWord("expedition_after_force_clear"),
                message2: string.Empty,
                positive: Constants.BUTTON_CONFIRM,
                onPositive: PopupManager.CloseAll);
            PopupManager.Open(resultConsumeCurrencyPopup);
        }

        // NOTE: 結果モーダル
        private void OpenAlreadyClearPopup()
        {
            // commonPopup is shared with OpenResultStopPopup, and SetData overwrites whatever the
            // previous use set.
            if (commonPopup == null)
            {
                commonPopup = CommonPopup.Create();
            }

            commonPopup.SetData(
                title: ConstantWords.Confirm,
                message: WordManager.GetWord("expedition_already_clear"),
                positive: Constants.BUTTON_CONFIRM,
                onPositive: PopupManager.CloseAll
            );

            PopupManager.Open(commonPopup);
        }

        private void OpenReplacePopup(IEnumerable<ReceiveResource> replaceResources)
        {
            if (receiveReplacePopup == null)
            {
                receiveReplacePopup = ReceivePopup.Create();
                // This handler is added only when the popup is created and is tied to the popup's
                // own lifetime, not the page disposable, so it survives Clear and is never added
                // twice.
                receiveReplacePopup.OnClick
                                   .Subscribe(_ => PopupManager.CloseLatest())
                                   .AddTo(receiveReplacePopup);
            }
            receiveReplacePopup.SetView(replaceResources, true);
            PopupManager.Open(receiveReplacePopup);
        }

        /// <summary>
        /// Clear must come first so the old subscriptions stop. onUpdate then writes the server
        /// response into LocalUser before UpdateModel and UpdateView rebuild from it.
        /// </summary>
        private void Reload(Action onUpdate)
        {
            Clear();
            onUpdate?.Invoke();
            UpdateModel();
            UpdateView();
        }

        private void OpenResult(int user_spy_id)
        {
            // Raised before the API call so a midnight forced reload cannot rebuild the page while
            // the clear and the result are in progress.
            isResultOpen.Value = true;
            var data = model.OfferList.First(offer => offer.UserSpyID == user_spy_id);
            // Either the main or the sub unit is picked, and its character's voice is used for the
            // result.
            int unit_id = new List<int>() { data.UnitID, data.SubUnitID }.Random();
            int characterId = Jallalio.Master.Unit.Get(unit_id).character_id;

            Loading.Instance.Show(LoadingType.Mini);

            // Zip waits for both the clear response and the voice download, so the voice cue can
            // play as soon as the result arrives.
            CallAPIClear(user_spy_id)
                .Zip(DownloadVoice(characterId), (res, _) => res)
                .Subscribe(res =>
                {
                    Loading.Instance.Hide();

                    if (res.IsGreatSuccess)
                    {
                        SoundManager.Instance.PlayVoice(CueName.GetExpeditionGreatSuccess(characterId), true);
                    }
                    else
                    {
                        SoundManager.Instance.PlayVoice(CueName.GetExpeditionSuccess(characterId), true);
                    }

                    // Appsflyerタグを発火
                    AppsflyerManager.Instance.TrackExpeditionComplete();

                    OpenResultPage(data, res);
                })
                .AddTo(disposable);
        }

        private void OpenResultPage(UserSpyModel offer, ResponseClear clear)
        {
            // An existing overlay is disposed before it is opened again with the new result.
            if (resultPage == null)
            {
                resultPage = new ExpeditionResultOverlayPage();
            }
            else
            {
                resultPage.Dispose();
            }

            // Built as a chain that runs when the overlay closes. If any units or recipes were
            // replaced, the replacement popup opens one frame later with touch input blocked in
            // the meantime.
            Action action = null;
            var replacedUnitIds = clear.UpdateResourceResult.ReplacedUnitIdList;
            var replacedRecipeIds = clear.UpdateResourceResult.ReplacedRecipeIdList;
            if (!replacedUnitIds.IsNullOrNotAny() || !replacedRecipeIds.IsNullOrNotAny())
            {
                var resources = ResourceReplacer.GetReplacedResources(replacedUnitIds, replacedRecipeIds);
                action = () =>
                {
                    TouchGuard.Instance.Show();
                    Observable.TimerFrame(1, FrameCountType.Update)
                              .Take(1)
                              .Finally(TouchGuard.Instance.Hide)
                              .Subscribe(_ => OpenReplacePopup(resources))
                              .AddTo(disposable);
                };
            }
            // Appended last, so the replacement popup is scheduled before the flag is reset.
            action += () => { isResultOpen.Value = false; };

            resultPage.Open(offer, clear, action);

            // Clear inside Reload recreates isResultOpen as false, so onUpdate sets the new
            // instance back to true to keep forced reloads blocked while the overlay is open. The
            // close action reads the field when it runs, so it resets that same new instance.
            Reload(() =>
            {
                isResultOpen.Value = true;
                LocalUser.Instance.UpdateTargetOnly(clear.TUserSpyList, clear.TUserSpyPlayingList);
                if (clear.TodayWork != null)
                    LocalUser.Instance.UpdateSpyToday(clear.TodayWork.CurrentCount, clear.TodayWork.MaxCount);
            });
        }

        /// <summary>
        /// The touch guard is shown when this method is called and hidden when the response
        /// arrives. The API request itself is sent on each subscription.
        /// </summary>
        public IObservable<Unit> CallAPIGetList(Action onComplete)
        {
            TouchGuard.Instance.Show();
            return Observable.Create<Unit>(observer =>
            {
                var source = API.SpyGetList();
                return source.Take(1).Subscribe(obj =>
                {
                    TouchGuard.Instance.Hide();
                    // The response updates LocalUser first, then onComplete runs, then the
                    // observer receives a single Unit and completes.
                    ResponseGetList res = obj.Response;

                    // NOTE: ローカルに保存しているUserSpyリストを更新する
                    LocalUser.Instance.Update(res.TUserSpyList, res.TUserSpyPlayingList);
                    LocalUser.Instance.UpdateSpyToday(res.TodayWork.CurrentCount, res.TodayWork.MaxCount);
                    onComplete?.Invoke();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });
        }

        private IObservable<Unit> DownloadVoice(int characterId)
        {
            var name = CueSheetName.GetExpedition(characterId);
            // Emits one Unit once the cue sheet has been downloaded and registered.
            return SoundManager.Instance.DownLoadAndRegisterCueSheet(name, false).AsSingleUnitObservable();
        }

        /// <summary>
        /// The request is only sent when OpenResult subscribes. The response is forwarded once and
        /// the observable then completes.
        /// </summary>
        private IObservable<ResponseClear> CallAPIClear(int user_spy_id)
        {
            return Observable.Create<ResponseClear>(observer =>
            {
                var source = API.SpyClear(user_spy_id);
                return source.Take(1).Subscribe(res =>
                {
                    observer.OnNext(res.Response);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });
        }

        public void CallAPIForceClear(UserSpyModel offer, Action<int> onComplete)
        {
            Loading.Instance.Show(LoadingType.Mini);
            API.SpyForceClear(offer.UserSpyID)
                .Take(1)
                .Subscribe(res =>
                {
                    Loading.Instance.Hide();
                    // onComplete receives the crystal amount the server returned. It runs before
                    // the reload and before the local crystal total is updated from the response.
                    onComplete?.Invoke(res.Response.TUserCrystal.Amount);
                    Reload(() => { LocalUser.Instance.UpdateTargetOnly(res.Response.TUserSpyList, res.Response.TUserSpyPlayingList); });
                    LocalUser.Instance.Update(res.Response.TUserCrystal);
                })
                .AddTo(disposable);
        }

        public void CallAPIStop(int user_spy_id, Action onComplete)
        {
            Loading.Instance.Show(LoadingType.Mini);
            API.SpyStop(user_spy_id)
                .Take(1)
                .Subscribe(res =>
                {
                    Loading.Instance.Hide();
                    // The stop result popup opens first, then the page reloads with the updated
                    // spy lists and today's work counts.
                    onComplete?.Invoke();
                    Reload(() =>
                    {
                        LocalUser.Instance.UpdateTargetOnly(res.Response.TUserSpyList, res.Response.TUserSpyPlayingList);
                        LocalUser.Instance.UpdateSpyToday(res.Response.TodayWork.CurrentCount, res.Response.TodayWork.MaxCount);
                    });
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// Clear also resets isForceReload to false, so the reload is not triggered again. The new
        /// Initialize then starts a fresh timer to the next midnight, and the update message is
        /// shown once the view is rebuilt.
        /// </summary>
        private void ForceReload()
        {
            Clear();
            CallAPIGetList(UpdateModel)
                .Subscribe(_ =>
                {
                    UpdateView();
                    UICreator.OpenSimplePopup(ExpeditionUtility.UPDATE_MESSAGE);
                }).AddTo(disposable);
        }

        private void Clear()
        {
            // Dispose nulls the disposable, so a new one has to be assigned here before anything
            // can be added to it again.
            Dispose();
            disposable = new CompositeDisposable();
            isForceReload = new BoolReactiveProperty(false);
            isResultOpen = new BoolReactiveProperty(false);
        }

        public void Dispose()
        {
            // The two flags are disposed but not replaced; only Clear creates new instances.
            disposable?.Dispose();
            disposable = null;
            isForceReload?.Dispose();
            isResultOpen?.Dispose();
        }
    }
}
