/*
 * Moves the transform's local position by diff from a start point captured once, looping by
 * default. SetTweenOnce starts it only on its first call, while TweenBase's enable path calls
 * SetTween every time.
 */
using UnityEngine;
using DG.Tweening;

namespace Jallalio.TweenComponents
{
    /// <summary>
    /// LocalPositionアニメーション
    /// </summary>
    public class TweenLocalPosition : TweenBase
    {
        [SerializeField] Vector3 diff = Vector3.zero;

        /// <summary>
        /// Captured on the first SetTween and reused on every later one.
        /// </summary>
        private Vector3? from;
        private bool isInit;

        public void SetTweenOnce()
        {
            if(isInit)
            {
                return;
            }
            // isInit guards only this method, not the OnEnable path.
            isInit = true;
            SetTween();
        }

        public override void SetTween()
        {
            if(from == null)
            {
                from = this.transform.localPosition;
            }

            //これがないと位置が復元できない
            var to = (Vector3)from + diff;
            tween = DOTween.To(() => (Vector3)from, pos => this.transform.localPosition = pos, to, duration)
                        .SetEase(easingType);

            if (isLoop)
            {
                tween.SetLoops(-1, loopType);
            }
        }
    }
}
