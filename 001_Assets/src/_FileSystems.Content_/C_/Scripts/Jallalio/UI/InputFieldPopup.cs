/*
 * Popup with a text field, a title, a message and two buttons. Start filters every edit, and
 * SetInputField resets the field with a placeholder and a length limit. SetData shows all the
 * parts and wires the buttons, passing the typed text to onPositive. Both the negative button and
 * the base close event call onNegative, and subscriptions from a previous SetData are released
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI {
	public class InputFieldPopup : PopupBase {

		[SerializeField]
		GameObject goTitle;
		[SerializeField]
		Text txtMessage;

		[SerializeField]
		Text txtPositive;
		[SerializeField]
		Button btnPositive;

		[SerializeField]
		Text txtNegative;
		[SerializeField]
		Button btnNegative;

		[SerializeField]
		InputField inputField;

		protected CompositeDisposable disposable;

		public static InputFieldPopup Create() {
			string name = "Prefabs/UI/Common/Popup/InputFieldPopup";
			return UICreator.CreatePopup<InputFieldPopup>(name);
		}

		void Start() {
			inputField.OnValueChangedAsObservable().Subscribe(str =>
				{
					Debug.Log(str);
					// Each change is written back through RemoveSurrogate, so inputField.text
					// holds the filtered string. The subscription lives as long as this component.
					inputField.text = str.RemoveSurrogate();
					Debug.Log(inputField.text);
				})
				.AddTo(this);
		}

		public virtual void SetData(
			string title,
			string message,
			string positive,
			string negative,
			Action<string> onPositive,
			Action onNegative) {

			Dispose();
			disposable = new CompositeDisposable();
			goTitle.gameObject.SetActive(true);
			btnPositive.gameObject.SetActive(true);
			btnNegative.gameObject.SetActive(true);

			SetText (txtTitle, title);
			SetText (txtMessage, message);

			SetText (txtPositive, positive);
			btnPositive.OnClickAsObservable().Subscribe(_ => {
				onPositive(inputField.text);
			}).AddTo(disposable);

			SetText (txtNegative, negative);
			Observable.Merge(btnNegative.OnClickAsObservable(), OnRaiseCloseEvent)
				.Subscribe(_ => {
					onNegative();
				}).AddTo(disposable);
		}

		public void SetInputField(string currentName, int characterLimit) {
			inputField.text = string.Empty;
			(inputField.placeholder as Text).text = currentName;
			inputField.characterLimit = characterLimit;
			inputField.lineType = InputField.LineType.SingleLine;
			inputField.contentType = InputField.ContentType.Standard;
		}

		void SetText (Text text, string sentense) {
			// Null Text references are skipped, so a prefab without that label does not throw.
			if(text != null) text.text = sentense;
		}

		public void Dispose() {
			if (disposable != null) {
				disposable.Dispose();
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			Dispose();
		}
	}
}
