/*
 * Loads a large division texture from an asset bundle, keyed by divisionId. It records the
 * RawImage's color in Awake and restores that color once a non-null texture is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class DivisionLargeImage : TextureFromAssetBundle<int?>
    {
        private Color tmpColor;
        
        public ReactiveProperty<int?> divisionId = new ReactiveProperty<int?>();
        protected override IReadOnlyReactiveProperty<int?> ID { get { return divisionId; } }

        protected override void Awake()
        {
            // 初期化用のイメージはセットされたテクスチャが設定される前に一瞬写る事があるのでαで隠しておく対応
            tmpColor = rawImage.color;
            // The color is captured before base.Awake runs, so it is taken from the prefab before
            // any base setup.
            base.Awake();
        }

        protected override string GetPath(int? id)
        {
            if (!id.HasValue) return string.Empty;
            return AssetPath.ToDivisionLargeImage(id.Value);
        }

        protected override void OnSetTexture(Texture t)
        {
            base.OnSetTexture(t);

            // A null texture leaves the color unchanged; only a non-null texture restores the
            // captured color.
            if (t != null)
            {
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
