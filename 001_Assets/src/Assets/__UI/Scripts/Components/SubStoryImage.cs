/*
 * A sub-story character image. ID is backed by fileName, and GetPath maps each id to its asset
 * path for the TextureFromAssetBundle base class to load.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    /// <summary>
    /// クエスト選択、リザルトで使用するサブストーリー用の立ち絵コンポーネントです。
    /// </summary>
    public class SubStoryImage : TextureFromAssetBundle<string>
    {
        protected override IReadOnlyReactiveProperty<string> ID => this.fileName;

        public ReactiveProperty<string> fileName = new ReactiveProperty<string>();

        protected override string GetPath(string id)
        {
            // A null or empty id maps to an empty path instead of building one.
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            return AssetPath.ToSubStoryImage(id);
        }

        /// <summary>
        /// Raw Imageのアルファや色調を変更する。
        /// </summary>
        public void SetColor(Color color)
        {
            this.rawImage.color = color;
        }

        protected override void OnDestroy()
        {
            // Base cleanup runs first, and then the fileName property is disposed.
            base.OnDestroy();
            fileName.DisposeSafe();
        }
    }
}
