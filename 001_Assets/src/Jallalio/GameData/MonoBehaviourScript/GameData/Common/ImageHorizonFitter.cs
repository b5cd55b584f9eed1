/*
 * On Start, except on IPad, sets this RectTransform's sizeDelta to (1334 − 1334 × its own height /
 * 1000, 0).
 */
using UnityEngine;

namespace Jallalio {
	// imageが基本4:3の想定でスプライトをサイズ変更するところ
	[ RequireComponent(typeof(RectTransform)) ]
	public class ImageHorizonFitter : MonoBehaviour {

		void Start() {
            if (CanvasManager.Instance.UIAspect != AspectType.IPad) {
                var rectTransform = GetComponent<RectTransform>();

                var parentCanvasRect = rectTransform.rect;

                // Reads this object's own rect, not the canvas. Example: height 750 gives 1000.5,
                // so sizeDelta.x becomes 333.5.
                var scale = 1334f * parentCanvasRect.height / 1000;

                var useSize             = 1334f - scale;
                rectTransform.sizeDelta = new Vector2( useSize, 0f );
            }

		}

    }

}
