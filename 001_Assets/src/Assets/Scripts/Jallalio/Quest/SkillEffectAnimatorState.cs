/*
 * Variant of SkillEffectAnimator that replaces the trigger step. It starts the named state either
 * at an offset matching how late the trigger ran or with Unity's default Play arguments, and can
 * optionally update a Spine skeleton right away.
 */
using UnityEngine;
using Spine.Unity;

namespace Jallalio.Quest
{
	/// <summary>
	/// 指定タイミングで、指定のステートにするアニメーション
	/// </summary> 
	public class SkillEffectAnimatorState : SkillEffectAnimator
	{
        /// <summary>
        /// Updateを呼ぶかどうか
        /// </summary>
        [SerializeField]
        bool isUpdateSkeleton;

        /// <summary>
        /// かなり強引なので修正が不要な部分では時間補正が必要かを決められるように
        /// </summary>
        [SerializeField]
        bool isCorrectionTime = true;

		//---------------------------------------------------------------------
		// Event Methods
		//---------------------------------------------------------------------
		/// <summary>
		/// トリガー発生
		/// </summary>
		protected override void OnTrigger()
		{
			if(animator == null)
			{
				return;
			}

            // Starting at TimeSinceTrigger / animationLength catches up on time already elapsed:
            // length 2 and 0.5 s since the trigger give a normalized start of 0.25. Update(0)
            // applies it immediately, which the default branch does not do.
            if (isCorrectionTime)
            {
                animator.Play(stateName, layer, TimeSinceTrigger / animationLength);
                animator.Update(0);
            }
            else
            {
                animator.Play(stateName);
            }

            // Looks for a SkeletonAnimator on the same object and, if there is one, calls
            // Update(0) on its Skeleton after the state change.
            if (isUpdateSkeleton)
            {
                var skelAnime = this.gameObject.GetComponent<SkeletonAnimator>();
                if (skelAnime != null)
                {
                    skelAnime.Skeleton.Update(0);
                }
            }
		}

	}
}
