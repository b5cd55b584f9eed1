/*
 * On Start, resizes this RectTransform to a 1334:750 ratio. For IPhoneX and AndroidWide it matches
 * the canvas width; for IPad it matches the canvas height. Other aspect types are left untouched.
 */
using UnityEngine;

namespace Jallalio {
    public class ImageAspectFitterNarrowHeight : MonoBehaviour {

        void Start() {

            if( CanvasManager.Instance.UIAspect == AspectType.IPhoneX || CanvasManager.Instance.UIAspect == AspectType.AndroidWide ) {

                var rectTransform = GetComponent<RectTransform>();

                var rootCanvasTransform = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();
                var parentWidth = rootCanvasTransform.rect.width;

                var width               = parentWidth;
                // Example: a canvas width of 1600 gives a height of about 899.6.
                var height              = 750f * width / 1334f;
                rectTransform.sizeDelta = new Vector2( width, height );

            }

            else if (CanvasManager.Instance.UIAspect == AspectType.IPad) {

                var rectTransform = GetComponent<RectTransform>();
                var rootCanvasTransform = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();
                var parentHeight = rootCanvasTransform.rect.height;

                // Example: a canvas height of 1000 gives a width of about 1778.7, wider than that
                // canvas.
                var width               = 1334f * parentHeight / 750f;
                var height              = parentHeight;
                rectTransform.sizeDelta = new Vector2( width, height );

            }

        }

    }

}
