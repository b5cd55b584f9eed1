/*
 * Shows a gimmick icon texture from an asset bundle for the id in gimmickId; a null id yields an
 * empty path, and the property is disposed after the base cleanup.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class GimmickImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> gimmickId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return gimmickId;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            return AssetPath.ToGimmickIcon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            gimmickId.Dispose();
        }
    }
}
