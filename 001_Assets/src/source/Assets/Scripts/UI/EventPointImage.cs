/*
 * Shows an event point image from an asset bundle for the event id in eventId. A null id yields an
 * empty path, and the property is disposed after the base cleanup on destroy.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class EventPointImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> eventId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return eventId;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            return AssetPath.ToEventPointImage((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            eventId.Dispose();
        }
    }
}
