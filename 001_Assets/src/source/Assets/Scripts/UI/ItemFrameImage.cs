/*
 * Loads an item's frame texture from an asset bundle for the id in bgId, and raises OnFinish each
 * time a texture is set so ItemImage can wait for frame and item together. Null and zero ids both
 * yield an empty path.
 */
using UniRx;

namespace Jallalio.UI
{
    public class ItemFrameImage : TextureFromAssetBundle<int?>
    {
        public Subject<Unit> OnFinish = new Subject<Unit>();

        public ReactiveProperty<int?> bgId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return bgId;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            if (id == 0)
            {
                return string.Empty;
            }

            return AssetPath.ToItemFrame((int)id);
        }

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);
            // Emitted whether or not t is null.
            OnFinish?.OnNext(Unit.Default);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            bgId.Dispose();
            OnFinish.Dispose();
        }
    }
}
