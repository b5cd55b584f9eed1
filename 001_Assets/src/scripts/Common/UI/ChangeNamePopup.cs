/*
 * Name-entry popup with two layouts, one with a cancel button and one without. The layouts come
 * from different prefabs but share this component. A caller creates it with one of the two
 * factories, then calls the matching SetData method, which binds the buttons to the caller's
 * callbacks. Start separately watches the input field for the component's whole lifetime. Button
 * subscriptions live in the shared disposable, which each SetData call and OnDestroy dispose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class ChangeNamePopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage1;

        [SerializeField]
        private Text txtPositive;
        [SerializeField]
        private Button btnPositive;

        [SerializeField]
        private Text txtNegative;
        [SerializeField]
        private Button btnNegative;

        [SerializeField]
        private InputField inputField;

        /// <summary>
        /// Holds only the button subscriptions from the latest SetData call. The input-field
        /// subscription made in Start is tied to the component instead.
        /// </summary>
        protected CompositeDisposable disposable;

        public static ChangeNamePopup CreateForProfile()
        {
            var resoucePath = "Prefabs/UI/Common/Popup/ChangeNamePopup";
            return UICreator.CreatePopup<ChangeNamePopup>(resoucePath);
        }

        public static ChangeNamePopup CreateForTutorial()
        {
            var resoucePath = "Prefabs/UI/Common/Popup/ChangeNamePopupForTutorial";
            return UICreator.CreatePopup<ChangeNamePopup>(resoucePath);
        }

        /// <summary>
        /// The handler writes the filtered string back into the field. The confirm button is
        /// enabled only while the incoming value is non-empty, so a blank name cannot be confirmed.
        /// </summary>
        void Start()
        {
            // 入力フィールド内で変更があったら実行される
            inputField.OnValueChangedAsObservable().Subscribe(str =>
            {
                //サロゲートペア文字が入力された時に表示を正常にする
                inputField.text = str.RemoveSurrogate();
                // 変更後のLengthで（未入力チェック）
                btnPositive.interactable = !string.IsNullOrEmpty(str);
                //デバッグ用
                Debug.Log(inputField.text);
            }).AddTo(this);      
        }

        public virtual void SetDataForProfile(
            string title,
            string message1,
            bool hasInputField,
            string positive,
            string negative,
            Action<string> onPositive,
            Action onNegative)
        {
            // Drops callbacks from an earlier call, so a popup that is set up twice does not fire
            // both the old and the new actions.
            Dispose();

            disposable = new CompositeDisposable();

            this.SetText(txtTitle, title);
            this.SetText(txtMessage1, message1);

            this.SetText(txtPositive, btnPositive, positive);
            btnNegative.gameObject.SetActive(true);
            this.SetText(txtNegative, btnNegative, negative);

            // The field is hidden first so that it shows only when hasInputField is true, even on
            // a reused popup.
            inputField.gameObject.SetActive(false);
            if(hasInputField)
            {
                // Starts a fresh, empty field whose placeholder shows the localized hint, with
                // input capped at 12 characters on a single line.
                this.SetInputField(WordManager.GetWord("profile_change_name_pop1_placeholder"), 12);
                inputField.gameObject.SetActive(true);
            }

            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive(inputField.text);
            }).AddTo(disposable);

            // Closing the popup through the base class close event is treated the same as pressing
            // the negative button.
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onNegative();
            }).AddTo(disposable);
        }

        public virtual void SetDataForTutorial(
            string title,
            string message1,
            bool hasInputField,
            string positive,
            Action<string> onPositive)
        {
            Dispose();

            disposable = new CompositeDisposable();

            this.SetText(txtTitle, title);
            this.SetText(txtMessage1, message1);

            this.SetText(txtPositive, btnPositive, positive);
            // The tutorial layout never shows the negative button, so onPositive is the only
            // callback this method binds.
            btnNegative.gameObject.SetActive(false);

            inputField.gameObject.SetActive(false);
            if(hasInputField)
            {
                this.SetInputField(WordManager.GetWord("profile_change_name_pop1_placeholder"), 12);
                inputField.gameObject.SetActive(true);
            }

            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive(inputField.text);
            }).AddTo(disposable);
        }

        /// <summary>
        /// The first argument becomes the placeholder text, not the field's value; the value is
        /// always cleared. The field's placeholder graphic must be a Text for the cast to reach it.
        /// </summary>
        public void SetInputField(string currentName, int characterLimit)
        {
            inputField.text = string.Empty;
            (inputField.placeholder as Text).text = currentName;
            inputField.characterLimit = characterLimit;
            inputField.lineType = InputField.LineType.SingleLine;
            inputField.contentType = InputField.ContentType.Standard;
        }

        /// <summary>
        /// An exactly empty string hides the label, and any other value is written and shown. A
        /// missing label is ignored.
        /// </summary>
        private void SetText(Text text, string sentense)
        {
            if(text == null){ return; }
            if(sentense == string.Empty)
            {
                text.gameObject.SetActive(false);
            }
            else
            {
                text.text = sentense;
                text.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Follows the same rule as the single-label version, except that an empty string hides the
        /// whole button rather than just its label.
        /// </summary>
        private void SetText(Text text, Button btn, string sentense)
        {
            if(text == null){ return; }
            if(btn == null){ return; }

            if(sentense == string.Empty)
            {
                btn.gameObject.SetActive(false);
            }
            else
            {
                text.text = sentense;
                btn.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Leaves the field set after disposing. Disposing a CompositeDisposable a second time does
        /// nothing more, so repeated calls have no further effect.
        /// </summary>
        public void Dispose()
        {
            if(disposable == null){ return; }
            disposable.Dispose();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Dispose();
        }
    }
}
