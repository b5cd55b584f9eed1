/*
 * Shows a weapon texture from an asset bundle for the id in weaponID; a null id yields an empty
 * path, and the property is disposed after the base teardown.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class WeaponImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> weaponID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return weaponID;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            return AssetPath.ToWeapon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            weaponID.Dispose();
        }
    }
}
