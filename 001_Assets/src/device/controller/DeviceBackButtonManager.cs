/*
 * Singleton MonoBehaviour that polls the Escape key, which is the Android back button, every frame
 * while Enabled. On a press it blocks further presses for half a second, runs Back, then notifies
 * OnBackButtonClicked subscribers. Back handles the press in priority order: the topmost popup,
 * then the tutorial skip prompt, then the quest story view, then the home-top accordion or
 * return-to-title prompt, and finally the quit prompt on the title scene. Enabled starts false, so
 * nothing happens until SetEnable(true) is called.
 */
using System;
using Jallalio.Home;
using Jallalio.Home.QuestSelect;
using Jallalio.Tutorial;
using Jallalio.UI; using Jallalio;
using UnityEngine;
using UniRx;

public class DeviceBackButtonManager : MonoBehaviour {
    private static DeviceBackButtonManager instance;

    private Subject<Unit> onBackButtonClicked = new Subject<Unit>();

    public static DeviceBackButtonManager Instance {
        get {
            // When no instance exists, a new GameObject gets the component. Unity runs Awake
            // during AddComponent, which sets instance, so the getter returns the new component.
            if (instance == null) {
                var go = new GameObject("DeviceBackButtonManager");
                go.AddComponent<DeviceBackButtonManager>();
            }

            return instance;
        }
    }

    public IObservable<Unit> OnBackButtonClicked => onBackButtonClicked.AsObservable();

    public bool Enabled { get; private set; } = false;

    // デバイスボタンが押されてから再度押せるようになるまでの間隔
    private IDisposable timerDisposable;

    private void Awake() {
        instance = this;
        // Keeps the manager alive across scene loads, so a single instance serves every scene.
        DontDestroyOnLoad(gameObject);
    }

    private void Update() {
        if (!Enabled) {
            return;
        }

        // Androidのデバイスバック
        if (Input.GetKey(KeyCode.Escape)) {
            // GetKey stays true while the key is held. Without this cooldown, one long press would
            // fire every frame.
            Enabled = false;
            timerDisposable?.Dispose();
            // Real-time scheduling lets the 0.5 s cooldown expire even while Time.timeScale is 0.
            // Any earlier timer is disposed first, so only one re-enable is pending.
            timerDisposable = Observable.Timer(TimeSpan.FromSeconds(0.5), Scheduler.MainThreadIgnoreTimeScale).Take(1)
                .Subscribe(_ => { Enabled = true; });
            // デバイスバック内部処理
            Back();
            onBackButtonClicked.OnNext(Unit.Default);
        }
    }

    public void Back() {
        // An open popup takes precedence: back acts like tapping outside the topmost popup, and
        // nothing else runs.
        if (PopupManager.StackCount.Value > 0) {
            Log("PopupのStackがあるよ");
            PopupManager.GetCurrentPopup().OnClickTouchGuardUnderPopup();
            return;
        }

        if (LocalUser.Instance.UserTutorial != null) {
            // The skip prompt appears only while the tutorial is unfinished and its status lies
            // strictly between Start and Max.
            if (LocalUser.Instance.UserTutorial.IsTutorialEnded == false
                && LocalUser.Instance.UserTutorial.TutorialStatus.Value > TutorialStatus.Start
                && LocalUser.Instance.UserTutorial.TutorialStatus.Value < TutorialStatus.Max) {
                // チュートリアルスキップ確認
                TutorialManager.Instance.OpenSkipPopup();
                return;
            }
        }

        // Scenes other than Home and Title, and Home pages other than Top without an open story
        // view, fall through with no action.
        switch (LevelManager.Instance.CurrentScene) {
            case LevelManager.SceneType.Home:
                if (HomePresenter.Instance != null && HomePresenter.Instance.CurrentPage != null) {
                    Log("現在のページ : " + HomePresenter.Instance.CurrentPage.ToString());
                    var questPage = HomePresenter.Instance.CurrentPage as QuestSelectPageBase;
                    if (questPage?.AdvPresenter != null) {
                        // Adv(ストーリージャンプ表示)を閉じる
                        questPage.AdvPresenter.OnBack.OnNext(Unit.Default);
                        return;
                    }

                    // On the top page, the first back press closes an open accordion menu. A back
                    // press with the accordion closed asks whether to return to the title.
                    if (HomePresenter.Instance.CurrentPage.PageType == PageType.Top) {
                        Log("Topにいるよ");
                        if (AccordionMenuPresenter.Instance.IsOpen.Value) {
                            Log("アコーディオンが開いているよ");
                            AccordionMenuPresenter.Instance.Close();
                        } else {
                            Log("タイトルに戻ろうとする");
                            UICreator.OpenPopup("タイトルに戻りますか？",
                                Constants.BUTTON_YES, Constants.BUTTON_NO,
                                () => {
                                    LevelManager.Instance.ResetToFirstScene();
                                    PopupManager.CloseLatest();
                                }, () => { PopupManager.CloseLatest(); });
                        }

                        return;
                    }
                }

                break;
            case LevelManager.SceneType.Title:
                Log("タイトルにいるよ");
                // The yes button quits the application; no closes the prompt.
                UICreator.OpenPopup("ゲームを終了しますか？", Constants.BUTTON_YES, Constants.BUTTON_NO,
                    () => { Application.Quit(); },
                    () => { PopupManager.CloseLatest(); });

                break;
        }
    }

    private void Log(string sentence) {
        Debug.Log($"<color=green>{sentence}</color>");
    }

    public void SetEnable(bool enable) {
        Enabled = enable;
    }

    private void OnDestroy() {
        // Disposing the subject ends the stream for any remaining subscribers when the object is
        // destroyed.
        onBackButtonClicked.Dispose();
    }
}
