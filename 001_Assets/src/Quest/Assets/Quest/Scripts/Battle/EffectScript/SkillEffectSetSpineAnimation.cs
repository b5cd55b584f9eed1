using UnityEngine;

namespace Jallalio.Quest
{

    /// <summary>
    /// Plays part of the user's Spine animation through the SkillEffectAnimator base. Before the
    /// base trigger runs, the inspector frame range is converted into normalized start and end
    /// times. The animator is null whenever Effect or its User is null.
    /// </summary>
    public class SkillEffectSetSpineAnimation : SkillEffectAnimator
    {
        [SerializeField
            , Tooltip("アニメーション開始フレーム")]
        int animationStartFrame = 0;
        [SerializeField
            , Tooltip("アニメーション終了フレーム")]
        int animationEndFrame = 0;

        protected override Animator animator
        {
            get
            {
                var effect = Effect;
                var user = effect?.User;
                return user?.SpineAnimator;
            }
        }

        void UpdateAnimationTime()
        {
            // An empty or reversed range falls back to the whole clip, 0 to 1.
            if (animationEndFrame <= animationStartFrame)
            {
                animationStartTime = 0;
                animationEndTime = 1;
                return;
            }

            // Frames are numbered from 1 at 30 per second. Example: start frame 31 with
            // animationLength 2 gives 30/30/2 = 0.5.
            animationStartTime = (animationStartFrame - 1) / 30f / animationLength;
            animationEndTime = (animationEndFrame - 1) / 30f / animationLength;
        }

        protected override void OnTrigger()
        {
            UpdateAnimationTime();
            // The times must be set before the base trigger, which presumably uses them.
            base.OnTrigger();
        }
    }
}
