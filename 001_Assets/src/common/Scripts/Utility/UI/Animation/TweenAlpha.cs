/*
 * Fades the alpha of a Graphic on the same GameObject with DOTween, starting from the from value
 * each time SetTween runs. TweenBase decides when that happens and kills the tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jallalio.TweenComponents
{
    /// <summary>
    /// Alphaアニメーション
    /// </summary>
    public class TweenAlpha : TweenBase
    {
        [SerializeField, Range(0f, 1f)] float to;
        [SerializeField, Range(0f, 1f)] float from = 1f;

        public override void SetTween()
        {
            var image = GetComponent<Graphic>();
            // Without a Graphic no tween is built, and the tween field keeps what it held before.
            if (image == null)
            {
                return;
            }

            // 初期化
            var initialColor = image.color;
            // Forcing alpha to from makes each restart begin at the same opacity instead of where
            // a killed tween left it.
            initialColor.a  = from;
            image.color = initialColor;


            tween = DOTween.ToAlpha(() => image.color, color => image.color = color, to, duration)
                        .SetEase(easingType);

            if (isLoop)
            {
                // A loop count of -1 repeats forever.
                tween.SetLoops(-1, loopType);
            }
        }
    }
}
