/*
 * Loads an item icon texture from an asset bundle for the id in itemID and raises OnFinish after
 * each texture set, which ItemImage zips with the frame's OnFinish. Null and zero ids yield an
 * empty path.
 */
using UniRx;

namespace Jallalio.UI
{
    public class ItemRawImage : TextureFromAssetBundle<int?>
    {
        public Subject<Unit> OnFinish = new Subject<Unit>();

        public ReactiveProperty<int?> itemID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return itemID;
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

            return AssetPath.ToItemIcon((int)id);
        }

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);
            // Emitted whether or not t is null, so a missing icon still completes the wait in
            // ItemImage.
            OnFinish?.OnNext(Unit.Default);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            itemID.Dispose();
            OnFinish.Dispose();
        }
    }
}
