/*
 * A tips panel that loads its image from an asset bundle and can be cloned next to itself.
 * LoadImage returns a cold observable: the texture is cleared at call time, but loading starts
 * only on subscribe and ends with one Unit once the texture is set.
 */
using System;
using Jallalio.Master;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class TipsElement : MonoBehaviour
	{
        [SerializeField]
        private RawImage rawImage;

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public IObservable<Unit> LoadImage(string path)
		{
			rawImage.texture = null;
			return Observable.Create<Unit>((observer => 
			{
				var loadTex = path.LoadFromAssetBundleAsync<Texture>(gameObject, enableLogging: false);
				return loadTex.Subscribe(tex =>
				{
					rawImage.texture = tex;
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				});
			}));
		}

		/// <summary>
		/// このUIを複製する。複製したUIは元のUIの親に配置される。
		/// </summary>
		/// <returns></returns>
		public TipsElement Clone()
		{
			// The copy is renamed to Tips, replacing the default name Unity gives a clone.
			var cloned = GameObject.Instantiate(gameObject);
			cloned.transform.SetParent(transform.parent, false);
			cloned.name = "Tips";
			return cloned.GetComponent<TipsElement>();
		}
	}
}
