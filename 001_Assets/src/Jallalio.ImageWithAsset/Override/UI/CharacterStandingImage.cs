/*
 * Loads a character's standing texture from an asset bundle. characterId is exposed as the ID the
 * base reads. GetPath returns an empty path for null and AssetPath's standing-image path
 * otherwise. characterId is disposed after the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    /// <summary>
    /// キャラクターの立ち絵
    /// </summary>
    public class CharacterStandingImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> characterId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return characterId; } }

        protected override string GetPath(int? id)
        {
            if (!id.HasValue) return string.Empty;
            return AssetPath.ToCharacterStandingImage(id.Value);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            characterId.Dispose();
        }
    }
}
