/*
 * Shows a weapon type sprite from the shared sprite references for the value in type; a null value
 * yields no sprite, and the property is disposed on destroy.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class WeaponTypeImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> type = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return type;
            }
        }

        protected override Sprite GetSprite(int? weapon_type)
        {
            if (weapon_type == null)
            {
                return null;
            }

            return SpriteReference.GetWeaponType((int)weapon_type);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            type.Dispose();
        }
    }

}
