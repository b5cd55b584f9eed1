/*
 * Stretches a RectTransform to fill its parent: anchors span the whole parent rect, and zero
 * position and size delta leave no margin.
 */
using UnityEngine;

namespace Jallalio {
    public static class RectTransformExtension {
        public static void FixParent (this RectTransform rt) {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.anchoredPosition = Vector2.zero;
            rt.sizeDelta = Vector2.zero;
        }
    }
}
