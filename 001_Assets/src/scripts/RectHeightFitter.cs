/*
 * At start, and only when the canvas manager reports the iPad aspect, sets this RectTransform's
 * size delta to zero width and to the default canvas height minus this rect's current height.
 */
using UnityEngine;
using Jallalio;
using Jallalio.UI;

namespace Jallalio
{
  public class RectHeightFitter : MonoBehaviour
  {
    public RectHeightFitter()
    {
    }
    void Start(){
      if (CanvasManager.Instance.UIAspect == AspectType.IPad){

        RectTransform rt = GetComponent<RectTransform>();

        float defaultSizeHeight =  CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>().rect.height;
        float diff = defaultSizeHeight - rt.rect.height;
        rt.sizeDelta = new Vector2(0f, diff);
      }
    }
  }
}
