/*
 * Shows a style icon sprite from the shared sprite references for the id in style; a null id
 * yields no sprite, and the property is disposed after the base teardown.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    /// <summary>
    /// スタイルアイコン：SpriteFromAtlasを継承
    /// </summary>
    public class StyleIconImage : SpriteFromAtlas<int?>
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

            return SpriteReference.GetStyleIcon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            style.Dispose();
        }
    }

}
