/*
 * Shows an item icon loaded asynchronously from an asset bundle and resizes its RectTransform to
 * the texture's pixel size.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーItemIcon
    /// </summary>
    public class AdvItemIcon : MonoBehaviour
    {
        public static readonly string PrefabPath = "Adv/Prefabs/ItemIcon";

        [SerializeField]
        private RawImage iconImage = null;

        public RawImage IconImage
        {
            get { return iconImage; }
        }

        public void RectSizeToTextureSize()
        {
            // A 128x64 texture gives a sizeDelta of (128, 64). A texture must already be assigned
            // before this is called.
            IconImage.rectTransform.sizeDelta = new Vector2(IconImage.texture.width, IconImage.texture.height);
        }

        public void LoadIcon (string path)
        {
            // The image stays hidden during the load so the previous texture is not shown, and is
            // enabled once the new one is in place.
            IconImage.enabled = false;

            // AddTo(this) ends the subscription if the component is destroyed before loading
            // finishes.
            ResourceLoader.LoadFromAssetBundleAsync<Texture2D>(path, gameObject).Subscribe(tex =>
            {
                IconImage.texture = tex;
                RectSizeToTextureSize();
                IconImage.enabled = true;
            }).AddTo(this);
        }
    }
}
