/*
 * Shows an expedition icon sprite from the shared sprite references for the value in the rare
 * property; a null value yields no sprite.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class ExpeditionImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> rare = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return rare;
            }
        }

        /// <summary>
        /// The parameter shadows the rare field, so this method reads the value passed in, not the
        /// property.
        /// </summary>
        protected override Sprite GetSprite(int? rare)
        {
            if (rare == null)
            {
                return null;
            }

            return SpriteReference.GetExpeditionIcon((int)rare);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            rare.Dispose();
        }
    }
}
