/*
 * Drives a scene-change effect through an Animator. In plays the "end" state and Out the "start"
 * state, each first activating the object and returning the new state's length. Stop deactivates
 * it, and SetColorChangeFlag sets the Animator's ColorChange bool.
 */
namespace Jallalio.Adv {
    using UnityEngine;

    /// <summary>
    /// ADVのシーンチェンジ用クラス
    /// </summary>
    public class AdvTransition : MonoBehaviour {
        /// <summary>
        /// シーン演出用Prefab
        /// </summary>
        [SerializeField]
        Animator animator;


        /// <summary>
        /// シーン演出の色変更をしたいときのフラグ
        /// </summary>
        public void SetColorChangeFlag(bool flag) {
            animator.SetBool("ColorChange", flag);
        }

        /// <summary>イン</summary>
        public float In(float time = 1f) {
            gameObject.SetActive(true);

            animator.Play("end");
            // speed is the inverse of time, so time 0.5 plays at double speed and time 2 at half
            // speed.
            animator.speed = 1f / time;
            // Evaluating the Animator at once makes GetCurrentAnimatorStateInfo report the state
            // just played, not the previous one.
            animator.Update(0f);

            return animator.GetCurrentAnimatorStateInfo(0).length;
        }

        /// <summary>アウト</summary>
        public float Out(float time = 1f) {
            gameObject.SetActive(true);

            animator.Play("start");
            animator.speed = 1f / time;
            animator.Update(0f);

            return animator.GetCurrentAnimatorStateInfo(0).length;
        }

        /// <summary>停止</summary>
        public void Stop() {
            gameObject.SetActive(false);
        }
    }
}
