/*
 * Popup placed under the error-popup parent that sends the player to the platform's app store.
 * SetData replaces any earlier subscription and wires the store button; the URL depends on the
 * running platform.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Master;
using UniRx;

namespace Jallalio.UI {
	public class ForceUpdatePopup : PopupBase {

		[SerializeField]
		ButtonEx btnToStore;

		private CompositeDisposable disposables;

		public static ForceUpdatePopup Create () {
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/ForceUpdatePopup");
			var instance = Object.Instantiate(prefab) as GameObject;
			instance.transform.SetParent(CanvasManager.Instance.ErrorPopupParent, false);
			return instance.GetComponent<ForceUpdatePopup>();
		}

		public void SetData() {
			disposables.DisposeSafe();
			disposables = new CompositeDisposable();

			btnToStore.OnClickAsObservable().Subscribe (_ => {
				var url = GetStoreUrl ();
				// On platforms other than Android and iPhone, GetStoreUrl returns null, so the
				// press does nothing.
				if(!string.IsNullOrEmpty(url)) Application.OpenURL (url);
			}).AddTo (disposables);
		}

		private string GetStoreUrl () {
			var url = default (string);
			if (Application.platform == RuntimePlatform.Android) {
				url = "https://play.google.com/store/apps/details?id=com.example.app";
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				url = "https://itunes.apple.com/jp/app/idYOUR_APP_ID";
			}
			return url;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// The base teardown runs first, then the store-button subscription is released.
			disposables.DisposeSafe();
		}
	}
}
