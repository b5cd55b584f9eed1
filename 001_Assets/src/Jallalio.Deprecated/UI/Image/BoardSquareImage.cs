/*
 * Supplies a board-square sprite to the atlas-backed image base. The public type property is
 * exposed as the ID the base reads. GetSprite turns a null type into no sprite and any other value
 * into SpriteReference's board-square icon. OnDestroy disposes type after the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class BoardSquareImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> type = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return type; } }

        protected override Sprite GetSprite(int? square_type)
        {
            if (null == square_type)
            {
                return null;
            }
            return SpriteReference.GetBoardSquareIcon(square_type.Value);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            type.Dispose();
        }

    }
}
