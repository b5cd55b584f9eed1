/*
 * Shows a gacha's logo texture loaded from an asset bundle. SetImage maps a gacha id to the logo
 * path, and Load returns a cold stream that starts the load only when subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaLogo : MonoBehaviour
    {
        [SerializeField] RawImage img;

        public IObservable<Unit> SetImage(int gachaId)
        {
            var path = AssetPath.ToGachaLogo(gachaId);
            return Load(path);
        }

        public IObservable<Unit> Load(string path)
        {
            // Emits one Unit and completes after the texture is assigned; disposing the
            // subscription disposes the inner load subscription.
            return Observable.Create<Unit>(observer => {
                return ResourceLoader.LoadFromAssetBundleAsync<Texture>(path, gameObject)
                    .Subscribe(tex => {
                        img.texture = tex;
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });
            });
        }

        ///////////////////////////////////////////////////////////////////////
        // Unity Event
        ///////////////////////////////////////////////////////////////////////

        void Reset()
        {
            img = GetComponent<RawImage>();
        }

    }
}
