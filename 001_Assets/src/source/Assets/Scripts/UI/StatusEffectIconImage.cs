/*
 * Shows a status effect icon taken by name from a serialized sprite atlas, where the name joins a
 * prefix for the current icon type with the numeric id. SetIconType switches the prefix and resets
 * the id to -1.
 */
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

namespace Jallalio.UI
{
    public class StatusEffectIconImage : SpriteFromAtlas<int?>
    {
        [SerializeField] private StatusEffectIconType iconType;

        [SerializeField] private SpriteAtlas atlas;

        public ReactiveProperty<int?> id = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return id ;
            }
        }

        /// <summary>
        /// The parameter shadows the id field, so this reads the value passed in.
        /// </summary>
        protected override Sprite GetSprite(int? id)
        {
            if (id == null)
            {
                return null;
            }

            return atlas.GetSprite(GetIconName((int)id));
        }

        public void SetIconType(StatusEffectIconType iconType)
        {
            this.iconType = iconType;
            // Replaces the current id so callers set the real id afterwards; if the id is already
            // -1 no change is published.
            id.Value = -1;
        }

        private string GetIconName(int id)
        {
            switch (iconType)
            {
                case StatusEffectIconType.StatusAilment:
                    // e.g. id 3 under Buff gives "buff_icon_3"; the other types only change the
                    // prefix.
                    return $"status_ailment_icon_{id}";
                case  StatusEffectIconType.Buff:
                    return $"buff_icon_{id}";
                case StatusEffectIconType.Debuff:
                    return $"debuff_icon_{id}";
                case StatusEffectIconType.IntervalEffect:
                    return $"interval_effect_icon_{id}";
                // An unknown type yields an empty name for the atlas lookup.
                default:  
                    return string.Empty;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            id.Dispose();
        }
    }
}
