/*
 * Shows or hides a background image by toggling its GameObject, and sizes the RawImage to the
 * texture's pixel size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Adv
{
    /// <summary>
    /// ADVの背景画像用
    /// </summary>
    public class AdvBackgroundPan : MonoBehaviour
    {
        [SerializeField] RawImage imgBg;

        public void Stop()
        {
            gameObject.SetActive(false);
        }

        public void Play()
        {
            gameObject.SetActive(true);
        }

        public void SetBackground(Texture texture)
        {
            imgBg.texture = texture;
            // A 1920x1080 texture gives a sizeDelta of (1920, 1080).
            imgBg.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
