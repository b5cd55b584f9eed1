/*
 * Spins a RectTransform around Z forever at a constant speed and stops the tween when the object
 * is destroyed.
 */
using DG.Tweening;
using UnityEngine;

namespace Jallalio.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AutoTurn : MonoBehaviour
    {
        RectTransform rect;
        Tweener tweener;

        void Start()
        {
            rect = GetComponent<RectTransform>();

            // Rotates to 359 degrees over 4.5 seconds with linear easing and FastBeyond360, and
            // loops endlessly (-1).
            tweener = rect.DOLocalRotate(new Vector3(0f, 0f, 359f), 4.5f, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
        }

        void OnDestroy()
        {
            // Killing the tween stops it from driving the transform after the object is gone.
            tweener.Kill();
        }
    }
}
