/*
 * Overlay transition loaded from a prefab on first use and kept across scene loads. PageOut puts
 * the canvas on the overlay canvas's sorting layer and plays the start animation. PageIn sets
 * UIswitching and deactivates the object after pageInTimeSec.
 */
namespace Jallalio
{
    using System;
    using UniRx;
    using UnityEngine;

    /// <summary> 黒画面かぶせるやつ </summary>
    public class PageTransitionOverlay : PageTransitionBase
    {
        [SerializeField] private Canvas canvas;
        [SerializeField] private Animator animator;
        [SerializeField] private float pageOutTimeSec = 0.35f;
        [SerializeField] private float pageInTimeSec = 0.6f;

        private static PageTransitionOverlay instance;
        public static PageTransitionOverlay Instance
        {
            get
            {
                if (instance == null)
                {
                    // Instance is filled in by Awake during Instantiate; the component that Create
                    // returns is not used here.
                    Create();
                }

                return instance;
            }
        }

        static PageTransitionOverlay Create()
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/PageTransitionOverlay");
            var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            return go.GetComponent<PageTransitionOverlay>();
        }

        public static bool IsShown
        {
            get
            {
                // Returns false without creating the overlay when none exists yet.
                if (instance == null)
                {
                    return false;
                }

                return Instance.gameObject.activeSelf;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }

        public override IObservable<Unit> PageOut(bool immediate)
        {
            // Uses the UI camera and the overlay canvas's sorting layer, with sorting order 1
            // within that layer.
            canvas.worldCamera = CanvasManager.Instance.UICamera;
            canvas.sortingLayerID = CanvasManager.Instance.OverlayCanvas.sortingLayerID;
            canvas.sortingOrder = 1;
            gameObject.SetActive(true);

            animator.SetBool("UIswitching", false);
            gameObject.SetActive(false); // Animatorを解除
            gameObject.SetActive(true); // 解除してからやるとなぜかフレームが少し待つので解除せずに初期化するとキレイに見える
            // アニメ設定。
            animator.Play("start", 0, immediate ? 1 : 0);

            // When immediate, normalized time 1 jumps the start state to its end. The wait below
            // is pageOutTimeSec either way and starts at subscription.
            return Observable.Create<Unit>(observer =>
            {
                return Observable.Timer(TimeSpan.FromSeconds(pageOutTimeSec)).First().Subscribe(_ =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        private IDisposable disposable;

        public override void PageIn()
        {
            // Cancels a pending hide from an earlier PageIn, so that hide cannot deactivate the
            // overlay during this one.
            disposable.DisposeSafe();

            gameObject.SetActive(true);
            animator.SetBool("UIswitching", true);

            // AddTo ties the timer to this component, so destroying the component cancels the
            // hide.
            disposable = Observable.Timer(TimeSpan.FromSeconds(pageInTimeSec)).First().Subscribe(_ =>
            {
                gameObject.SetActive(false);
            }).AddTo(this);
        }

        private void OnDestroy()
        {
            instance = null;
        }
    }
}
