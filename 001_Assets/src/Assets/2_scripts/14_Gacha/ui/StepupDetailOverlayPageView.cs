/*
 * Unity view for the step-detail overlay. Create instantiates the prefab under the overlay canvas.
 * LoadImage hides the image, loads a texture for the gacha from an asset bundle, then shows it,
 * emits once and completes, which lets the page's coroutine wait on it. The root object controls
 * visibility, and OnClickClose exposes the close button's clicks.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Gacha.UI
{
	public class StepupDetailOverlayPageView : MonoBehaviour
	{
		[SerializeField]
		private GameObject root;
		[SerializeField]
		private RawImage rawImage;
		[SerializeField]
		private Jallalio.UI.ButtonEx btnClose;

		private IDisposable disposable;

		public static StepupDetailOverlayPageView Create()
		{
			GameObject prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/StepupDetailOverlayPageUI");
			var go = UnityEngine.Object.Instantiate(prefab);
			var view = go.GetComponent<StepupDetailOverlayPageView>();
			view.transform.SetParent(CanvasManager.Instance.OverlayCanvas.transform, false);
			// Sibling index 1 places the view directly after the overlay canvas's first child.
			view.transform.SetSiblingIndex(1);

			return view;
		}

		public IObservable<Unit> OnClickClose
		{
			get { return this.btnClose.OnClickAsObservable(); }
		}

		public void SetActive(bool active)
		{
			this.root.SetActive(active);
		}

		public IObservable<Unit> LoadImage(int gachaId)
		{
			// A clear color hides the image until the texture arrives, and the white color set
			// later shows it untinted.
			this.rawImage.color = Color.clear;
			// Observable.Create defers the load until someone subscribes, and the load is tied to
			// this view's gameObject.
			return Observable.Create<Unit>(observer =>
			{
				string path = AssetPath.ToGachaStepupDetail(gachaId);
				return ResourceLoader.LoadFromAssetBundleAsync<Texture>(path, this.gameObject, false, false, LoadPriority.Normal).Subscribe(tex =>
				{
					this.rawImage.color = Color.white;
					this.rawImage.texture = tex;
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				});
			});
		}
	}
}
