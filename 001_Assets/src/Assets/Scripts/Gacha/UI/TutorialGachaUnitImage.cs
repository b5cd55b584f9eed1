/*
 * Loads a tutorial gacha unit image from an asset bundle into a RawImage, like StepupUnitImage but
 * with its own path and a color reset. Load starts only on subscribe; once the texture arrives, it
 * emits once and completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.IO;

namespace Jallalio.Home.Gacha.UI
{
    public class TutorialGachaUnitImage : MonoBehaviour
    {
        [SerializeField]
        private RawImage img;

        #region public method
        /// <summary>
        /// 画像をロードする
        /// </summary>
        /// <param name="gachaId"></param>
        /// <returns></returns>
        public IObservable<Unit> SetImage(int gachaId)
        {
            var path = AssetPath.ToTutorialGachaUnitImage(gachaId);
            return Load(path);
        }
        #endregion
        #region private method
        /// <summary>
        /// アセットバンドルからテクスチャをロードして表示する
        /// </summary>
        /// <param name="path"></param>
        public IObservable<Unit> Load(string path)
        {
            // Disposing the returned subscription also disposes the loader subscription; if the
            // loader never emits, this observable never completes.
            return Observable.Create<Unit>((observer) =>
            {
                return ResourceLoader
                    .LoadFromAssetBundleAsync<Texture>(path, gameObject)
                    .Subscribe(tex =>
                {
                    img.texture = tex;
                    // The color is set to white only for a non-null texture; a null result clears
                    // the texture and leaves the color as it was.
                    if (tex != null)
                        img.color = Color.white;
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }
        #endregion

        /// <summary>
        /// Editor Reset hook that picks up the RawImage on this object.
        /// </summary>
        void Reset()
        {
            img = GetComponent<RawImage>();
        }
    }
}
