/*
 * Runs the gacha list page: Prepare fetches the gacha list from the server, stores it in
 * GachaModelProvider, and only then builds one presenter per normal or step-up gacha and loads
 * their asset bundles. Once loading completes, the presenters go to the view's looping scroll.
 * Open shows the view, wires the arrows, and snaps to a requested gacha. It also activates
 * whichever presenter the scroll centers. Close and Dispose release the presenters and every
 * subscription held in the shared CompositeDisposable, but keep the view for the next Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Networking;
using Jallalio.Home.Gacha.UI;
using Jallalio.Home.Gacha.Model;
using UnityEngine;
using UniRx;
using Spy.Gacha;

namespace Jallalio.Home.Gacha
{
    public class GachaListPage : PageBase, IDisposable
    {
        public override PageType PageType => PageType.Gacha;
        public override BGMType BGMType => BGMType.Gacha;

        /// <summary>
        /// Written by RegisterToBackStack and read by Open, which casts the stored value to int.
        /// </summary>
        public const string DATA_KEY_CENTER_GACHA_ID = "gacha_id";

        public GachaListView view;
        private GachaPresenterBase[] gachaPresenters;
        private UniRx.CompositeDisposable disposable;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Releases presenters and subscriptions from any earlier Prepare, because this page
            // can be prepared again without being recreated.
            Dispose();

            // Recreated here because Dispose sets the field to null.
            disposable = new CompositeDisposable();

            // データマスタの準備
            var dataPrepare = Observable.Create<Unit>(observer =>
            {
                // Tying the request to the disposable means a Dispose before the response arrives
                // drops the subscription.
                return API.GachaList().Subscribe(res =>
                {
                    GachaModelProvider.Instance.Update(res.Response);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });

            // アセットの準備
            var loadAsset = Observable.Create<float>(observer =>
            {
                // The view is created on the first Prepare only and reused after that; it stays
                // hidden until Open.
                if (view == null)
                {
                    view = GachaListView.Create(CanvasManager.Instance.PageParentExclXGA);
                }
                view.SetActive(false);

                // モデル
                gachaPresenters = GachaModelProvider.Instance.Normals.Select(m => (GachaPresenterBase)new NormalGachaPresenter(m, this))
                    .Concat(GachaModelProvider.Instance.Stepups.Select(m2 => (GachaPresenterBase)new StepupGachaPresenter(m2, this)))
                    .OrderByDescending(p => p.Model.Order).ToArray();

                // With exactly two presenters, a second set of new presenter instances for the
                // same models is appended, giving four entries ordered as A, B, A, B.
                if (gachaPresenters.Length == 2)
                {
                    gachaPresenters = gachaPresenters.Concat(GachaModelProvider.Instance.Normals.Select(m => (GachaPresenterBase)new NormalGachaPresenter(m, this))
                        .Concat(GachaModelProvider.Instance.Stepups.Select(m2 => (GachaPresenterBase)new StepupGachaPresenter(m2, this)))
                        .OrderByDescending(p => p.Model.Order)).ToArray();
                }

                // Background ids are mapped to master file paths and deduplicated before being
                // turned into asset paths, so gachas sharing a background load it once.
                var backgrounds = GachaModelProvider.Instance.Normals.Select(n => n.BackgroundId)
                                  .Concat(GachaModelProvider.Instance.Stepups.Select(s => s.BackgroundId))
                                  .Select(bgId => Jallalio.Master.Background.Get(bgId).file_path).Distinct().Select(AssetPath.ToBackground);

                var units = GachaModelProvider.Instance.Normals.SelectMany(g => g.Features.Select(f => f.UnitId))
                                  .Distinct().Select(AssetPath.ToUnitCard);

                var logos = GachaModelProvider.Instance.Normals.Select(n => n.GachaId)
                            .Concat(GachaModelProvider.Instance.Stepups.Select(s => s.GachaId))
                            .Distinct().Select(AssetPath.ToGachaLogo);
                var stepbackImage = GachaModelProvider.Instance.Stepups.Select(s => s.GachaId).Select(AssetPath.ToGachaSteupupUnitImage);

                var files = backgrounds.Concat(units).Concat(logos).Concat(stepbackImage).ToArray();

                // ダウンロードが必要なものだけ抽出
                var need = files.Where(ResourceLoader.IsNeedDownload);
                // The progress UI is shown only if some file needs a download, but every file is
                // still passed to LoadAssetBundles below.
                if (need.Any())
                {
                    Loading.Instance.SetActiveDownloadProgress(true);
                }

                // アセットバンドルをダウンロード
                return ResourceLoader.LoadAssetBundles(files, view.gameObject).Do(progress =>
                {
                    Loading.Instance.SetDownloadProgress(progress);
                })
                .Subscribe(p =>
                {
                    observer.OnNext(p);
                }, () =>
                {
                    // Emits a final 1.0 before completing, and only then gives the presenters to
                    // the view.
                    observer.OnNext(1.0f);
                    observer.OnCompleted();

                    view.SetData(gachaPresenters);
                });
            });

            // SelectMany makes asset loading wait until the API response has updated
            // GachaModelProvider, which loadAsset reads; Zip waits for both this chain and the
            // base preparation.
            return Observable.Zip(base.Prepare(data), dataPrepare.SelectMany(loadAsset.AsSingleUnitObservable()))
                   .AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            base.Open(data);

            AccordionMenuPresenter.Instance.SetActive(true);
            // An empty gacha list ends Open with an exception.
            if (!gachaPresenters.Any())
            {
                throw new NullReferenceException("開催されているガチャがありません");
            }

            view.SetActive(true);
            if (gachaPresenters.Length >= 2)
            {
                view.SetActiveArrow(true, true);
            }
            else
            {
                view.SetActiveArrow(false, false);
            }

            // Right adds one and left subtracts one; ScrollAdd wraps past either end.
            Observable.Merge(view.OnClickRightArrow.Select(_ => 1), view.OnClickLeftArrow.Select(_ => -1))
            .Subscribe(add =>
            {
                view.scroll.ScrollAdd(add, false);
            })
            .AddTo(disposable);

            // 初期中間ガチャを指定
            var centerGachaIndex = 0;
            // If the id is absent or matches no presenter, the list starts at index 0; for
            // example, ids [30, 10, 20] with gacha_id 10 give index 1, and with duplicated
            // presenters the first copy wins.
            if (data.ContainsKeySafe(DATA_KEY_CENTER_GACHA_ID))
            {
                var centerGachaId = (int)data[DATA_KEY_CENTER_GACHA_ID];
                if (gachaPresenters.Any(m => m.Model.GachaId == centerGachaId))
                {
                    centerGachaIndex = gachaPresenters.Select((m, i) => new { model = m, index = i })
                                       .First(pair => pair.model.Model.GachaId == centerGachaId).index;
                }
            }

            // The snap runs on the next frame and needs the scroll to have registered that index
            // through OnSetupItem by then.
            Observable.NextFrame().Subscribe(_ =>
            {
                view.scroll.ScollTo(centerGachaIndex, true);
            })
            .AddTo(disposable);

            // Input is blocked for two frames while the initial snap takes place.
            TouchGuard.Instance.Show();
            Observable.ReturnUnit().DelayFrame(2).Subscribe((_) =>
            {
                TouchGuard.Instance.Hide();
            })
            .AddTo(disposable);

            // アセット入れ替え
            view.scroll.OnCenter.Where(x => x >= 0 && x < gachaPresenters.Length).Scan(Tuple.Create(0, 0), (t, x) => Tuple.Create(t.Item2, x)).Subscribe(pair =>
            {
                // Scan turns centers into (previous, current) pairs starting from (0, 0); centers
                // 0 then 2 give (0, 0) and then (0, 2), so presenter 0 is deactivated and
                // presenter 2 activated.
                gachaPresenters[pair.Item1]?.OnInactive();
                gachaPresenters[pair.Item2]?.OnActive();
            })
                .AddTo(disposable);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.SetActive(false);
            // The view object survives, but the presenters and subscriptions do not, so reopening
            // needs Prepare again.
            Dispose();
        }

        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();

            // Stores the first active presenter's gacha id so that a later Open through the back
            // stack centers on it again.
            var centerModel = gachaPresenters.FirstOrDefault(g => g.IsActive);
            if (centerModel != null)
            {
                data.Add(DATA_KEY_CENTER_GACHA_ID, centerModel.Model.GachaId);
            }

            BackManager.Register(PageType, data);
        }

        public void Dispose()
        {
            // The null checks let Dispose run repeatedly, since Prepare and Close both call it.
            if (gachaPresenters != null)
            {
                foreach (var presenter in gachaPresenters)
                {
                    presenter.Dispose();
                }
                gachaPresenters = null;
            }
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
