/*
 * On Start, sizes this RectTransform to the default canvas height, minus twice BandHeight on
 * AndroidNarrow. Width keeps the SourceImageSize ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio {

    public class ImageAspectFitterBasedVert : MonoBehaviour {

        /// <summary>
        /// 配置するスプライトのサイズ
        /// </summary>
        [ SerializeField ] private Vector2 SourceImageSize;

        void Awake() {

            // An unset size would make the width divide by zero, so it falls back to 1334 × 1000.
            if( SourceImageSize == Vector2.zero ) {
                SourceImageSize = new Vector2(1334, 1000);
            }

        }

        void Start() {

            var rectTransform = GetComponent<RectTransform>();

            var rootCanvasTransform = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();

            float height;

            height = rootCanvasTransform.rect.height;

            if (CanvasManager.Instance.UIAspect == AspectType.AndroidNarrow) {
                height -= CanvasManager.Instance.BandHeight * 2;
            }

            // Example: height 750 with the 1334 × 1000 source gives a width of 1000.5.
            var width             = SourceImageSize.x * height / SourceImageSize.y;

            rectTransform.sizeDelta = new Vector2( width, height );

        }

    }

}
