/*
 * Resizes this RectTransform to match the size of the default canvas taken from CanvasManager when
 * Start runs. With full-stretch anchors, sizeDelta gets the difference between the canvas size and
 * the current size. With any other anchors, sizeDelta is set straight to the canvas size.
 */
using UnityEngine;

namespace Jallalio
{
    [RequireComponent(typeof(RectTransform))]
    public class MatchImageWithCanvasSize : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            var rect = GetComponent<RectTransform>();
            var canvasSize = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>().rect;
            var delta = Vector2.zero;
            // Full-stretch anchors span the parent, so sizeDelta adds to the parent span. For
            // example, a 1080x1920 canvas and a 1000x1800 rect give 80x120.
            if (rect.anchorMin==Vector2.zero && rect.anchorMax==Vector2.one) {
                var rectSize = rect.rect;
                float widthDelta = canvasSize.width - rectSize.width;
                float heithhtDelta = canvasSize.height - rectSize.height;
                delta = new Vector2(widthDelta, heithhtDelta);
            }
            else
            {
                // With other anchors, sizeDelta acts as the size itself, so the canvas width and
                // height are used as they are.
                delta = new Vector2(canvasSize.width, canvasSize.height);
            }
            rect.sizeDelta= delta;
        }
    }
}
