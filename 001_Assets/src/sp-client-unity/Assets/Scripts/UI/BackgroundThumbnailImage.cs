/*
 * Supplies a nullable background id to TextureFromAssetBundle as its ID and maps that id to the
 * background's icon asset path.
 */
using Jallalio.Master;
using UniRx;

namespace Jallalio.UI
{
    public class BackgroundThumbnailImage : TextureFromAssetBundle<int?>
    {
        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return BGId;
            }
        }

        protected override string GetPath(int? id)
        {
            // A null id, or an id with no master entry, yields an empty path instead of throwing.
            if (!id.HasValue)
            {
                return string.Empty;
            }
            
            var background = Background.Get(id.Value);
            if (background == null)
            {
                return string.Empty;
            }
            
            return AssetPath.ToBackgroundIcon(background.file_path);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // BGId is disposed after the base teardown has run.
            BGId.DisposeSafe();
        }

        public ReactiveProperty<int?> BGId = new ReactiveProperty<int?>();
    }
}
