/*
 * Floor piece that lights all its particle systems for displayTime seconds whenever Performance or
 * Play is called. Awake stops every particle, so they stay dark until the first trigger. A new
 * Play stops the running coroutine before starting another, which restarts the lit period.
 */
namespace Jallalio.Quest
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// フロアオブジェクト DRONE用
    /// </summary>
    public class FloorObjectDrone : FloorObject
    {
        /// <summary>
        /// 光源
        /// </summary>
        [SerializeField]
        private ParticleSystem[] particles;

        /// <summary>
        /// 光の点灯している時間
        /// </summary>
        [SerializeField]
        private float displayTime = 1f;

        /// <summary>
        /// 光の実行中のコルーチン
        /// </summary>
        private Coroutine coroutine;

        /// <summary>
        /// 光源を再取得
        /// </summary>
        [ContextMenu("SetParticle")]
        private void SetParticle()
        {
            // Editor context-menu helper that refills the serialized array from the child particle
            // systems; the default GetComponentsInChildren overload skips inactive ones.
            particles = GetComponentsInChildren<ParticleSystem>();
        }

        /// <returns>コルーチン</returns>
        private IEnumerator PlayCoroutine()
        {
            foreach (var particle in particles)
            {
                particle.Play();
            }

            // Particles stop only after this wait, so a Play that interrupts it leaves them lit
            // and waits a full displayTime again.
            yield return new WaitForSeconds(displayTime);
            foreach (var particle in particles)
            {
                particle.Stop();
            }
        }

        /// <summary>
        /// 演出
        /// </summary>
        public override void Performance()
        {
            base.Performance();
            Play();
        }

        /// <summary>
        /// 発動
        /// </summary>
        public void Play()
        {
            // Stopping the earlier run before its Stop step means a repeated trigger extends the
            // lit time instead of ending it early.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(PlayCoroutine());
        }

        private void Awake()
        {
            foreach (var particle in particles)
            {
                particle.Stop();
            }
        }
    }
}
