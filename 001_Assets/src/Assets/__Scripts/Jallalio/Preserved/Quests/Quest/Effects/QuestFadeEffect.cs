/*
 * Fade overlay that calls onFadeOut partway through and onFadeIn at the end, timed by outTime and
 * the base class's TimeSec.
 */
using System.Collections;
using System;
using UnityEngine;
using UniRx;

namespace Jallalio.Quest
{
    public class QuestFadeEffect : OverlayEffectBase
    {
        protected Action onFadeOut;

        [SerializeField]
        private float outTime = 1f;

        public static QuestFadeEffect Create(string path, Transform parent)
        {

            var instance = Instantiate(ResourceLoader.Load<QuestFadeEffect>(path), parent);
            // This calls the base SetActive, which hides only root, so the instance object itself
            // stays active.
            instance.SetActive(false);

            return instance.GetComponent<QuestFadeEffect>();
        }

        public IEnumerator PlayAsCoroutine(Action onFadeOut = null, Action onFadeIn = null, Action onCancel = null)
        {
            this.onFadeOut = onFadeOut;
            yield return base.PlayAsCoroutine(onFadeIn, onCancel);
        }

        protected override IEnumerator PlayCore()
        {
            var id = playId;
            yield return new WaitForSeconds(outTime);
            if (id != playId)
            {
                yield break;
            }
            onFadeOut?.Invoke();
            // The remaining wait is TimeSec minus outTime. With TimeSec 2 and outTime 0.5,
            // onFadeOut fires at 0.5 s and onFadeIn at 2 s.
            yield return new WaitForSeconds(TimeSec - outTime);
            if (id != playId)
            {
                yield break;
            }
            onCancel = null;
            onComplete?.Invoke();
            SetActive(false);
        }
        
    }
}
