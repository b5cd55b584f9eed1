/*
 * Drives one normal gacha page. It builds or reuses the view, shows the model's features and
 * execute buttons, and wires user input to execution and popups. OnSetup must run before OnActive,
 * because OnActive uses the view and executer that OnSetup creates. While the page is active and
 * no popup is open, a frame-driven timer cycles CurrentFeature through the features, and a
 * subscription on CurrentFeature hands each new feature to the view. Model updates refresh the
 * header and buttons. Dispose tears down the timer, the feature subscription and the executer.
 */
using System;
using System.Linq;
using Spy.Common;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha.UI;
using Jallalio.UI;
using UnityEngine;
using UniRx;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Jallalio.Home.Gacha
{
    /// <summary>
    ///     通常ガチャPresenterのベース
    /// </summary>
    public class NormalGachaPresenter : GachaPresenterBase
    {
        /// <summary>
        /// Seconds of counted time between feature changes; time spent while a popup is open or the
        /// page is inactive does not count.
        /// </summary>
        private const double FeatureChangeTimeSec = 5.0;

        private readonly NormalGachaModel model;
        private NormalGachaView view;
        NormalGachaExecuter executer;
        /// <summary>
        /// Holds the rotation timer and the CurrentFeature subscription, and is replaced on each
        /// OnSetup.
        /// </summary>
        CompositeDisposable featureChangeDisposable;

        public NormalGachaPresenter(NormalGachaModel model, GachaListPage gachaListPage)
            : base(gachaListPage)
        {
            this.model = model;
        }

        public override IGachaModel Model => model;

        public override void OnSetup(Transform viewParent)
        {
            executer = new NormalGachaExecuter();

            model.PageAccessDate = TimeEx.NowDateTime();

            // The view is created once and reused on later setups.
            if (view == null)
            {
                view = NormalGachaView.Create();
            }

            view.transform.SetParent(viewParent, false);
            view.SetActive(true);

            // 初期化
            view.Init(model);
            view.gachaDetail.SetTerm(model.DispTerm, model.EndAt);
            view.gachaDetail.SetDeatail(model.Header, model.Description);
            // First throws when Features is empty, so setup needs at least one feature.
            model.CurrentFeature.Value = model.Features.First();

            // ピックアップユニットの表示切り替え制御
            featureChangeDisposable.DisposeSafe();
            // Disposing the previous set first keeps a repeated OnSetup from running two timers
            // and two subscriptions at once.
            featureChangeDisposable = new CompositeDisposable();

            // A single feature has nothing to rotate, so no timer is started.
            if (model.Features.Length >= 2)
            {
                // The count starts at 1, so the first change moves to index 1. With three
                // features, counts 1, 2, 3 and 4 select indices 1, 2, 0 and 1.
                ConditionSatisfiedInterval(FeatureChangeTimeSec, () =>
                        PopupManager.StackCount.Value == 0 && IsActive
                    )
                    .Select(count => count % model.Features.Length)
                    .Subscribe(index =>
                    {
                        model.CurrentFeature.Value = model.Features[index];
                    })
                    .AddTo(featureChangeDisposable);
            }

            // ReactiveProperty replays its current value on subscribe, so the first feature set
            // above reaches the view immediately.
            model.CurrentFeature
                .Where(feature => feature != null)
                .Subscribe(feature =>
                {
                    // A feature without master unit data is logged and skipped, which leaves the
                    // previous unit on screen.
                    if (feature.MasterUnit == null)
                    {
                        Debug.LogErrorFormat("UnitId {0} に対応したマスタがありません", feature.UnitId);
                        return;
                    }

                    view.ChangeFeatureUnit(feature);
                })
                .AddTo(featureChangeDisposable);


            // ヘッダー
            gachaListPage.view.header.UpdateHeader(model);

            // ボタン
            view.gachaDetail.SetExecuteButtons(model.Details);
        }

        public override void OnActive()
        {
            base.OnActive();

            // 初期化
            model.OnUpdate.StartWith(Unit.Default).Subscribe(_ =>
            {
                // ヘッダー
                gachaListPage.view.header.UpdateHeader(model);

                // ボタン
                view.gachaDetail.SetExecuteButtons(model.Details);
            }).AddTo(activeDisposables);

            // ボタン処理
            view.gachaDetail.OnClickExecute
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Subscribe(detail =>
                {
                    // ThrottleFirst passes the first click and drops any other click within 0.2
                    // seconds of it, so a quick double tap runs at most one execution.
                    executer.TryExecute(model, detail);
                })
                .AddTo(activeDisposables);

            // ピックアップユニット詳細ボタン
            Observable.Merge(
                    view.unitDetail1.OnClickDetail,
                    view.unitDetail2.OnClickDetail)
                .Select(_ => model.CurrentFeature.Value)
                .Where(feature => feature != null)
                .Subscribe(feature =>
                {
                    // Both panels' detail buttons open the popup for whichever feature is current
                    // at the moment of the click.
                    FeatureUnitDetailPopup.SetData(feature);

                    PopupManager.Open(FeatureUnitDetailPopup);
                })
                .AddTo(activeDisposables);

            // 排出割合確認ボタン
            view.gachaDetail.OnClickDetail
                .Subscribe(_ => OpenRatePopup(model.GachaId))
                .AddTo(activeDisposables);
        }

        /// <summary>
        /// notifySec毎に実行回数を取得する
        /// </summary>
        IObservable<int> ConditionSatisfiedInterval(double notifySec, Func<bool> condition)
        {
            // These counters live in this call's closure, so every subscription to the returned
            // observable shares them.
            var progress = 0d;
            var count = 0;

            return Observable.Create<int>(observer =>
                {
                    // Disposing the subscription returned here stops the per-frame polling.
                    return Observable.EveryUpdate()
                        .Select(_ => Time.deltaTime)
                        .Where(_ => condition.Invoke())
                        .Subscribe(dt =>
                        {
                            // deltaTime is added only on frames where the condition holds. At 60
                            // frames per second, about 300 such frames add up to five seconds.
                            progress += dt;
                            if (progress >= notifySec)
                            {
                                // Resetting to zero drops any overshoot past notifySec, so each
                                // interval runs slightly long instead of catching up.
                                progress = 0d;
                                count++;
                                observer.OnNext(count);
                            }
                        });
                }
            );
        }

        public override void Dispose()
        {
            base.Dispose();

            featureChangeDisposable.DisposeSafe();

            executer.DisposeSafe();
        }
    }
}
