/*
 * An Event archive entry that shows the banner of one event.
 */
using System;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class EventContent : ArchiveContentBase
    {
        [SerializeField] private RawImage image;

        /// <summary>
        /// Instantiates the EventContent prefab under parent.
        /// </summary>
        public static EventContent Create(Transform parent)
        {
            var path = "Prefabs/UI/ScenarioArchive/EventContent";
            return UICreator.Create<EventContent>(path, parent);
        }

        public RawImage imgLogo => image;

        /// <summary>
        /// Looks up the event master for eventId and builds the banner path from its banner_img. It
        /// then loads the texture asynchronously from an asset bundle tied to this gameObject,
        /// assigns it to the image and emits Unit. Nothing loads until the result is subscribed.
        /// </summary>
        public IObservable<Unit> LoadLogo(int eventId)
        {
            var eventMaster = Jallalio.Master.Event.Get(eventId);
            var path = AssetPath.ToEventBanner(eventMaster.banner_img);
            return ResourceLoader.LoadFromAssetBundleAsync<Texture>(path, gameObject).Do(t => imgLogo.texture = t).Select(_ => Unit.Default);
        }
    }
}
