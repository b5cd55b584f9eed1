/*
 * Puts an Animator on the same GameObject into a named state when the trigger fires, and can also
 * scrub that state by hand for the rest of the event. The normalized start and end points are
 * animationStartTime and animationEndTime. When the end is below 1.0, the Animator is disabled and
 * OnUpdate sets the pose each frame from the time since the trigger divided by animationLength.
 * Playback speed changes are passed straight to the Animator.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// 特定タイミングで、指定のステートにするアニメーション
    /// </summary>
    public class SkillEffectAnimator : SkillEventTimeEnable
    {
        //---------------------------------------------------------------------
        // serializeField
        //---------------------------------------------------------------------

        /// <summary>
        /// ステート名
        /// </summary>
        [SerializeField, Tooltip("ステート名")]
        protected string stateName = string.Empty;

        /// <summary>
        /// レイヤー
        /// </summary>
        [SerializeField, Tooltip("レイヤー")]
        protected int layer;

        /// <summary>
        /// アニメーション終了時間
        /// </summary>
        protected float animationEndTime = 1.0f;

        /// <summary>
        /// アニメーションの長さ
        /// </summary>
        [SerializeField, Tooltip("アニメーションの長さ\n自動更新されます")]
        protected float animationLength;

        /// <summary>
        /// アニメーション開始時間
        /// </summary>
        protected float animationStartTime;



        //---------------------------------------------------------------------
        // properties
        //---------------------------------------------------------------------

        /// <summary>
        /// Animator
        /// </summary>
        private Animator _animator;
        /// <summary>
        /// Looked up lazily and cached. Unity's null check makes it search again if the cached
        /// Animator was destroyed, and it stays null when the GameObject has no Animator.
        /// </summary>
        protected virtual Animator animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = this.gameObject.GetComponent<Animator>();
                }
                return _animator;
            }
        }



        //---------------------------------------------------------------------
        // Event Methods
        //---------------------------------------------------------------------

        public override void OnSpeedChanged(float speed)
        {
            // Animator.speed scales how fast the Animator advances on its own, so it only matters
            // while the Animator is enabled.
            animator.speed = speed;
        }


        /// <summary>
        /// 開始
        /// </summary>
        protected override void OnTrigger()

        {
            // Without an Animator on the object the trigger does nothing.
            if (animator == null)
            {
                return;
            }

            // An end point below 1.0 means manual scrubbing, so the Animator is switched off to
            // keep it from advancing by itself. With the default 1.0 it stays on and plays
            // normally.
            animator.enabled = (this.animationEndTime >= 1.0f);

            // normalizedTime is a fraction of the clip, so 0 is the beginning and 0.5 halfway.
            // Update(0) applies that pose this frame without advancing time.
            animator.Play(stateName, layer, animationStartTime);
            animator.Update(0);
        }


        /// <summary>
        /// 更新
        /// </summary>
        protected override void OnUpdate()
        {
            // There is nothing to scrub when the Animator is missing, when it plays freely (end at
            // 1.0 or more), or when the event has zero length.
            if (animator == null || animationEndTime >= 1.0f || this.EventEndTime == this.EventStartTime)
            {
                return;
            }

            // Seconds since the trigger become clip fractions. With start 0, length 2 and end 0.5,
            // 0.6 s gives 0.3, and 1.4 s gives 0.7, clamped to 0.5. A length of 0 yields infinity,
            // which Min also clamps to the end.
            float posTime = Mathf.Min(this.animationEndTime, this.animationStartTime + this.TimeSinceTrigger / animationLength);
            animator.Play(stateName, layer, posTime);
            animator.Update(0);
        }

    }
}
