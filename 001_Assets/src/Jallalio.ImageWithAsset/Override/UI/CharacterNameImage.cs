/*
 * Loads a unit-name logo texture from an asset bundle for a unit id held in a private property
 * that can be changed only through SetNameImage. GetPath yields an empty path for null or 0, and
 * otherwise AssetPath's gacha character-name path.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;

namespace Jallalio.UI
{
    /// <summary>
    /// ユニット名ロゴ
    /// </summary>
    public class CharacterNameImage : TextureFromAssetBundle<int?>
    {
        private ReactiveProperty<int?> unitID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID { get { return unitID; } }

        public void SetNameImage(int? unitID)
        {
            // SetValueAndForceNotify pushes the value even when it equals the current one, so
            // setting the same unit again still notifies the base.
            this.unitID.SetValueAndForceNotify(unitID);
        }

        protected override string GetPath(int? id)
        {
            if (!id.HasValue) return string.Empty;

            //ureUnity使用時、value=0は画像が存在しないため初期化を行なわないようにする
            //prefab, 画像表示は無くていい、名前だけ欲しい時に使う場合がある
            if (id == 0 && id.HasValue) return string.Empty;

            return AssetPath.ToGachaCharacterName(id.Value);
        }
    }
}
