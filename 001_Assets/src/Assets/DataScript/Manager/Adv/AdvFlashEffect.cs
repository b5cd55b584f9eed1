/*
 * Flashes an image by showing it in given colors at scheduled times, one frame each. Each Play
 * call cancels the previous schedule. The timers are held in a CompositeDisposable that is
 * disposed on Dispose, disable or destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーフラッシュエフェクト
    /// </summary>
    public class AdvFlashEffect : MonoBehaviour ,IDisposable
    {
        [SerializeField]
        private Image image = null;

        /// <summary>
        /// Holds the pending timers of the current Play call.
        /// </summary>
        private CompositeDisposable disposable;

        /// <summary>
        /// 一回フラッシュする
        /// </summary>
        /// <param name="times"></param>
        /// <param name="colors"></param>
        public void Play(float[] times, Color[] colors)
        {
            // Cancels flashes still scheduled from an earlier call.
            if (disposable != null)
                disposable.Dispose();

            disposable = new CompositeDisposable();

            // With mismatched lengths nothing is scheduled, although earlier flashes have already
            // been cancelled.
            if (times.Length != colors.Length)
                return;

            for (int i=0;i<times.Length;i++)
            {
                // Copied into a local so that each closure captures its own color.
                var color = colors[i];

                // Times are seconds from the Play call, not gaps between flashes.
                Observable.Timer(TimeSpan.FromSeconds(times[i])).Subscribe(_ =>
                {
                    image.color = color;
                    image.gameObject.SetActive(true);

                    // Hides the image one frame later. This inner timer is not added to the
                    // disposable, so the hide still runs after Dispose.
                    Observable.TimerFrame(1).Subscribe(__ =>
                    {
                        image.gameObject.SetActive(false);
                    });
                }).AddTo(disposable);
            }
        }

        /// <summary>
        /// 一回フラッシュする
        /// </summary>
        /// <param name="time"></param>
        /// <param name="count"></param>
        /// <param name="color"></param>
        public void Play(float time, int count, Color color)
        {
            var times = new float[count];
            var colors = new Color[count];
            for (int i=0;i<count;i++)
            {
                colors[i] = color;
                // Spreads count flashes evenly, starting at 0. A time of 1.0 with count 4 gives 0,
                // 0.25, 0.5 and 0.75. A count of 0 schedules nothing.
                times[i] = time / count * i;
            }

            Play(times, colors);
        }

        public void Dispose()
        {
			if (disposable != null)
			{
				disposable.Dispose();
				disposable = null;
			}
        }

        /// <summary>
        /// Disabling the object cancels pending flashes, so they do not fire while it is hidden.
        /// </summary>
        private void OnDisable()
        {
            Dispose();
        }

        private void OnDestroy()
        {
            Dispose();
        }
    }
}
