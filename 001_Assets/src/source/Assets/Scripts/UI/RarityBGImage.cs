/*
 * Shows a rarity background sprite from the shared sprite references for the value in rarity; a
 * null rarity yields no sprite, and the property is disposed on destroy.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class RarityBGImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> rarity = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return rarity;
            }
        }

        protected override Sprite GetSprite(int? id)
        {
            if (id == null)
            {
                return null;
            }

            return SpriteReference.GetRarityBG((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            rarity.Dispose();
        }
    }
}
