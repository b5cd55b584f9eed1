/*
 * Shared timing, sound and callback handling for overlay effect prefabs. Play and PlayAsCoroutine
 * call Init, which cancels any earlier run, shows root and stores the callbacks. PlayCore then
 * waits TimeSec, fires onComplete and hides root. Each run keeps the playId it started with, and
 * Cancel increments it, so a run that was cancelled or replaced ends without firing its callbacks.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// オーバーレイ表示するプレハブ用の共通クラス
    /// </summary>
    public abstract class OverlayEffectBase : MonoBehaviour
    {
        [SerializeField]
        private float timeSec = 1;
        public  float TimeSec { get { return timeSec; } }
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private CutInSE se;

        protected Action       onComplete;
        protected Action       onCancel;
        protected CriAtomExPlayback playbackSE;


        /// <summary>
        /// Built from TimeSec on first use and reused by every later run.
        /// </summary>
        private WaitForSeconds waitForSeconds;

        protected int playId;

        /// <summary>
        /// エフェクト開始。onComplete/onCancelはフィールドに保持する
        /// </summary>
        public virtual IObservable<Unit> Play(Action onComplete = null, Action onCancel = null)
        {
            Init(onComplete, onCancel);
            // Init runs at once, but FromCoroutine only starts PlayCore when the returned
            // observable is subscribed.
            return Observable.FromCoroutine<Unit>(observer => PlayCore(observer));
        }

        public virtual IEnumerator PlayAsCoroutine(Action onComplete = null, Action onCancel = null)
        {
            Init(onComplete, onCancel);
            yield return this.PlayCore();
        }

        protected virtual IEnumerator PlayCore(IObserver<Unit> observer)
        {
            yield return PlayCore();
            // The observer gets one value and completes even when the inner run stopped early
            // because of a Cancel.
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        protected virtual IEnumerator PlayCore()
        {
            var id = playId;
            if (waitForSeconds == null)
            {
                waitForSeconds = new WaitForSeconds(TimeSec);
            }
            yield return waitForSeconds;
            if (id != playId)
            {
                yield break;
            }
            // Cleared first so that a Cancel after completion does not also report a cancellation.
            onCancel = null;
            onComplete?.Invoke();
            SetActive(false);
        }

        public virtual void Cancel()
        {
            playId++;
            onCancel?.Invoke();
            StopSE();
            SetActive(false);
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        protected void Init(Action onComplete, Action onCancel)
        {
            // Cancelling first fires the previous run's onCancel, stops its sound and invalidates
            // its coroutine before the new callbacks replace the old ones.
            Cancel();
            SetActive(true);
            this.onComplete = onComplete;
            this.onCancel = onCancel;
        }

        private CriAtomExPlayback PlaySE()
        {
            var cueName = se.GetCueName();
            if (string.IsNullOrEmpty(cueName))
            {
                return default(CriAtomExPlayback);
            }
            return SoundManager.Instance.PlaySE(cueName);
        }

        protected void StopSE()
        {
            SoundManager.Instance.StopSE(playbackSE);
        }

        void OnEnable()
        {
            // Stops any playback left from an earlier enable before starting the cut-in sound
            // again.
            StopSE();
            playbackSE = PlaySE();
        }
    }
}
