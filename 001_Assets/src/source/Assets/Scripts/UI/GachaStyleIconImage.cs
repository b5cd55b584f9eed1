/*
 * Shows a gacha style icon sprite from the shared sprite references for the id in style; a null id
 * yields no sprite, and the property is disposed on destroy.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class GachaStyleIconImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> style = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return style;
            }
        }

        protected override Sprite GetSprite(int? id)
        {
            if (id == null)
            {
                return null;
            }

            return SpriteReference.GetGachaStyleIcon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            style.Dispose();
        }
    }

}
