/*
 * On Start, resizes this RectTransform to the fixed WIDE_RECT size when CanvasManager reports the
 * AndroidWide aspect; under any other aspect the size is left as authored.
 */
using Jallalio.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
    public class StillFitter : MonoBehaviour
    {
        private static readonly Vector2 WIDE_RECT = new Vector2(1624f, 1217f);

        private RectTransform myRect;

        private void Awake()
        {
            myRect = gameObject.GetComponent<RectTransform>();
        }

        private void Start()
        {
            if (CanvasManager.Instance.UIAspect == AspectType.AndroidWide)
            {
                myRect.sizeDelta = WIDE_RECT;
            }
        }
    }
}
