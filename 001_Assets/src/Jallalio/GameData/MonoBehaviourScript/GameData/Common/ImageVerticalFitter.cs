/*
 * On Start, except on IPad, sets sizeDelta to (0, 1000 × own width / 1334 − 750). Example: width
 * 1334 gives 250.
 */
using UnityEngine;

namespace Jallalio {
	// imageが基本4:3の想定でスプライトをサイズ変更するところ
	[ RequireComponent(typeof(RectTransform)) ]
	public class ImageVerticalFitter : MonoBehaviour {

		void Start() {
            if (CanvasManager.Instance.UIAspect != AspectType.IPad) {
                var rectTransform = GetComponent<RectTransform>();

                var parentCanvasRect = rectTransform.rect;

                var scale = 1000f * parentCanvasRect.width / 1334f;

                var useSize      = scale - 750f;
                rectTransform.sizeDelta = new Vector2( 0, useSize );
            }

		}

    }

}
