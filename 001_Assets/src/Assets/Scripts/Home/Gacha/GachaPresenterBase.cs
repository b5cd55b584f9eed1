/*
 * Base class for gacha presenters. It ties per-activation subscriptions to an OnActive/OnInactive
 * cycle and lazily builds the feature-unit detail and drop-rate popups under the canvas popup
 * parent. OpenRatePopup runs a coroutine on the shared MonoBehaviour that shows a mini loading
 * indicator, fetches rates for a gacha id, wraps them in a GachaRateModel and opens the rate popup
 * with the subclass's Model. Dispose tears down the subscriptions and both popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spy.Gacha;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha.UI;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
    public abstract class GachaPresenterBase : IDisposable
    {
        public bool IsActive;

        /// <summary>
        /// Holds subscriptions that live only while the presenter is active; OnActive swaps in a
        /// fresh container, so anything added after activation is disposed by the next OnInactive
        /// or Dispose.
        /// </summary>
        protected CompositeDisposable activeDisposables;
        protected GachaListPage gachaListPage;
        private GachaFeatureUnitDetailPopup _featureUnitDetailPopup;
        protected GachaFeatureUnitDetailPopup FeatureUnitDetailPopup
        {
            get
            {
                // Created on first access and then cached, so a presenter that never shows this
                // popup never instantiates it.
                if (_featureUnitDetailPopup == null)
                {
                    _featureUnitDetailPopup = GachaFeatureUnitDetailPopup.Create(CanvasManager.Instance.PopupParent);
                }
                return _featureUnitDetailPopup;
            }
        }
        private GachaRatePopup _ratePopup;
        private GachaRatePopup RatePopup
        {
            get
            {
                if (_ratePopup == null)
                {
                    _ratePopup = GachaRatePopup.Create(CanvasManager.Instance.PopupParent);
                }
                return _ratePopup;
            }
        }
        /// <summary>
        /// Handle of the running rate-popup coroutine; a repeated request stops the previous one
        /// before starting a new one, so at most one load runs at a time.
        /// </summary>
        private Coroutine openRatePopupCoroutine;

        protected GachaPresenterBase(GachaListPage gachaListPage)
        {
            this.gachaListPage = gachaListPage;
        }

        public abstract IGachaModel Model { get; }

        public abstract void OnSetup(Transform viewParent);

        public virtual void OnActive()
        {
            IsActive = true;
            activeDisposables.DisposeSafe();
            activeDisposables = new CompositeDisposable();
        }

        public virtual void OnInactive()
        {
            IsActive = false;
            activeDisposables.DisposeSafe();
        }

        /// <summary>
        /// 排出率一覧ポップアップを開く
        /// </summary>
        /// <param name="gachaId"></param>
        protected void OpenRatePopup(int gachaId)
        {
            if (openRatePopupCoroutine != null)
                SharedMonoBehaviour.Instance.StopCoroutine(openRatePopupCoroutine);

            openRatePopupCoroutine = SharedMonoBehaviour.Instance.StartCoroutine(OpenRatePopupCore(gachaId));
        }

        private IEnumerator OpenRatePopupCore(int gachaId)
        {
            Loading.Instance.Show(LoadingType.Mini);
            GachaRateModel model = null;
            // The API call is wrapped in an observable that completes only after model is built,
            // so the coroutine resumes with model already set.
            yield return Observable.Create<Unit>(observer =>
            {
                return API.GachaRateList(gachaId)
                    .Subscribe(r =>
                    {
                        model = new GachaRateModel(gachaId, r.Response);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });
            }).ToYieldInstruction();
            Loading.Instance.Hide();

            // The popup receives both the presenter's gacha model and the freshly fetched rate
            // model.
            RatePopup.SetData(Model, model);
            PopupManager.Open(RatePopup);
        }

        public virtual void Dispose()
        {
            activeDisposables.DisposeSafe();
            _ratePopup.DisposeSafe();

            // The feature popup's GameObject is destroyed and the field nulled, so a later
            // property access would create a new popup.
            if (_featureUnitDetailPopup != null)
            {
                UnityEngine.Object.Destroy(_featureUnitDetailPopup.gameObject);
                _featureUnitDetailPopup = null;
            }
        }
    }
}
