/*
 * A press effect for ButtonEx: on pointer down it fades a set of graphics to pressedColor, and on
 * pointer up it fades them back to normalColor. All graphics fade together over duration seconds
 * through one DOTween sequence.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class TransitionResourceIconButton : ButtonTransitionHandlerBase
    {
        [SerializeField]
        private Graphic[] targetGraphics;

        private Sequence animSequence;

        [SerializeField]
        private Color normalColor = Color.white;
        [SerializeField]
        private Color pressedColor = new Color(0.78f, 0.78f, 0.78f, 1.0f);
        [SerializeField]
        private float duration = 0.1f;

        /// <summary>
        /// New values take effect from the next press or release; a tween already running keeps its
        /// old target.
        /// </summary>
        public void SetAnim(Color normalColor, Color pressedColor, float duration)
        {
            this.normalColor = normalColor;
            this.pressedColor = pressedColor;
            this.duration = duration;
        }
        
        public override void OnPointerDown(PointerEventData data)
        {
            base.OnPointerDown(data);

            // With nothing assigned, the first press collects every Graphic on this object and its
            // children, inactive ones included, and keeps the list in the field for later presses.
            if(targetGraphics == null || !targetGraphics.Any()) {
                targetGraphics = gameObject.GetComponentsInChildren<Graphic>(true);
            }

            if(targetGraphics == null || !targetGraphics.Any()) return;

            // Killing the old sequence stops a release tween that is still running, so the two
            // don't fight over the same colors.
            if(animSequence != null) animSequence.Kill();
            animSequence = DOTween.Sequence();

            for (int i = 0; i < targetGraphics.Length; i++)
            {
                animSequence.Join(targetGraphics[i].DOColor(pressedColor, duration));
            }

            animSequence.Play();
        }

        public override void OnPointerUp(PointerEventData data)
        {
            base.OnPointerUp(data);

            // A pointer-up before any press, with an empty list, does nothing, since the list is
            // only filled on press.
            if(targetGraphics == null || !targetGraphics.Any()) return;

            if(animSequence != null) animSequence.Kill();
            animSequence = DOTween.Sequence();

            for (int i = 0; i < targetGraphics.Length; i++)
            {
                animSequence.Join(targetGraphics[i].DOColor(normalColor, duration));
            }
            
            animSequence.Play();
        }

        /// <summary>
        /// Kills the sequence so it doesn't keep driving the graphics of a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            if(animSequence != null) animSequence.Kill();
        }
    }
}
