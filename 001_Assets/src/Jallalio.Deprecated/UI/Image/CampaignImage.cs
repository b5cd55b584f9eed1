/*
 * Supplies a campaign sprite to the atlas-backed image base. The public type property is exposed
 * as its ID. GetSprite returns null for a null value and otherwise SpriteReference's campaign
 * icon. type is disposed after the base OnDestroy runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class CampaignImage : SpriteFromAtlas<int?>
    {
        public ReactiveProperty<int?> type = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return type; } }

        protected override Sprite GetSprite(int? rare)
        {
            if (null == rare)
            {
                return null;
            }
            return SpriteReference.GetCampaignIcon(rare.Value);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            type.Dispose();
        }

    }
}
