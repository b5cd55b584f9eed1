/*
 * Loads the AtelierMakeAnimBG texture from an asset bundle. The id property is the value the base
 * class reads. GetPath maps null to an empty path and any other id through AssetPath. id is
 * disposed after the base OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class AtelierMakeAnimBG : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> id = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return id; } }

        protected override string GetPath(int? id)
        {
            if (!id.HasValue) return string.Empty;
            return AssetPath.ToAtelierMakeAnimBG(id.Value);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            id.Dispose();
        }
    }
}
