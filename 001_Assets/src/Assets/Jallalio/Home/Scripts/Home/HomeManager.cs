/*
 * Passes the home scene's awake, data-loaded and destroy events to the injected HomePresenter, and
 * reports back to the base class when initialization succeeds or fails.
 */
using Zenject;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Jallalio.Home
{
    public class HomeManager : SceneManagerBase
    {
        [Inject]
        private HomePresenter presenter;

        public void Awake()
        {
            presenter.OnAwake();

            // Resets game speed to normal, whatever an earlier scene left it at.
            Time.timeScale = 1f;
        }

        public override void OnDataLoaded(IReadOnlyDictionary<string, object> data)
        {
            presenter.OnSceneInitialized(data)
                .Catch((Exception e) =>
                {
                    Debug.LogException(e);
                    NotifyOnError(e);
                    // Never emits, so after an error the success callback is skipped and only
                    // NotifyOnError reports the outcome.
                    return Observable.Never<Unit>();
                })
                .Subscribe(_ => NotifyOnSceneInitialized())
                .AddTo(this);
        }

        private void OnDestroy()
        {
            presenter.OnDestroy();
        }
    }
}
