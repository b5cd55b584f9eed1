/*
 * Shows a gacha advertising texture from an asset bundle. The path property holds a nullable gacha
 * id rather than a path; GetPath turns it into the asset path, or an empty path for null.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class GachaAdvertisingImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> path = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return path;
            }
        }

        protected override string GetPath(int? gachaId)
        {
            if (gachaId == null)
            {
                return string.Empty;
            }

            return AssetPath.ToGachaAdvertising((int)gachaId);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            path.Dispose();
        }
    }
}
