using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    /// <summary>
    /// Shows a unit face texture from an asset bundle for the id in unitID; null and zero ids give
    /// an empty path. OnComplete fires after each texture set, and cleanup is done in a Dispose
    /// override that releases the id property and the subject after the base.
    /// </summary>
    public class UnitFaceImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> unitID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return unitID;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }
            if (id == 0)
            {
                return string.Empty;
            }

            return AssetPath.ToUnitFace((int)id);
        }

        public Subject<Unit> OnComplete { get; } = new Subject<Unit>();

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);
            // Fires whether or not t is null, so listeners also hear about an id with no texture.
            OnComplete?.OnNext(Unit.Default);
        }

        protected override void Dispose()
        {
            base.Dispose();
            unitID?.Dispose();
            OnComplete?.Dispose();
        }
    }
}
