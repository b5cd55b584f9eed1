/*
 * A press effect for ButtonEx that scales this transform to 0.9 on pointer down and back to 1 on
 * pointer up, each with a 0.1 s linear tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Jallalio.UI
{
    public class TransitionTweenerType1 : ButtonTransitionHandlerBase
    {
        /// <summary>
        /// The tween reads the current scale when it starts, so releasing mid-shrink grows back
        /// from wherever the scale had reached.
        /// </summary>
        public override void OnPointerDown(PointerEventData data)
        {
            tweener = DOTween.To(
                () => transform.localScale,
                ( Vector3 val) => { transform.localScale = val; },
                Vector3.one * 0.9f,
                0.1f
            ).SetEase(Ease.Linear);
        }

        public override void OnPointerUp(PointerEventData data)
        {
            tweener = DOTween.To(
                () => transform.localScale,
                ( Vector3 val) => { transform.localScale = val; },
                Vector3.one * 1.0f,
                0.1f
            ).SetEase(Ease.Linear);
        }
    }
}
