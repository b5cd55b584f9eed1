/*
 * Plays one configured sound cue after a delay of 0 to 10 seconds when PlaySE is called, and does
 * nothing when no cue name is set. Delayed plays run as coroutines on this component.
 */
namespace Jallalio.Quest
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// ギミック発動時のSE再生
    /// </summary>
    public class QuestGimmickSE : MonoBehaviour
    {
        /// <summary>
        /// 再生するまでの遅延時間
        /// </summary>
        [Range(0f, 10f)]
        [SerializeField]
        private float delayTime;

        /// <summary>
        /// 再生するSEのキュー名称
        /// </summary>
        [SerializeField]
        private string cueName = string.Empty;

        /// <summary>
        /// SE再生
        /// </summary>
        public void PlaySE()
        {
            // 指定なしなら再生しない
            if (string.IsNullOrEmpty(cueName))
            {
                return;
            }

            // Each call starts its own coroutine, so several calls within delayTime each play the
            // cue.
            StartCoroutine(PlaySECore());
        }

        /// <summary>
        /// SE再生
        /// </summary>
        /// <returns>コルーチン用</returns>
        private IEnumerator PlaySECore()
        {
            yield return new WaitForSeconds(delayTime);
            SoundManager.Instance.PlaySE(cueName);
        }

        /// <summary>
        /// OnDestroy 時に呼ばれるメソッド
        /// </summary>
        public void OnDestroy()
        {
            // Stops any delayed play that is still waiting when the component is destroyed.
            StopAllCoroutines();
        }
    }
}
