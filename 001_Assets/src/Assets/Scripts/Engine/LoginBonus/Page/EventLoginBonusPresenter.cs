/*
 * Presenter for event bonuses whose view prefab and textures come from asset bundles named after
 * the bonus. OnLoadResources caches those bundles ahead of time. CreateView instantiates the
 * prefab under the default canvas with its reward result hidden. OnView hands the finish callback
 * to the view and enables its screen button, so taps drive the rest.
 */
using Jallalio.Adv;
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.LoginBonus
{
    public class EventLoginBonusPresenter : LoginBonusPresenterBase
    {
        protected override LoginBonusViewBase CreateView()
        {
            var viewPrefab =
                ResourceLoader.LoadFromAssetBundle<GameObject>(string.Format("LoginBonus/UI/{0}", model.EventUI), unloadTrigger)
                    .GetComponent<EventLoginBonusView>();

            var view = UnityEngine.Object.Instantiate(viewPrefab, CanvasManager.Instance.DefaultCanvas.transform);
            //プレハブで自動起動した報酬ビューを非表示にして再表示タイミングに表示する
            view.HideReward();
            return view;
        }

        public override IObservable<Unit> OnLoadResources()
        {
            return
                Observable.Create<Unit>(observer =>
                {
                    // For bonus id 12 the paths are TextureLoginBonus/12/stamp,
                    // TextureLoginBonus/12/background and so on, plus the prefab path that
                    // CreateView loads.
                    var baseStr = string.Format("TextureLoginBonus/{0}/", model.LoginBonusId);
                    var texttureUrls = new[]
                    {
                        string.Format("{0}stamp", baseStr),
                        string.Format("{0}background", baseStr),
                        string.Format("{0}frame", baseStr),
                        string.Format("{0}logo", baseStr),
                        string.Format("{0}object", baseStr),
                        string.Format("{0}count", baseStr),
                        string.Format("LoginBonus/UI/{0}", model.EventUI)
                    };
                    // Per-asset emissions are ignored, and the single Unit is sent only when
                    // caching completes. The returned subscription is what disposing the outer
                    // observable cancels.
                    return ResourceLoader.CacheAssetBundles(texttureUrls, unloadTrigger)
                        .DoOnCompleted(() =>
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        })
                        .Subscribe(texture =>
                        {
                            //Loading...
                        });
                });
        }

        protected override void OnView(System.Action onFinished)
        {
            var view = (EventLoginBonusView)this.view;
            view.OnFinish = () =>
            {
                onFinished();
            };
            view.ActivateScreenButton();
        }

        protected override void OnPlay(System.Action onFinished)
        {
        }
    }
}
