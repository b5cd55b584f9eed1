using DG.Tweening;
using Spy.Regist;
using Jallalio.Home;
using Jallalio.Home.Info;
using Jallalio.ItemPurchase;
using Jallalio.Networking;
using Proto.Api.Response;
using Jallalio.Quest;
using Jallalio.Title.Download.UI;
using Jallalio.Title.UI;
using Jallalio.Tutorial;
using Jallalio.UI;
using Jallalio.UserAccount.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Jallalio.Title
{
    // このページのクラス
    public class TitlePresenter : IDisposable
    {
        /// <summary>
        /// Set by the constructor to the newest presenter and cleared by Dispose; a later
        /// construction overwrites it.
        /// </summary>
        public static TitlePresenter Instance;

        private readonly TitleView view;
        private readonly TitleImage titleImage;
        /// <summary>
        /// Holds the delayed title-animation subscription, all click subscriptions and every
        /// title-tap coroutine subscription, so Dispose stops all of them together.
        /// </summary>
        private CompositeDisposable sceneDisposable;

        private CommonPopup clearCachePopup;
        private AllDownloadPopup allDownloadPopup;
        /// <summary>
        /// Replaced on each ShowAllDownloadPopup so that handlers from an earlier opening of the
        /// reused popup are dropped before new ones are attached.
        /// </summary>
        private CompositeDisposable allDownloadDisposable;
        private CommonPopup mustDownloadPopup;

        private AccountTransferPopup accountTransferPopup;
        private CommonPopup accountTransferSuccessPopup;
        private CommonPopup accountTransferFailedPopup;
        /// <summary>
        /// Owns both the OK subscription and any pending RegistTransfer response, so reopening the
        /// popup drops a response handler that has not run yet.
        /// </summary>
        private CompositeDisposable accountTransferDisposable;

        private AccountRelationPopup accountRelationPopup;
        private CommonPopup accountRelationSuccessPopup;
        private CommonPopup accountRelationFailedPopup;
        /// <summary>
        /// Plays the same role for account relation as accountTransferDisposable does for transfer.
        /// </summary>
        private CompositeDisposable accountRelationDisposable;

        private InfoPage infoPage;
        private OverlayHeader header;
        /// <summary>
        /// Owns the Prepare and back-button subscriptions of the most recent OpenInfoPage call.
        /// </summary>
        private CompositeDisposable infoPageDisposables;

        /// <summary>
        /// Becomes true only in OnAwake's delayed subscription, and TitleCoroutine polls it every
        /// frame, so OnAwake must run for the title menu ever to appear.
        /// </summary>
        private bool titleAnimEnded;

        /// <summary>
        /// Both the view and the title image come from Zenject injection; the presenter does not
        /// create them.
        /// </summary>
        public TitlePresenter([Inject] TitleView view, [Inject] TitleImage titleImage)
        {
            this.view = view;
            this.titleImage = titleImage;
            sceneDisposable = new CompositeDisposable();

            Instance = this;
        }

        /// <summary>
        /// 画面表示からのアニメーション処理
        /// </summary>
        public void OnAwake()
        {
            TouchGuard.Instance.Hide();
            TouchGuardUnderPopup.Instance.Hide();
            TouchEffectManager.Instance.SetEnabled(true);

            view.SetActive(true);
            view.SetActiveCopyright(false);
            view.SetActiveCRILogo(false);
            view.SetActiveMenu(false);
            view.SetActiveTapToStart(false);
            view.SetActiveUserId(false);
            view.SetActiveAppVersion(false);

            Observable.ReturnUnit()
            .DelayFrame(1)
            .Do(_ =>
            {
                // タイトル表示アニメ開始
                view.StartTitleAnimation();
            })
            .Delay(TimeSpan.FromSeconds(2.0)) // タイトル表示を待つ
            .Take(1)
            .Subscribe(_ =>
            {
                // 各UI表示
                view.SetActiveCopyright(true);
                view.SetActiveCRILogo(true);
                titleAnimEnded = true;
            }).AddTo(sceneDisposable);
        }

        /// <summary>
        /// シーンロード終了後の処理
        /// </summary>
        public void OnSceneInitialized()
        {
            // The coroutine is hosted on the view MonoBehaviour, so its run is tied to that
            // component rather than to this plain C# presenter.
            view.StartCoroutine(TitleCoroutine());
        }

        /// <summary>
        /// タイトルコルーチン
        /// </summary>
        private IEnumerator TitleCoroutine()
        {
            // デザインチーム要望のため追加
            while (!titleAnimEnded) yield return null;

            // CueSheet登録
            PlayTitleVoice();

            // Showing tap-to-start also starts its looping fade tween inside the view.
            view.SetActiveMenu(true);
            view.SetActiveTapToStart(true);
            view.SetActiveAppVersion(true);
            view.SetAppVersion("Ver : " + Application.version);

            view.SetActiveUserId(true);
            view.SetUserId("UserID : " + LocalUser.Instance.ViewUserID.ToString());

            // ThrottleFirst lets the first tap through and ignores further taps for one second, so
            // a double tap starts OnClickTitleCor only once.
            view.OnClickTitleImage
                .ThrottleFirst(TimeSpan.FromSeconds(1)) // ボタンを開くするため、短い時間はゲームスタート阻止
                .Subscribe(_ => OnClickTitle())
                .AddTo(sceneDisposable);
            // The half-second throttle keeps a quick double tap from flipping the menu animator's
            // Open flag twice.
            view.OnClickMenu
                .ThrottleFirst(TimeSpan.FromSeconds(.5))
                .Subscribe(_ => view.SwitchMenu())
                .AddTo(sceneDisposable);
            // Passes null because nothing extra has to run when the page is closed from the title
            // menu.
            view.OnClickInfo
                .Subscribe(_ => OpenInfoPage(null))
                .AddTo(sceneDisposable);

            view.OnClickContact
                .Subscribe(_ => ContactUs.OpenSupportPage())
                .AddTo(sceneDisposable);
            view.OnClickTransfer
                .Subscribe(_ => OnClickTransfer())
                .AddTo(sceneDisposable);
            view.OnClickRelation
                .Subscribe(_ => OnClickRelation())
                .AddTo(sceneDisposable);
            view.OnClickClearCache
                .Subscribe(_ => ShowCacheClearPopup())
                .AddTo(sceneDisposable);
            view.OnClickAllDownload
                .Subscribe(_ => ShowAllDownloadPopup())
                .AddTo(sceneDisposable);
        }
        // タイトルボイス再生
        private void PlayTitleVoice()
        {
            // When the cue sheet still needs downloading, cue 1 from CueName.GetTitle is played;
            // otherwise the sheet is registered and a cue is picked at random.
            var cueSheetName = CueSheetName.GetTitle();
            if (SoundManager.Instance.IsNeedDownloadCueSheet(cueSheetName))
            {
                var cueName = CueName.GetTitle(1);
                SoundManager.Instance.PlayVoice(cueName, true);
                Debug.Log("TitleVoice 未ダウンロード ビルドインから再生");
            }
            else
            {
                var cueSheet = SoundManager.Instance.RegisterCueSheet(CueSheetName.GetTitle());
                var cueNameList = cueSheet.acb.GetCueInfoList();
                // The int overload of Random.Range excludes its maximum, so lastNo lies in
                // 0..Length; with 3 cues each of 0, 1, 2 and 3 has a 1/4 chance, and 3 falls back
                // to the cue 1 voice.
                var lastNo = UnityEngine.Random.Range(0, cueNameList.Length + 1);

                Debug.LogFormat("AssetBundle TitleVoiceList {0}", string.Join(", ", cueNameList.Select(i => (i.name)).ToArray()));

                // The value equal to Length selects the fallback, and an empty cue list always
                // gives 0 here, so it always takes the fallback instead of indexing an empty
                // array.
                if (lastNo >= cueNameList.Length)
                {
                    var cueName = CueName.GetTitle(1);
                    SoundManager.Instance.PlayVoice(cueName, true);
                    Debug.Log("TitleVoice ダウンロード済み ビルドインから再生");
                }
                else
                {
                    SoundManager.Instance.PlayVoice(cueNameList[lastNo].name, true);
                    Debug.Log("TitleVoice アセットバンドルから再生 No." + lastNo + " / " + cueNameList.Length);
                }
            }
        }

        // タイトル押下からの処理 コルーチンにして、処理中にUIを非活性にできる様にする
        private IEnumerator OnClickTitleCor(IObserver<Unit> observer)
        {
            // タイトル押下前に非同期処理の待機
            if (JallalioBillingManager.IsTitleWait)
            {
                // 非同期待機開始
                float waitData = 0f;
                // The wait happens only if IsTitleWait is true at the time of the tap; it polls
                // once per frame and ends when IsRetry turns false or when the summed
                // TimeEx.deltaTime reaches 5 seconds.
                Loading.Instance.Show(LoadingType.Mini);
                while (true)
                {
                    waitData += TimeEx.deltaTime;
                    if (waitData >= 5f || !JallalioBillingManager.IsRetry)
                    {
                        break;
                    }

                    yield return null;
                }
                // 非同期待機終了
                Loading.Instance.Hide();
            }

            // チュートリアル中かをチェックする。
            if (!LocalUser.Instance.UserTutorial.IsTutorialEnded)
            {
                // An unfinished tutorial resumes from its stored status and skips the return and
                // download checks entirely.
                TutorialManager.Instance.StartByStatus(LocalUser.Instance.UserTutorial.TutorialStatus.Value);
                yield break;
            }

            // 復帰バナーをチェック
            if (QuestReturn.Instance.CanReturn)
            {
                // Whatever the popup's callback triggers, OnClickTitle starts the whole check
                // sequence again from the billing wait.
                QuestReturn.Instance.OpenPopup(() => { OnClickTitle(); });
                yield break;
            }

            // 全データ ダウンロード
            var downloadAssetBundleNames = AssetBundleManagerEx.GetMustDownloadAssetBundleNameList();
            // An asset bundle or cue sheet in either list blocks entry to Home until the
            // required-download popup is accepted.
            var downloadCueSheetNames = SoundManager.Instance.GetMustDownloadCueSheetList();

            // Both lists empty means there is nothing to fetch, so control goes straight to the
            // Home scene.
            if (downloadAssetBundleNames.Length + downloadCueSheetNames.Length <= 0)
            {
                LevelManager.Instance.ChangeTo(LevelManager.SceneType.Home);
                yield break;
            }

            // ダウンロードがあれば、ポップアップを表示して後で実行する
            // モーダルポップアップ表示
            ShowMustDownloadPopup(downloadAssetBundleNames, downloadCueSheetNames);
            yield return null;
        }

        private void OnClickTitle()
        {
            // Every tap adds one more subscription to sceneDisposable, so disposing the presenter
            // also stops a check that is still waiting.
            Observable.FromCoroutine<Unit>(observer => OnClickTitleCor(observer))
            .Subscribe()
            .AddTo(sceneDisposable);
        }

        /// <summary>
        /// 強制ダウンロード ポップアップ
        /// </summary>
        private void ShowMustDownloadPopup(string[] downloadAssetBundleNames, string[] downloadCueSheetNames)
        {
            // Created once and reused; SetData runs on every call so the callbacks capture the
            // current name lists.
            if (mustDownloadPopup == null)
            {
                mustDownloadPopup = CommonPopup.Create();
            }

            // Sums the byte sizes of all required bundles and cue sheets; dividing by 1048576
            // (1024 × 1024) with format F1 turns 1,572,864 bytes into "1.5".
            var bytes = downloadAssetBundleNames.Sum(n => AssetBundleManagerEx.GetByte(n)) + downloadCueSheetNames.Sum(n => SoundManager.Instance.GetBytes(n));
            var mbytes = bytes / 1048576.0;
            var msg = string.Format("必要なデータをダウンロードします。\n\n必要容量 : {0}MB\n\n※通信状況により時間がかかる場合があります。\nWi-Fi環境でのダウンロードを推奨します。", mbytes.ToString("F1"));
            mustDownloadPopup.SetData(WordManager.GetWord("btn_confirm"), msg, WordManager.GetWord("btn_ok"), WordManager.GetWord("btn_cancel"),
                () =>
                {
                    // OK closes every popup and opens the Download scene, passing Home under
                    // onCompleteSceneType along with both name lists.
                    PopupManager.CloseAll();

                    var stubData = new Dictionary<string, object>();
                    stubData.Add("onCompleteSceneType", LevelManager.SceneType.Home);
                    stubData.Add("downloadAssetBundleList", downloadAssetBundleNames);
                    stubData.Add("downloadSoundList", downloadCueSheetNames);
                    LevelManager.Instance.ChangeTo(LevelManager.SceneType.Download, stubData);
                },
                () =>
                {
                    // Cancel closes only this popup and leaves the title screen, so the next tap
                    // runs the same checks again.
                    PopupManager.CloseLatest();
                });

            PopupManager.Open(mustDownloadPopup);
        }

        /// <summary>
        /// ダウンロードポップアップを開く
        /// </summary>
        private void ShowAllDownloadPopup()
        {
            // Without this, earlier OK and cancel handlers would stay attached to the reused popup
            // and fire again with stale lists.
            allDownloadDisposable.DisposeSafe();
            allDownloadDisposable = new CompositeDisposable();

            if (allDownloadPopup == null)
            {
                allDownloadPopup = AllDownloadPopup.Create();
            }

            // Both lists are read again on every opening and captured by the OK handler below.
            var downloadAssetBundleList = AssetBundleManagerEx.GetAllDownloadAssetBundleNameList();
            var downloadCueSheetList = SoundManager.Instance.GetAllDownloadCueSheetList();
            allDownloadPopup.Init(downloadAssetBundleList, downloadCueSheetList);

            allDownloadPopup.OnClicKOK
                .Subscribe(_ =>
                {
                    PopupManager.CloseAll();

                    var stubData = new Dictionary<string, object>();
                    // Unlike the required-download path, this one passes Title as the
                    // onCompleteSceneType.
                    stubData.Add("onCompleteSceneType", LevelManager.SceneType.Title);
                    stubData.Add("downloadAssetBundleList", downloadAssetBundleList);
                    stubData.Add("downloadSoundList", downloadCueSheetList);
                    LevelManager.Instance.ChangeTo(LevelManager.SceneType.Download, stubData);
                })
                .AddTo(allDownloadDisposable);

            allDownloadPopup.OnClickCancel
                .Subscribe(_ => PopupManager.CloseLatest())
                .AddTo(allDownloadDisposable);

            PopupManager.Open(allDownloadPopup);
        }

        /// <summary>
        /// アカウント引き継ぎ
        /// </summary>
        private void OnClickTransfer()
        {
            // Uses the same pattern as ShowAllDownloadPopup: old subscriptions are cleared, then
            // the reused popups get new handlers.
            accountTransferDisposable.DisposeSafe();
            accountTransferDisposable = new CompositeDisposable();
            if (accountTransferPopup == null)
            {
                accountTransferPopup = AccountTransferPopup.Create(CanvasManager.Instance.PopupParent);
                accountTransferPopup.Init();
            }
            // The result popups are given their fixed text and callbacks only when they are first
            // created.
            if (accountTransferSuccessPopup == null)
            {
                accountTransferSuccessPopup = CommonPopup.Create(CanvasManager.Instance.PopupParent);
                accountTransferSuccessPopup.SetData(Constants.BUTTON_CONFIRM, "引き継ぎに成功しました", "OK",
                () =>
                {
                    PopupManager.CloseAll();
                    // After a successful transfer, every popup is closed and the game resets to
                    // its first scene.
                    LevelManager.Instance.ResetToFirstScene();
                });
            }
            if (accountTransferFailedPopup == null)
            {
                accountTransferFailedPopup = CommonPopup.Create(CanvasManager.Instance.PopupParent);
                accountTransferFailedPopup.SetData(Constants.BUTTON_CONFIRM, "引き継ぎに失敗しました", "OK", () => { PopupManager.CloseAll(); });
            }

            accountTransferPopup.OnClickOK
                .Subscribe(idPassPair =>
                {
                    Loading.Instance.Show(LoadingType.Mini);

                    // The two items of the pair from OnClickOK are sent as the two arguments of
                    // RegistTransfer.
                    API.RegistTransfer(idPassPair.Item1, idPassPair.Item2)
                        .Subscribe(res =>
                        {
                            Loading.Instance.Hide();

                            // 失敗したら処理終了
                            if (res.ResponseStatusCode == ResStatusCode.AccountTransferFailed)
                            {
                                // Only the AccountTransferFailed status is treated as failure; any
                                // other status code in the response opens the success popup and so
                                // resets the game.
                                PopupManager.Open(accountTransferFailedPopup);
                                return;
                            }

                            PopupManager.Open(accountTransferSuccessPopup);
                        })
                        .AddTo(accountTransferDisposable);
                })
                .AddTo(accountTransferDisposable);

            PopupManager.Open(accountTransferPopup);
        }

        /// <summary>
        /// アカウント連携
        /// </summary>
        private void OnClickRelation()
        {
            // Mirrors OnClickTransfer, using the relation popups, RegistRelation and
            // AccountRelationFailed.
            accountRelationDisposable.DisposeSafe();
            accountRelationDisposable = new CompositeDisposable();
            if (accountRelationPopup == null)
            {
                accountRelationPopup = AccountRelationPopup.Create(CanvasManager.Instance.PopupParent);
                accountRelationPopup.Init();
            }
            if (accountRelationSuccessPopup == null)
            {
                accountRelationSuccessPopup = CommonPopup.Create(CanvasManager.Instance.PopupParent);
                accountRelationSuccessPopup.SetData(Constants.BUTTON_CONFIRM, "連係に成功しました", "OK",
                () =>
                {
                    PopupManager.CloseAll();
                    LevelManager.Instance.ResetToFirstScene();
                });
            }
            if (accountRelationFailedPopup == null)
            {
                accountRelationFailedPopup = CommonPopup.Create(CanvasManager.Instance.PopupParent);
                accountRelationFailedPopup.SetData(Constants.BUTTON_CONFIRM, "連係に失敗しました", "OK", () => { PopupManager.CloseAll(); });
            }

            accountRelationPopup.OnClickOK
            .Subscribe(idPassPair =>
            {
                Loading.Instance.Show(LoadingType.Mini);

                API.RegistRelation(idPassPair.Item1, idPassPair.Item2)
                    .Subscribe(res =>
                    {
                        Loading.Instance.Hide();

                        // 失敗したら処理終了
                        if (res.ResponseStatusCode == ResStatusCode.AccountRelationFailed)
                        {
                            // Only AccountRelationFailed opens this popup; any other status code
                            // counts as success.
                            PopupManager.Open(accountRelationFailedPopup);
                            return;
                        }

                        PopupManager.Open(accountRelationSuccessPopup);
                    })
                    .AddTo(accountRelationDisposable);
            })
            .AddTo(accountRelationDisposable);

            PopupManager.Open(accountRelationPopup);
        }

        /// <summary>
        /// キャッシュクリアポップアップ
        /// </summary>
        private void ShowCacheClearPopup()
        {
            if (clearCachePopup == null)
            {
                clearCachePopup = CommonPopup.Create(CanvasManager.Instance.PopupParent);
            }

            // Unlike the account popups, this one has its text and callbacks set again on every
            // opening.
            clearCachePopup.SetData(
              Constants.BUTTON_CONFIRM
              , "キャッシュをクリアしますか?"
              , Constants.BUTTON_YES
              , Constants.BUTTON_NO
              , () =>
              {
                  // Runs on SharedMonoBehaviour rather than the view, and the confirm popup stays
                  // open until CacheClearStream closes all popups at its end.
                  SharedMonoBehaviour.Instance.StartCoroutine(CacheClearStream());
              }
              , () =>
              {
                  // キャンセル
                  PopupManager.CloseAll();
              });

            // ポップアップ表示
            PopupManager.Open(clearCachePopup);
        }

        /// <summary>
        /// キャッシュ削除ストリーム
        /// </summary>
        private IEnumerator CacheClearStream()
        {
            // ローディング開始
            Loading.Instance.Show(LoadingType.Mini);

            // ワンフレ待つ
            yield return null;

            // アセットバンドルのキャッシュクリア
            AssetBundleManagerEx.ClearCache();

            // AssetBundleManagerExをリセット
            AssetBundleManagerEx.Reset();
            // The asset bundle manager is cleared, reset and reinitialized, and the coroutine
            // waits for Initialize to complete before the sound and web-image caches are touched.
            yield return AssetBundleManagerEx.Initialize().StartAsCoroutine();

            // ワンフレ待つ
            yield return null;

            // サウンドのキャッシュクリア
            SoundManager.Instance.DeleteAllCueSheets();

            // ワンフレ待つ
            yield return null;

            // Web画像のキャッシュクリア
            Jallalio.Networking.WebImageManager.ClearCache();
            // ローディング終了
            Loading.Instance.Hide();

            // ポップアップ閉じる
            PopupManager.CloseAll();
        }

        /// <summary>
        /// タイトルからお知らせページを開く。
        /// </summary>
        /// <param name="onClose">お知らせページを閉じた時の処理</param>
        public void OpenInfoPage(Action onClose)
        {
            // Both title visuals are hidden while the page is open and are shown again only by the
            // back handler below.
            titleImage.SetActive(false);
            view.SetActive(false);

            if (infoPage == null)
            {
                infoPage = new InfoPage();
            }

            if (header == null)
            {
                header = OverlayHeader.Create();
            }
            // The header stays hidden until Prepare completes, so a reused header never shows
            // before the new content is ready.
            header.SetActive(false);

            // Drops the Prepare and back handlers from any earlier opening so one back press does
            // not run several close sequences.
            infoPageDisposables.DisposeSafe();
            infoPageDisposables = new CompositeDisposable();

            // The loading display and touch guard are removed only in DoOnCompleted, so they stay
            // up as long as Prepare has not completed.
            Loading.Instance.Show(LoadingType.Mini);
            TouchGuard.Instance.Show();
            // The same empty dictionary goes to both Prepare and Open.
            var stubData = new Dictionary<string, object>();

            infoPage.Prepare(stubData)
                .DoOnCompleted(() =>
                {
                    BackgroundManager.Instance.gameObject.SetActive(false);
                    infoPage.Open(stubData);
                    header.SetActive(true);
                    header.SetActiveTitle(true);
                    header.SetTitle(WordManager.GetWord("page_title_info"));
                    Loading.Instance.Hide();
                    TouchGuard.Instance.Hide();
                })
                .Subscribe()
                .AddTo(infoPageDisposables);

            // Back closes the page, hides the header, restores the title image and view, and then
            // runs onClose if one was given.
            header.OnClickBack
                .Subscribe(_ =>
                {
                    infoPage.Close(PageType.None);
                    header.SetActive(false);
                    titleImage.SetActive(true);
                    view.SetActive(true);
                    onClose?.Invoke();
                })
                .AddTo(infoPageDisposables);
        }

        /// <summary>
        /// Releases only the scene-wide subscriptions and clears the static Instance.
        /// </summary>
        public void Dispose()
        {
            sceneDisposable?.Dispose();
            Instance = null;
        }
    }
}
