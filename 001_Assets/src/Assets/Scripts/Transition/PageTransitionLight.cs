/*
 * Fade transition that drives the serialized Fade and FadeUI lists. PageOut sets the matPageIn
 * material, turns raycasts on and calls FadeIn; PageIn sets matPageOut, turns raycasts off and
 * calls FadeOut. Instance is set by Awake and cleared by OnDestroy, so it is null until one of
 * these objects exists in a scene.
 */
namespace Jallalio
{
    using System;
    using UniRx;
    using UnityEngine;

    /// <summary> がんばって切り替えアニメーション </summary>
    public class PageTransitionLight : PageTransitionBase
    {
        private static PageTransitionLight _instance;
        public static PageTransitionLight Instance
        {
            get { return _instance; }
        }

        [SerializeField] private Fade[] fadeList;
        [SerializeField] private FadeUI[] fadeUIList;
        [SerializeField] private UnityEngine.Material matPageOut;
        [SerializeField] private UnityEngine.Material matPageIn;
        [SerializeField] private float pageOutTimeSec = 1f;
        [SerializeField] private float pageInTimeSec = 1f;

        void Awake()
        {
            _instance = this;
        }

        public override IObservable<Unit> PageOut(bool immediate)
        {
            fadeUIList.ForEach(f =>
            {
                f.SetMaterial(matPageIn);
                f.SetActiveRaycast(true);
            });

            // Immediate mode uses zero time for both the fades and the wait.
            float time = immediate ? 0 : pageOutTimeSec;

            fadeList.ForEach(f =>
            {
                f.FadeIn(time);
            });

            return Observable.Create<Unit>(observer =>
            {
                // The timer starts at subscription, not when PageOut was called, and it emits one
                // value and then completes.
                return Observable.Timer(TimeSpan.FromSeconds(time)).First().Subscribe(_ =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        public override void PageIn()
        {
            fadeUIList.ForEach(f =>
            {
                f.SetMaterial(matPageOut);
                f.SetActiveRaycast(false);
            });

            fadeList.ForEach(f =>
            {
                f.FadeOut(pageInTimeSec);
            });
        }

        void OnDestroy()
        {
            _instance = null;
        }
    }
}
