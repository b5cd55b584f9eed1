/*
 * Base for timeline pins. The Create methods of subclasses call Initialize, which sets the icon
 * through the overridable SetIcon(int) and then sets the side. The icon texture is read from an
 * asset bundle directly if it is already loaded, and asynchronously otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Quest.UI
{
    public class TimeLinePin : MonoBehaviour
    {
        [SerializeField]
        protected RawImage imgIcon;

        public float PositionValue { get; set; }

        public Side UpOrDown { get; private set; }

        public int Priority { get; private set; }

        protected void Initialize(int id, Side side)
        {
            SetIcon(id);
            SetSide(side);
        }

        /// <summary>
        /// Empty here; subclasses override it with a path lookup.
        /// </summary>
        public virtual void SetIcon(int id)
        {
        }

        public void SetPriority(int priority)
        {
            Priority = priority;
        }

        protected void SetIcon(string path)
        {
            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                imgIcon.texture = ResourceLoader.LoadFromAssetBundle<Texture>(path, gameObject);
            }
            else
            {
                // AddTo disposes the subscription when this GameObject is destroyed, so a texture
                // that arrives late is not assigned.
                ResourceLoader
                    .LoadFromAssetBundleAsync<Texture>(path, gameObject)
                    .Subscribe(texture =>
                        {
                            imgIcon.texture = texture;
                        })
                    .AddTo(gameObject);
            }
        }

        protected void SetSide(Side side)
        {
            UpOrDown = side;

            var scale = transform.localScale;
            // The down side flips the y scale to -1, and the icon gets the same scale.
            scale.y = side == Side.UpSide ? 1 : -1;
            transform.localScale = scale;
            imgIcon.transform.localScale = scale;
        }

        public enum Side
        {
            UpSide,
            DownSide
        }
    }
}
