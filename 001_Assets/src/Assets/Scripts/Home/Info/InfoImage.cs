/*
 * Builds an image entry for the info content. Create instantiates the prefab under a parent.
 * SetData resets the entry to a transparent 100 by 100 placeholder and queues a web image load.
 * OnTextureLoadComplete then shows the texture and sizes the LayoutElement to it. The load
 * subscription is kept in loadTextureDisposable, so a second SetData or OnDestroy can drop a load
 * that is still pending.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using DG.Tweening;

namespace Jallalio.Home.Info
{
    /// <summary>
    /// 画像Prefab
    /// </summary>
    public class InfoImage : InfoPartsBase
    {
        private const int MAX_WIDTH = 1000;
        [SerializeField]
        private RawImage image;
        private IDisposable loadTextureDisposable;

        //
        // static
        //

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        public static InfoImage Create(Transform parent)
        {
            var path = "Prefabs/UI/Info/Parts/InfoImage";
            var infoImage = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            infoImage.transform.SetParent(parent, false);
            return infoImage.GetComponent<InfoImage>();
        }

        public void SetData(string _path)
        {
            layoutElement.preferredWidth = 100;
            layoutElement.preferredHeight = 100;

            loadTextureDisposable.DisposeSafe();
            image.color = Color.clear;

            // The LoadWebImage observable is built when SetData runs but is subscribed only after
            // the first OnEnable, and Take(1) ignores later ones. An entry that is never enabled
            // therefore never shows its texture. AddTo(this) also ends the subscription when the
            // object is destroyed.
            loadTextureDisposable.DisposeSafe();
            // 画像が破棄されてたらキャンセルする
            loadTextureDisposable = this.OnEnableAsObservable()
                .Take(1)
                .SelectMany(ResourceLoader
                .LoadWebImage(_path, gameObject)// ロード
                .Do(tex => { OnTextureLoadComplete(tex); })
                .Select(_ => Unit.Default)
                )
                .Subscribe()
                .AddTo(this);
        }

        /// <summary>
        /// 画像読み込みコールバック
        /// </summary>
        private void OnTextureLoadComplete(Texture t)
        {
            image.texture = t;
            image.color = Color.white;

            // 読み込んだ画像から横幅が1000を超えてたら縮小する
            var width = t.width;
            var height = t.height;
            // The aspect ratio is kept: a 2000x500 texture gives height 1000 / 2000 * 500 = 250
            // and width 1000, and the int cast truncates any fraction. Textures 1000 wide or
            // narrower keep their own pixel size.
            if (width > MAX_WIDTH)
            {
                height = (int)((float)MAX_WIDTH / width * height);
                width = MAX_WIDTH;
            }
            // LayoutElementの倍率をセット
            layoutElement.preferredWidth = width;
            layoutElement.preferredHeight = height;
        }

        //
        // MonoBehaviour
        //

        private void OnDestroy()
        {
            loadTextureDisposable.DisposeSafe();
        }
    }
}
