/*
 * Base for the tween components. Subclasses build the tween in SetTween and store it in tween.
 * This class starts it on enable and kills it on disable when isRestartWhenEnable is set, and
 * always kills it on destroy.
 */
using DG.Tweening;
using UnityEngine;

namespace Jallalio.TweenComponents
{
    public class TweenBase : MonoBehaviour
    {
        protected Tweener tween;

		[SerializeField]protected float duration = 0.5f;
		[SerializeField]protected Ease easingType = Ease.Linear;
		[SerializeField]protected LoopType loopType = LoopType.Yoyo;
		[SerializeField]protected bool isLoop = true;
		[SerializeField]protected bool isRestartWhenEnable = true;

		private void OnEnable()
		{
			// With isRestartWhenEnable off nothing starts by itself, and SetTween must be called
			// from elsewhere.
			if(isRestartWhenEnable)
			{
				SetTween();
			}
		}

		private void OnDisable()
		{
			if(isRestartWhenEnable)
			{
				tween?.Kill();
			}
		}

		private void OnDestroy()
		{
			tween?.Kill();
		}

		public virtual void SetTween()
		{

		}
    }
}
