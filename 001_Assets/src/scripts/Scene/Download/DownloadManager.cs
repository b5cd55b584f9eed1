/*
 * Scene manager for the download scene that passes the scene's data to the injected presenter.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using DG.Tweening;
using System;
using Object = UnityEngine.Object;

namespace Jallalio.Download
{
    public class DownloadManager : SceneManagerBase
    {
        [Inject] DownloadPresenter downloadPresenter = default;

        void Awake()
        {
        }

        public override void OnDataLoaded(IReadOnlyDictionary<string, object> data)
        {
            // The presenter starts its downloads before the scene reports itself as initialized.
            downloadPresenter.OnSceneInitialized(data);
            NotifyOnSceneInitialized();
        }
    }
}
