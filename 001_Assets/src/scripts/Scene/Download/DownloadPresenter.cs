/*
 * Drives the download scene. On start it reads from the scene data which asset bundles and sound
 * cue sheets to fetch and which scene to go to afterwards. It then starts the view with a fixed
 * list of unit ids and runs the downloads as a coroutine wrapped in an observable. Progress
 * reaches DownloadView.SetProgress as (loaded, total) pairs. When the downloads complete, the
 * level manager switches to the target scene if one was given. Disposing the subscription cancels
 * the coroutine's token, which stops it before completion, so no scene change happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jallalio.Download.UI;
using UniRx;
using Zenject;

namespace Jallalio.Download
{
    public class DownloadPresenter : IDisposable
    {
        /// <summary>
        /// Keys read from the scene data. Each value must be exactly the type it is cast to below,
        /// or the cast throws.
        /// </summary>
        public const string DATA_KEY_ON_COMPLETE_SCENE_TYPE = "onCompleteSceneType";
        public const string DATA_KEY_ON_COMPLETE_SCENE_DATA = "onCompleteSceneData";
        public const string DATA_KEY_DOWNLOAD_ASSET_BUNDLE_LIST = "downloadAssetBundleList";
        public const string DATA_KEY_DOWNLOAD_SOUND_LIST = "downloadSoundList";
        
        DownloadView view;
        CompositeDisposable disposables;

        /// <summary>
        /// Unit ids handed to the view, which starts at a random one and cycles through them.
        /// </summary>
        readonly int[] RunUnits = new int[]
            { 311001001, 311002001, 311003001, 311004001, 311005001, 311006001 };


        // 必要アセットバンドルのリスト
        string[] downloadAssetBundleList = Array.Empty<string>();

        // サウンド
        string[] downloadSoundList = Array.Empty<string>();

        public DownloadPresenter([Inject] DownloadView view)
        {
            this.view = view;
        }

        public void OnSceneInitialized(IReadOnlyDictionary<string, object> data)
        {
            // Disposes any earlier run, so a second initialization does not leave two downloads
            // reporting to the view.
            Dispose();
            disposables = new CompositeDisposable();

            // 遷移先情報取得
            LevelManager.SceneType? transitionSceneType = null;
            Dictionary<string, object> transitionSceneData = null;
            if (data != null)
            {
                if (data.ContainsKey(DATA_KEY_ON_COMPLETE_SCENE_TYPE))
                    transitionSceneType = (LevelManager.SceneType)data[DATA_KEY_ON_COMPLETE_SCENE_TYPE];
                if (data.ContainsKey(DATA_KEY_ON_COMPLETE_SCENE_DATA))
                    transitionSceneData = (Dictionary<string, object>)data[DATA_KEY_ON_COMPLETE_SCENE_DATA];

                // When a list key is absent, the field keeps its previous value, which is empty on
                // the first run.
                if (data.ContainsKey(DATA_KEY_DOWNLOAD_ASSET_BUNDLE_LIST))
                    downloadAssetBundleList = (string[])data[DATA_KEY_DOWNLOAD_ASSET_BUNDLE_LIST];
                if (data.ContainsKey(DATA_KEY_DOWNLOAD_SOUND_LIST))
                    downloadSoundList = (string[])data[DATA_KEY_DOWNLOAD_SOUND_LIST];
            }

            // 画面の初期化
            view.Init(RunUnits);
            // アセットバンドル、サウンドの取得
            Observable.FromCoroutine<(float loadCnt, int totalCnt)>((o, t) => DownloadCoroutine(o, t))
                .Subscribe(progress => { view.SetProgress(progress.loadCnt, progress.totalCnt); },
                    () =>
                    {
                        // With no target scene type, finishing the downloads leaves the scene as
                        // it is.
                        if (transitionSceneType.HasValue)
                            LevelManager.Instance.ChangeTo(transitionSceneType.Value, transitionSceneData);
                    })
                .AddTo(disposables);
        }

        IEnumerator DownloadCoroutine(IObserver<(float loadCnt, int totalCnt)> observer, CancellationToken token)
        {
            // すべてのファイル数
            int totalCount = downloadAssetBundleList.Length + downloadSoundList.Length;

            // Sends zero progress first so the view shows the total before any file arrives; for
            // example, 3 bundles and 2 sound lists give a total of 5.
            observer.OnNext((0, totalCount));

            // アセットバンドルのダウンロード
            var assetBundleStream = AssetBundleManagerEx.DownloadAssetBundles(downloadAssetBundleList)
                .Select(count => (count, totalCount))
                .Do(progress => { observer.OnNext(progress); });
            // Bundles finish before sounds start. A cancelled token ends the coroutine without
            // calling OnCompleted, so the scene change is skipped.
            yield return assetBundleStream.ToYieldInstruction(token);
            if (token.IsCancellationRequested) yield break;

            // サウンドのダウンロード
            var otherAssetStream = SoundManager.Instance.DownloadCueSheets(downloadSoundList)
                .Select(count => (downloadAssetBundleList.Length + count, totalCount))
                .Do(progress => { observer.OnNext(progress); });
            // Sound counts are offset by the bundle count, so with 3 bundles a sound count of 1 is
            // reported as 4 of 5.
            yield return otherAssetStream.ToYieldInstruction(token);
            if (token.IsCancellationRequested) yield break;

            observer.OnCompleted();
        }

        void OnDownloadComplete()
        {
        }

        public void Dispose()
        {
            disposables.DisposeSafe();
        }
    }
}
