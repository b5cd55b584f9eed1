/*
 * Shows a help image loaded by path from an asset bundle and sizes its layout element to the
 * texture. Create instantiates the prefab under a parent; SetData resets to a hidden 100x100
 * placeholder and starts the load at the next OnEnable, once. The pending load is disposed when
 * SetData runs again or the object is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Jallalio.Home.Help.UI
{
    public class HelpImage : HelpPartsBase
    {
        const int MAX_WIDTH = 840;
        
        [SerializeField] RawImage image;

        IDisposable loadTextureDisposable;

        public static HelpImage Create(Transform parent)
        {
            string assetPath = "Prefabs/UI/Help/HelpImage";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(assetPath)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<HelpImage>();
        }

        public void SetData(string _path)
        {
            layoutElement.preferredWidth = 100;
            layoutElement.preferredHeight = 100;

            loadTextureDisposable.DisposeSafe();
            // Kept transparent until a texture arrives, so no stale or empty image shows.
            image.color = Color.clear;

            loadTextureDisposable.DisposeSafe();
            loadTextureDisposable = this.OnEnableAsObservable().Take(1)
                .SelectMany(_ =>
                {
                    return ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToHelpImage(_path), gameObject, false, false, LoadPriority.Normal)
                        .Do(tex => { OnTextureLoadComplete(tex); })
                        .Select(__ => Unit.Default);
                })
                .Subscribe()
                .AddTo(this);
        }

        private void OnTextureLoadComplete(Texture t)
        {
            image.texture = t;
            image.color = Color.white;

            var x = t.width;
            var y = t.height;

            if (x > MAX_WIDTH)
            {
                // Scales height by the same ratio to keep aspect, e.g. 1680x600 becomes 840x300.
                y = (int)(MAX_WIDTH / (float)x * y);
                x = MAX_WIDTH;
            }

            layoutElement.preferredWidth = x;
            layoutElement.preferredHeight = y;
        }

        void OnDestroy()
        {
            // Stops a pending load from touching this destroyed component.
            loadTextureDisposable.DisposeSafe();
        }
    }
}
