/*
 * Loads an event place image from an asset bundle through its base class, keyed by the object id
 * that SetData puts in a reactive property. It can also dim the image gray.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class PlaceImage : TextureFromAssetBundle<int?>
    {
        protected override UniRx.IReadOnlyReactiveProperty<int?> ID
        {
            get { return objectId; }
        }

        private bool isGrayout;

        readonly Color NORMAL_COLOR = Color.white;
        /// <summary>
        /// Tints the texture to half brightness.
        /// </summary>
        readonly Color GRAYOUT_COLOR = new Color(0.5f, 0.5f, 0.5f);

        UniRx.ReactiveProperty<int?> objectId = new UniRx.ReactiveProperty<int?>();

        /// <summary>
        /// 面オブジェクトIDをセットする
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="grayout"></param>
        public void SetData(int? objectId, bool grayout)
        {
            this.objectId.Value = objectId;

            isGrayout = grayout;

            // Grayout applies now if a texture is already shown; otherwise OnSetTexture applies it
            // when a texture arrives.
            if (rawImage.texture != null)
            {
                UpdateGrayout();
            }
        }

        protected override void OnSetTexture(Texture t)
        {
            base.OnSetTexture(t);

            if (t != null)
            {
                UpdateGrayout();
            }
        }

        // グレーアウトの更新
        private void UpdateGrayout()
        {
            rawImage.color = isGrayout
                ? GRAYOUT_COLOR
                : NORMAL_COLOR;
        }

        protected override string GetPath(int? id)
        {
            // A null id yields an empty path instead of an asset path.
            if (!id.HasValue)
            {
                return string.Empty;
            }

            return AssetPath.ToEventPlaceImage(id.Value);
        }

        protected override void  OnDestroy()
        {
            base.OnDestroy();
            // Disposes the id property after the base cleanup.
            objectId.DisposeSafe();
        }
    }
}
