/*
 * Shows an event point icon whose texture is loaded from an asset bundle path derived from the
 * event id. Clicks emit that id. Each SetData cancels the previous load before starting a new one.
 * The subscription is also released when the object is destroyed.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Jallalio.UI
{
    public class EventPointIcon : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn;
        [SerializeField]
        private RawImage img;
        private int eventId;

        private IDisposable disposable;


        public static EventPointIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/EventPointIcon";
            var icon = UICreator.Create<EventPointIcon>(path, parent, Vector3.one);
            return icon;
        }
        
        /// <summary>
        /// The current eventId is read at click time, so a later SetData changes what existing
        /// subscribers receive.
        /// </summary>
        public IObservable<int> onClick => btn.OnClickAsObservable().Select( _ => eventId);
        
        public void SetData(int eventId)
        {
            this.eventId = eventId;

            // The old texture is cleared first, so the previous event's icon is not shown while
            // the new one loads.
            img.texture = null;

            // Releasing the earlier load means a slow result for a previous id cannot overwrite
            // the texture set for this one.
            disposable.DisposeSafe();
            disposable = ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToEventPointIcon(eventId), gameObject,true)
                .Subscribe(tex =>
                {
                    img.texture = tex;
                })
                .AddTo(this);
        }

        public void SetButtonEnable(bool b)
        {
            btn.enabled = b;
        }

        private void OnDestroy()
        {
            disposable.DisposeSafe();
        }
    }
}
