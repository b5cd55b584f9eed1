/*
 * Plays a queue of gacha advertisement particle effects one at a time, advancing on each call to
 * Next. SetData queues (target id, particle pattern) pairs sorted by target id. Next dequeues one
 * and hides the button until its wait timer fires; once the queue is empty it invokes the finish
 * callback and destroys the object. Execute picks the image set for the pattern, points each image
 * at the target id, drives the animator and schedules a sound effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Jallalio.Home.UI
{
    public class GachaAdvertising : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private float waitTime = 3.5f;
        [SerializeField] private float sePlayTiming = 1.75f;
        [SerializeField] private GameObject root;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private GachaAdvertisingImage[] coolParticleImages;
        [SerializeField] private GachaAdvertisingImage[] beautyParticleImages;
        [SerializeField] private GachaAdvertisingImage[] cuteParticleImages;
        /// <summary>
        /// Item1 is the target id and Item2 is the particle pattern.
        /// </summary>
        Queue<Tuple<int, int>> queue;
        private IDisposable timerDisposable;
        private Action onFinish;

        private const string ParamExecuteName = "Execute";
        private const string ParamParticlePatternName = "ParticlePattern";

        public static GachaAdvertising Create()
        {
            const string path = "Prefabs/UI/GachaAdvertising/GachaAdvertising";
            return UICreator.Create<GachaAdvertising>(path, CanvasManager.Instance.DefaultCanvasUIArea);
        }

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// Replaces any earlier queue and callback. It must run before Next, which reads the queue.
        /// </summary>
        public void SetData(Google.Protobuf.Collections.RepeatedField<Spy.Mypage.ResponseIndex.Types.MAd> data, Action onFinish)
        {
            this.onFinish = onFinish;
            queue = new Queue<Tuple<int, int>>();
            data.OrderBy(d => d.TargetId)
                .ForEach(d => { queue.Enqueue(new Tuple<int, int>(d.TargetId, d.ParticlePattern)); });
        }

        public void Next()
        {
            if (queue.Any())
            {
                // Disposing the previous timer stops an earlier wait from showing the button too
                // soon.
                timerDisposable?.Dispose();
                btn.gameObject.SetActive(false);
                timerDisposable = Execute()
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        btn.gameObject.SetActive(true);
                    });
            }
            else
            {
                onFinish?.Invoke();
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Execute a particle.
        /// </summary>
        /// <returns>A time stream to wait end.</returns>
        public IObservable<long> Execute()
        {
            var target = queue.Dequeue();
            // Patterns other than 0, 1 or 2 fall back to the cool images. For example, pattern 2
            // selects cuteParticleImages, and the animator still receives the raw number.
            var particleImages = coolParticleImages;
            if (target.Item2 == 0)
            {
                particleImages = coolParticleImages;
            }
            else if (target.Item2 == 1)
            {
                particleImages = beautyParticleImages;
            }
            else if (target.Item2 == 2)
            {
                particleImages = cuteParticleImages;
            }
            particleImages.ForEach(img =>
            {
                img.path.Value = target.Item1;
            });
            animator.SetInteger(ParamParticlePatternName, target.Item2);
            animator.SetTrigger(ParamExecuteName);
            // The sound timer is bound to this object's lifetime. With the defaults, it plays 1.75
            // s into the 3.5 s wait.
            Observable.Timer(TimeSpan.FromSeconds(sePlayTiming))
                .Take(1)
                .Subscribe(_ =>
                {
                    SoundManager.Instance.PlaySE("GachaGet_2");
                })
                .AddTo(this);
            return Observable.Timer(TimeSpan.FromSeconds(waitTime));
        }
    }
}
