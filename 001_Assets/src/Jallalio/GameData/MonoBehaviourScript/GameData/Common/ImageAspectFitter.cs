/*
 * Sizes this RectTransform to the default canvas's full width, with height = width × 1000 / 1334.
 * This runs on Start when fitOnStart is set, and again whenever Fit is called.
 */
using UnityEngine;

namespace Jallalio {
    // リソースを画面幅に合わせて調整する
    public class ImageAspectFitter : MonoBehaviour {

        // 初期化時にサイズ調整する
        [ SerializeField ] private bool fitOnStart = true;

        void Start() {

            if( fitOnStart ) {
                Fit();
            }

        }

        public void Fit() {

            var rectTransform = GetComponent<RectTransform>();

            var rootCanvasTransform = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();
            var parentWidth         = rootCanvasTransform.rect.width;
            var width               = parentWidth;
            // Example: a canvas width of 1334 gives a height of 1000; a width of 667 gives 500.
            var height              = 1000f * width / 1334f;

            rectTransform.sizeDelta = new Vector2( width, height );

        }

    }

}
