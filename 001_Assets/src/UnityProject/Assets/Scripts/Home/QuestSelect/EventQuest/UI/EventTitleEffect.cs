/*
 * Plays an event title image as a timed fade. StartAnimation wraps a coroutine that loads the
 * title texture, fades it in, holds it, fades it out, then emits once and completes. The tweens
 * are kept in fields so that a new run, or destroying the object, kills any that are still
 * running.
 */
using System;
using System.Collections;

using UniRx;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventTitleEffect : MonoBehaviour
    {
        private const float FADEIN_TIME_SEC = 1f;
        private const float WAIT_TIME_SEC = 1.5f;
        private const float FADEOUT_TIME_SEC = 1f;

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private RawImage imgTitle;

        private Tweener fadeInTweener;
        private Tweener fadeOutTweener;

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        /// <summary>
        /// タイトルの表示開始
        /// </summary>
        public IObservable<Unit> StartAnimation(int eventId)
        {
            // FromCoroutine is cold, so nothing runs until the result is subscribed.
            return Observable.FromCoroutine<Unit>(observer => AnimationCoroutine(observer, eventId));
        }

        private IEnumerator AnimationCoroutine(IObserver<Unit> observer, int eventId)
        {
            this.KillAnimation();

            // Starting fully transparent hides the old texture while the new one loads.
            imgTitle.color = new Color(1f, 1f, 1f, 0f);
            var path = AssetPath.ToEventTitle(eventId);
            var textureLoadStream = ResourceLoader.LoadFromAssetBundleAsync<Texture>(
                        path: path,
                        reference: this.gameObject,
                        isDontDestroyOnLoad: false
                    ).Do(tex =>
                    {
                        imgTitle.texture = tex;
                    });

            // 画像の読み込み完了を待つ
            yield return textureLoadStream.StartAsCoroutine();

            this.fadeInTweener = imgTitle.DOFade(1f, FADEIN_TIME_SEC);

            // The fade-in uses up the first one-second wait, so the title stays fully visible for
            // the next 1.5 seconds before fading out.
            yield return new WaitForSeconds(1f);
            yield return new WaitForSeconds(WAIT_TIME_SEC);

            this.fadeOutTweener = imgTitle.DOFade(0f, FADEOUT_TIME_SEC);

            // One more second lets the fade-out finish before completion; after loading, the whole
            // run takes about 3.5 seconds.
            yield return new WaitForSeconds(1f);

            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        private void KillAnimation()
        {
            if (this.fadeInTweener != null)
            {
                this.fadeInTweener.Kill();
                this.fadeInTweener = null;
            }
            if (this.fadeOutTweener != null)
            {
                this.fadeOutTweener.Kill();
                this.fadeOutTweener = null;
            }
        }

        private void OnDestroy()
        {
            KillAnimation();
        }
    }
}
