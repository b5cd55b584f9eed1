/*
 * Quest start overlay that fires onStart after startTime and onComplete once TimeSec has passed.
 * Both are skipped if the run is cancelled or replaced.
 */
using System.Collections;
using System;
using UnityEngine;
using UniRx;

namespace Jallalio.Quest
{
    public class QuestStartEffect : OverlayEffectBase
    {
        private Action onStart;

        [SerializeField]
        private float startTime = 1f;

        public static QuestStartEffect Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/QuestStartEffect";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<QuestStartEffect>();
        }

        public IEnumerator PlayAsCoroutine(Action onStart = null, Action onComplete = null, Action onCancel = null)
        {
            // Stored before the base call, because Init inside that call does not touch onStart
            // and PlayCore reads it later.
            this.onStart = onStart;
            yield return base.PlayAsCoroutine(onComplete, onCancel);
        }

        protected override IEnumerator PlayCore()
        {
            var id = playId;
            yield return new WaitForSeconds(startTime);
            // The id check after each wait lets Cancel stop the run between the two callbacks.
            if (id != playId)
            {
                yield break;
            }
            onStart?.Invoke();
            // With TimeSec 3 and startTime 1, onStart fires at 1 s and completion at 3 s.
            yield return new WaitForSeconds(TimeSec - startTime);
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
