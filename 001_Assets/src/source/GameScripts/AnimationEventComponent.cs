/*
 * Exposes public methods that act on this object's Animator and on an optional second target
 * object: turning an Animator off, deactivating or destroying an object, and writing Animator
 * parameters. Awake caches the object's own Animator, which RequireComponent guarantees is
 * present. It also caches the target's Animator if a target was set in the inspector, and
 * SetTarget can replace both later. Parameter writers on this object do nothing while it is
 * inactive in the hierarchy. The target variants need both a cached target Animator and an active
 * target.
 */
using UnityEngine;

namespace Jallalio
{
	[RequireComponent(typeof(Animator))]
    public class AnimationEventComponent : MonoBehaviour
    {
		[SerializeField]
		private GameObject target;

        protected Animator animator;
		protected Animator targetAnimator;

        protected virtual void Awake()
        {
            animator = this.gameObject.GetComponent<Animator>();
			// Without a target, targetAnimator stays null, and the Target* disable and parameter
			// methods then do nothing.
			if (target != null) {
				targetAnimator = target.GetComponent<Animator> ();
			}
        }

        // DisableAnimator
        public void DisableAnimator()
        {
            animator.enabled = false;
        }

		// InactiveGameObject
		public void InactiveGameObject()
		{
			this.gameObject.SetActive (false);
		}

        // Destroy
        public void DestroyGameObject()
        {
            Destroy(this.gameObject);
        }

        public void SetSpeed( float spd )
        {
            animator.speed = spd;
        }

        public void SetTrigger(string parameterName)
        {
            // Skipped while inactive in the hierarchy, so a call that reaches a deactivated object
            // changes no parameter.
            if (!this.gameObject.activeInHierarchy) {
                return;
            }
            animator.SetTrigger(parameterName);
        }

        public void ResetTrigger(string parameterName)
        {
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
            animator.ResetTrigger(parameterName);
        }

        public void SetBool(string parameterName)
        {
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
            animator.SetBool(parameterName, true);
        }

        public void ResetBool(string parameterName)
        {
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
            animator.SetBool(parameterName, false);
        }

        public void SetInteger(string parameterName, int value)
        {
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
            animator.SetInteger(parameterName, value);
        }

        public void MinusParameterValue(string parameterName)
        {
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
            // Reads the current integer and writes it back one lower, so 3 becomes 2; there is no
            // floor, so 0 becomes -1.
            animator.SetInteger(parameterName, animator.GetInteger(parameterName) - 1);
        }

		public void SetTarget( GameObject go )
		{
			target = go;
			// The cached Animator is looked up again only when a non-null target is given.
			if (target != null) {
				targetAnimator = target.GetComponent<Animator>();
			}
		}

		// Destroy
		public void TargetDestroyGameObject()
		{
			// This checks the target object itself, not its Animator, so a target without an
			// Animator can still be destroyed.
			if (target != null) {
				Destroy (target);
			}

		}

		// DisableAnimator
		public void TargetDisableAnimator()
		{
			if (targetAnimator != null) {
				targetAnimator.enabled = false;
			}
		}

		public void TargetSetTrigger(string parameterName)
		{
			// Needs both a cached target Animator and an active target; otherwise the trigger is
			// dropped, not queued.
			if ( targetAnimator != null && target.activeInHierarchy ) {
				targetAnimator.SetTrigger(parameterName);
			}
		}

		public void TargetSetBool(string parameterName)
		{
			if (targetAnimator != null && target.activeInHierarchy) {
				targetAnimator.SetBool(parameterName, true);
			}
		}

		public void TargetResetBool(string parameterName)
		{
			if (targetAnimator != null && target.activeInHierarchy) {
				targetAnimator.SetBool(parameterName, false);
			}
		}
    }
}
