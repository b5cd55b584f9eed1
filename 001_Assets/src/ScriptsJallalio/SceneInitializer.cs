/*
 * Drives scene start-up: on every scene load it finds the scene's SceneManagerBase and runs a
 * fixed chain of steps, publishing the current step through Step. Registration runs first because
 * it stores SqliteVer, which master data loading needs, and user data loads before push setup
 * reads the tutorial state. The chain ends when the scene manager signals that it is initialized.
 * Any error is logged with the failing step, the loading indicator is hidden and control passes to
 * ErrorHandler. A new scene load, Reset or destruction of this component disposes the running
 * chain.
 */
using DG.Tweening;
using Jallalio.ItemPurchase;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class SceneInitializer : MonoBehaviour
    {
        static SceneInitializer instance = null;

        IDisposable loadDisposable;

        SceneManagerBase sceneManager;
        /// <summary>
        /// Starts at Start and is set by each step as it begins, so after a failure it still names
        /// the step that failed.
        /// </summary>
        ReactiveProperty<StepType> step = new ReactiveProperty<StepType>(StepType.Start);
        public static bool HostSelected = false;

        public enum StepType
        {
            Start,
            Register,

            InitAssetBundle,
            InitOtherAsset,

            LoadMasterData,
            LoadUserData,

            WaitSceneManager,

            Complete,
        }


        public static SceneInitializer Instance
        {
            get
            {
                return instance;
            }
        }
        public IReadOnlyReactiveProperty<StepType> Step
        {
            get
            {
                return step;
            }
        }

        public void Awake()
        {
            // With the logger disabled, the Debug.Log and LogError calls in this class print
            // nothing.
            Debug.unityLogger.logEnabled = false;
            Application.targetFrameRate = 30;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SoundManager.Initialize();
            // Subscribed here and removed in OnDestroy, so every later scene load restarts
            // initialization.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            AppsflyerManager.Instance.Initialize();

            // Instance returns the SceneInitializer that was most recently awakened.
            instance = this;
        }

        /// <summary>
        /// Stops the running chain; Step returns to Start, but no new chain is started.
        /// </summary>
        public void Reset()
        {
            if (loadDisposable != null)
            {
                loadDisposable.Dispose();
            }

            step.Value = StepType.Start;

        }

        void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode)
        {
            Input.multiTouchEnabled = false;

            sceneManager = FindObjectOfType<SceneManagerBase>();
            // A scene without a manager skips initialization, which leaves any previous chain
            // running and Step unchanged.
            if (sceneManager == null)
            {
                UnityEngine.Debug.Log("SceneInitializer : シーンマネージャーがありません");
                return;
            }

            DeviceBackButtonManager deviceBackButtonManager = DeviceBackButtonManager.Instance;
            deviceBackButtonManager.SetEnable(true);

            // Disposing first keeps two chains from running at once when scenes load in quick
            // succession.
            if (loadDisposable != null)
            {
                loadDisposable.Dispose();
            }

            loadDisposable = HostSelect()
                .Do(_ => { })
                .Do(_ =>
                {
                    Loading.Instance.Show(LoadingType.Mini);
                })
                .SelectMany(_ => Register())
                .SelectMany(_ => InitAssetBundle())
                .SelectMany(_ => InitOtherAsset())
                .SelectMany(_ => LoadMasterData())
                .SelectMany(_ => LoadUserData())
                .SelectMany(_ => CreateBillingManager())
                .SelectMany(_ => InitPushService())
                .SelectMany(_ => InitGamecenter())
                .SelectMany(_ => WaitSceneManager())
                .Catch((System.Exception e) =>
                {
                    UnityEngine.Debug.LogError("シーンの初期化に失敗 " + step.Value);
                    UnityEngine.Debug.LogException(e);

                    Loading.Instance.Hide();
                    return ErrorHandler.WaitInputStreamToTitle<UniRx.Unit>(ErrorCode.SceneInitializeFailed);
                })
                .Subscribe(_ =>
                {
                    step.Value = StepType.Complete;
                    Loading.Instance.Hide();
                }).AddTo(this);
        }

        IObservable<Unit> InitPushService()
        {

            // This reads the tutorial state, so it must run after LoadUserData; until the tutorial
            // ends, push setup is skipped.
            if (!LocalUser.Instance.UserTutorial.IsTutorialEnded)
            {
                return Observable.ReturnUnit();
            }
            else
            {
                LocalPushManager.Initialize();
                return FirebaseManager.Instance.Initialize();
            }
        }

        IObservable<Unit> InitGamecenter()
        {
            return Observable.Create<Unit>(observer =>
           {
               // Init and sign-in run inside a main-thread subscription, and then one value and
               // completion are emitted.
               return Observable.ReturnUnit().SubscribeOnMainThread().Subscribe(_ =>
               {
                   Jallalio.Gamecenter.GamecenterHelper.Instance.Init();
                   if (!Jallalio.Gamecenter.GamecenterHelper.Instance.IsSignedIn())
                   {
                       Jallalio.Gamecenter.GamecenterHelper.Instance.SignInGamecenter();
                   }

                   observer.OnNext(Unit.Default);
                   observer.OnCompleted();
               } );
           });
        }

        IObservable<Unit> HostSelect()
        {
            return Observable.ReturnUnit();
        }
        IObservable<Unit> Register()
        {

            step.Value = StepType.Register;
            return RegistManager.RegisterIfNeeded()
                          .SelectMany(isNotReview =>
                          {
                              // False means the app is under review: the server roots are
                              // switched, the first scene is reloaded and Never stops this chain.
                              if (!isNotReview)
                              {
                                  //アプリ審査中なのでレビューユーザー用サーバーを使用する
                                  Debug.Log("Reviewにつなぎます");

                                  Environment.GameServerURLRoot = "https://pre2-game.example/";
                                  Environment.MasterServerURLRoot = "https://pre2-img.example/";
                                  Environment.ImageServerURLRoot = "https://pre2-img.example/";

                                  // タイトルシーンに遷移
                                  LevelManager.Instance.ResetToFirstScene();

                                  //アプリが再起動されます
                                  return Observable.Never<Unit>();
                              }
                              return Observable.ReturnUnit();
                          });
        }

        IObservable<Unit> InitAssetBundle()
        {
            step.Value = StepType.InitAssetBundle;
            return AssetBundleManagerEx.Initialize();
        }

        IObservable<Unit> InitOtherAsset()
        {
            step.Value = StepType.InitOtherAsset;
            return OtherAssetManager.Initialize();
        }

        IObservable<Unit> LoadMasterData()
        {
            step.Value = StepType.LoadMasterData;
            // SqliteVer comes from the registration check in Register.
            return MasterData.Instance.Load(LocalUser.Instance.SqliteVer);
        }

        IObservable<Unit> LoadUserData()
        {
            step.Value = StepType.LoadUserData;
            return LocalUser.Instance.Load();
        }

        public static IObservable<Unit> CreateBillingManager()
        {

            JallalioBillingManager.Create();

            // Billing is created on every scene load, but purchases are restored only when the
            // current scene is Title.
            if (LevelManager.Instance.CurrentScene == LevelManager.SceneType.Title)
            {
                //起動シーンのみ決済データの復元
                JallalioBillingManager.Instance.Restore();
            }

            return Observable.ReturnUnit();
        }

        IObservable<Unit> WaitSceneManager()
        {
            step.Value = StepType.WaitSceneManager;

            // The scene data is handed over first, and then the chain waits for the manager's
            // first initialized signal or its error.
            sceneManager.OnDataLoaded(LevelManager.Instance.SceneData);
            return sceneManager.OnSceneInitialized.Take(1);
        }
        public void OnDestroy()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;

            if (step != null)
            {
                step.Dispose();
            }
        }
    }}
