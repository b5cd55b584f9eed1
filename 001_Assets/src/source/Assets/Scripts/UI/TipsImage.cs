/*
 * Shows a tips image texture from an asset bundle keyed by the name in image; null or empty names
 * give an empty path. After each texture is applied, the optional onSet callback receives that
 * same texture.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class TipsImage : TextureFromAssetBundle<string>
    {
        public Action<Texture> onSet;
        public ReactiveProperty<string> image = new ReactiveProperty<string>();

        protected override IReadOnlyReactiveProperty<string> ID
        {
            get
            {
                return image;
            }
        }

        protected override string GetPath(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            return AssetPath.ToTipsImage(id);
        }

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);

            onSet?.Invoke(t);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            image.Dispose();
        }
    }
}
