/*
 * Tweens a Graphic's whole color from from to to over duration, resetting to from first so every
 * enable replays the same transition. The default values go from white to black.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jallalio.TweenComponents
{
    /// <summary>
    /// Colorアニメーション
    /// </summary>
    public class TweenColor : TweenBase
    {
        [SerializeField] Color from = Color.white;
        [SerializeField] Color to = Color.black;

        public override void SetTween()
        {
            var image = GetComponent<Graphic>();
            // No Graphic means no tween is built.
            if (image == null)
            {
                return; 
            }
            image.color = from;
            tween = DOTween.To(() => image.color, color => image.color = color, to, duration)
                        .SetEase(easingType);

            if (isLoop)
            {
                // A loop count of -1 repeats forever, going back and forth with the default Yoyo
                // loop type.
                tween.SetLoops(-1, loopType);
            }
        }
    }
}
