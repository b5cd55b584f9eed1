/*
 * Error popup built on CommonPopup, placed under the canvas's error-popup parent unless another
 * parent is given. It limits the events that count as closing to the title close button, the two
 * touch-guard events and the loading event. The Init overloads pass straight to the one- or
 * two-button SetData of the base class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI {
	public class ErrorPopup : CommonPopup {

		public static ErrorPopup Create() {
			return Create(CanvasManager.Instance.ErrorPopupParent);
		}

		public static ErrorPopup Create(Transform parent) {
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/ErrorPopup");
			var instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
			instance.transform.SetParent(parent, false);
			return instance.GetComponent<ErrorPopup>();
		}

		protected override System.IObservable<UniRx.Unit> OnRaiseCloseEvent {
			get {
				return UniRx.Observable.Merge(
					UniRx.Observable.Merge(
						UniRx.Observable.Merge(btnTitleClose.OnClickAsObservable(), closeEventByTouchGuard),
						closeEventByTouchGuardUnderPopup),
					closeEventByLoading);
			}
		}

		public void Init(string title, string message, string positive, Action onPositive) {
			SetData(title, message, positive, onPositive);
		}

		public void Init(string title, string message, string positive, string negative, Action onPositive, Action onNegative) {
			SetData(title, message, positive, negative, onPositive, onNegative);
		}
	}
}
