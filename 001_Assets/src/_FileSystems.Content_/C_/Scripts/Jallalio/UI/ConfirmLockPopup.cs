/*
 * Shows a one-button notice with a title, two messages and a confirm label. SetData replaces
 * earlier subscriptions, then the positive button runs onPositive and the base close event runs
 * onClose; a null callback is simply skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI {
	public class ConfirmLockPopup : PopupBase {

		[SerializeField]
		Text txtMessage1;
		[SerializeField]
		Text txtMessage2;
		[SerializeField]
		Text txtPositive;
		[SerializeField]
		Button btnPositive;

		CompositeDisposable disposable;

		public static ConfirmLockPopup Create() {
			string name = "Prefabs/UI/Common/Popup/ConfirmLockPopup";
			return UICreator.CreatePopup<ConfirmLockPopup>(name);
		}

		public void SetData(
			string title,
			string message1,
			string message2,
			string positive,
			Action onPositive,
			Action onClose) {
			// The old CompositeDisposable stays disposed and a new one takes its place, so
			// handlers from a previous SetData stop firing.
			Dispose();
			disposable = new CompositeDisposable();

			txtTitle.text = title;
			txtMessage1.text = message1;
			txtMessage2.text = message2;
			txtPositive.text = positive;
			btnPositive.OnClickAsObservable().Subscribe(_ => {
				onPositive?.Invoke();
			}).AddTo(disposable);
			OnRaiseCloseEvent.Subscribe(_ => {
				onClose?.Invoke();
			}).AddTo(disposable);
		}

		public void Dispose() {
			if (disposable == null) {
				return;
			}
			disposable.Dispose();
		}

		protected override void OnDestroy() {
			Dispose();
			base.OnDestroy();
		}
	}
}
