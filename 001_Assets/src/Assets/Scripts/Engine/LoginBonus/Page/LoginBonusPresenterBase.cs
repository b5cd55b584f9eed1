/*
 * Base presenter that pairs a model with a view it creates on Play. Init must supply the model
 * before Play is called. Play runs OnPlay, builds the view, parents the unload trigger under it,
 * fills it from the model, hides it for one frame and then calls OnView with the finish callback.
 * Dispose destroys the view's object and drops the model.
 */
using Jallalio.Adv;
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.LoginBonus
{
    public abstract class LoginBonusPresenterBase : IDisposable
    {
        protected LoginBonusViewBase view;

        protected LoginBonusModelBase model;

        GameObject _unloadTrigger;
        /// <summary>
        /// Created on first read and later parented under the view. Destroying the view in Dispose
        /// therefore also destroys this object, which the resource loads are tied to.
        /// </summary>
        protected GameObject unloadTrigger
        {
            get
            {
                if (_unloadTrigger == null)
                {
                    _unloadTrigger = new GameObject("UnloadTrigger");
                }

                return _unloadTrigger;
            }
        }

        protected abstract LoginBonusViewBase CreateView();
        protected abstract void OnPlay(Action onFinished);

        public virtual void Dispose()
        {
            if (view != null)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
            if (model != null)
            {
                model = null;
            }
        }
        public virtual IObservable<Unit> OnLoadResources()
        {
            return Observable.Return(Unit.Default);
        }
        protected virtual void PlayAdv(Action onFinished)
        {
            var loginBonusCharacter = model.LoginBonusCharacter;
            // For a script_file of foo the path is LoginBonus/foo. onFinished is passed on to the
            // ADV presenter.
            string scriptFile = string.Format("LoginBonus/{0}", loginBonusCharacter.script_file);
            AdvPresenter advPresenter = new AdvPresenter(onFinished, view.AdvRoot);
            advPresenter.LoadAdv(scriptFile);
            advPresenter.ShowMenu(false);
        }

        protected virtual void OnView(Action onFinished) { }

        public void Init(LoginBonusModelBase modeData)
        {
            this.model = modeData;
        }
        public void Play(Action onFinished)
        {
            OnPlay(onFinished);
            view = CreateView();
            unloadTrigger.transform.SetParent(view.transform);
            view.SetUI(model);
            view.Hide();
            // 1Frame待ってログインボーナスを表示
            Observable.TimerFrame(1)
                .Subscribe(_ =>
                {
                    view.Show();
                })
                .AddTo(view.gameObject);
            OnView(onFinished);
        }
    }
}
