/*
 * Drives the tutorial gacha page through its lifecycle. Prepare fetches the tutorial gacha info
 * and builds a NormalGachaModel while the base page loads. Open builds or reuses the view, fills
 * it from the model and routes its execute clicks to a TutorialGachaExecuter. Close hides the view
 * and disposes the subscriptions. Prepare must run before Open, because Open reads the model and
 * adds to the CompositeDisposable that Prepare creates and Close clears.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.Networking;
using Jallalio.UI;
using Jallalio.Adv;

namespace Jallalio.Home.Gacha
{
    public class TutorialGachaPage : PageBase, IDisposable
    {
        public override BGMType BGMType => BGMType.Gacha;
        public override PageType PageType => PageType.TutorialGacha;

        private NormalGachaModel model;
        private TutorialGachaView view;
        private NormalGachaExecuter executer;

        private CompositeDisposable disposable;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Drops any subscriptions left from an earlier visit before a fresh set is created.
            Dispose();
            executer = new TutorialGachaExecuter();
            disposable = new CompositeDisposable();

            var loadPageData = base.Prepare(data);

            var webAPIAccess = Observable.Create<Unit>(observer =>
            {
                return API.TutorialGachaInfo().Subscribe(res =>
                {
                    model = new NormalGachaModel(res.Response.MGacha, res.Response.MGachaNormalDetail);

                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });

            // Zip waits until both the base loading and the info request have emitted, so the page
            // counts as ready only once the model exists.
            return Observable.Zip(loadPageData, webAPIAccess).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            base.Open(data);

            AccordionMenuPresenter.Instance.SetActive(false);
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.None);

            // The view is created once and reused on later visits.
            if (view == null)
            {
                view = TutorialGachaView.Create();
            }

            // ThrottleFirst passes the first click and ignores others within 0.2 s, so a double
            // tap starts one draw. The subscription is renewed on each Open because Close disposes
            // it.
            view.gachaDetail.OnClickExecute.ThrottleFirst(TimeSpan.FromSeconds(0.2)).Subscribe(detail => Execute(detail)).AddTo(disposable);

            view.Init(model.GachaId, model.BackgroundId, model.Header, model.Description, model.Details);
        }

        private void Execute(NormalGachaDetailModel detail)
        {
            executer.TryExecute(model, detail);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            view.gameObject.SetActive(false);

            Dispose();
        }

        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
