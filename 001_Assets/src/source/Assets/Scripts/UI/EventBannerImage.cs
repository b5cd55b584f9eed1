/*
 * Shows an event banner texture from an asset bundle, keyed by the name in the banner property.
 * Null and empty names both map to an empty path; any other name goes to the event banner path
 * builder.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class EventBannerImage : TextureFromAssetBundle<string>
    {
        public ReactiveProperty<string> banner = new ReactiveProperty<string>();

        protected override IReadOnlyReactiveProperty<string> ID
        {
            get
            {
                return banner;
            }
        }

        protected override string GetPath(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            return AssetPath.ToEventBanner(id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            banner.Dispose();
        }
    }
}
