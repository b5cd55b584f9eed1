/*
 * Base for components that load a texture from an asset bundle for each value of a reactive ID and
 * show it in a RawImage. Awake maps every ID to a load observable and, through Switch, follows
 * only the newest one, passing each emitted texture to OnSetTexture. OnDestroy disposes the whole
 * chain.
 */
using System;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	/// <summary>
	/// AssetBundleからTextureを読み込むクラス
	/// </summary>
	[RequireComponent(typeof(RawImage))]
    public abstract class TextureFromAssetBundle<T> : MonoBehaviour
    {
		[SerializeField]
		protected RawImage rawImage;

		private IDisposable disposable = null;

		protected abstract IReadOnlyReactiveProperty<T> ID { get; }
		protected abstract string GetPath(T id);

		public RawImage RawImage
		{
			get
			{
				if (rawImage == null)
				{
					rawImage = gameObject.GetOrAddComponent<RawImage>();
				}
				return rawImage;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Awake()
        {
			disposable = ID
				.Select(id =>
				{
					return Observable.Create<Texture>(observer =>
					{
						// A null ID clears the image and ends that inner sequence without loading.
						if (id == null)
						{
							observer.OnNext(null);
							observer.OnCompleted();
							return Disposable.Empty;
						}

						// 直前まで表示していたテクスチャをクリア
						observer.OnNext(null);

						var path = GetPath(id);
						// With an empty path only the clearing null has been sent, so the image
						// stays cleared.
						if (string.IsNullOrEmpty(path))
						{
							return null;
						}

						var loading = ResourceLoader.LoadFromAssetBundleAsync<Texture>(path, gameObject)
							.Subscribe(observer);

						return loading;
					});
				})
				.Switch()
				.Subscribe(t =>
				{
					OnSetTexture(t);
				});
		}

		protected virtual void OnSetTexture(Texture t)
        {
            RawImage.texture = t;
            RawImage.color = t != null ? Color.white : Color.clear;
        }

		/// <summary>
		/// 終了処理
		/// </summary>
		protected virtual void OnDestroy()
		{
			Dispose();
		}

		protected virtual void Dispose()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

        protected virtual void Reset()
        {
            rawImage = gameObject.GetComponent<RawImage>();
        }
    }
}
