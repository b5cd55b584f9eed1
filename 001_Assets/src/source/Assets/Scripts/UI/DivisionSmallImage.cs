/*
 * Loads a small division icon texture from an asset bundle whenever divisionId changes, with a
 * null id mapping to an empty path. Awake remembers the raw image's color before the base setup
 * runs, and that color is reapplied whenever a non-null texture is set.
 */
using UniRx;
using UnityEngine.UI;

namespace Jallalio.UI
{
    /// <summary>
    /// ディビジョン小アイコンクラス
    /// </summary>
    public class DivisionSmallImage : TextureFromAssetBundle<int?>
    {
        private UnityEngine.Color tmpColor;

        public ReactiveProperty<int?> divisionId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return divisionId;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            return AssetPath.ToDivisionSmallImage((int)id);
        }

        protected override void Awake()
        {
            tmpColor = rawImage.color;
            base.Awake();
        }

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);

            if (t != null)
            {
                // A null texture leaves the current color as it is.
                rawImage.color = tmpColor;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            divisionId.Dispose();
        }
    }
}
