/*
 * Loads a character's bust-up texture from an asset bundle. characterID is exposed as the ID the
 * base reads. GetPath returns an empty path for null and AssetPath's bust-up path otherwise.
 * characterID is disposed after the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    /// <summary>
    /// キャラクター立ち絵
    /// </summary>
    public class CharacterBustupImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> characterID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return characterID; } }

        protected override string GetPath(int? id)
        {
            if (!id.HasValue) return string.Empty;
            return AssetPath.ToCharacterBustup(id.Value);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            characterID.Dispose();
        }
    }
}
