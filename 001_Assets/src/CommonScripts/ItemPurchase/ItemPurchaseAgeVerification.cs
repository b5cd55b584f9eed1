/*
 * Birth-month entry popup. The input field takes a six-character yyyyMM string, which is
 * revalidated on every change to toggle an error text and enable or disable the register button.
 * Pressing register parses the text and pushes the DateTime through the OnRegister subject. Cancel
 * merges its button with the base close event.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgeVerification : ItemPurchasePopupBase
    {
        public ItemPurchaseAgeVerification()
        {
        }

        /// <summary>
        /// Earliest accepted birth year in IsError.
        /// </summary>
        public const int MinYear = 1900;

        [SerializeField]
        private InputField inputField;

        [SerializeField]
        private Text txtInputErrorMsg;

        [SerializeField]
        private ButtonEx btnRegister;

        [SerializeField]
        private ButtonEx btnCancel;

        private Subject<DateTime> onRegister = new Subject<DateTime>();


        protected override void Awake()
        {
            base.Awake();

            // Starts in the error state, so register stays disabled until valid input arrives.
            SetErrorMsg(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            onRegister.Dispose();
        }

        public ISubject<DateTime> OnRegister
        {
            get
            {
                return onRegister;
            }
        }

        public void OnRegisterButton()
        {
            // The parse result flag is not checked here. Register is only enabled after IsError
            // has accepted the current text.
            ToDateTime(inputField.text, out var result);

            onRegister.OnNext(result);
        }

        public IObservable<Unit> OnCancel()
        {
            return Observable.Merge(btnCancel.OnClickAsObservable(), OnRaiseCloseEvent);
        }

        bool ToDateTime(string dateTimeString, out DateTime dateTime)
        {
            dateTime = new DateTime();

            // Only exactly six characters are accepted, e.g. "199003"; anything else fails before
            // any parsing.
            if (dateTimeString.Length != 6)
            {
                return false;
            }

            // "199003" becomes "1990/03" before DateTime.TryParse reads it. A month such as 13
            // makes the parse fail.
            var result = dateTimeString.Substring(0, 4) + "/" + dateTimeString.Substring(4, 2);

            if (DateTime.TryParse(result, out dateTime))
            {
                return true;
            }

            return false;
        }

        public void SetErrorMsg(bool isError)
        {
            txtInputErrorMsg.gameObject.SetActive(isError);
            btnRegister.interactable = !isError;
        }

        bool IsError(string dateTimeString)
        {
            if (!ToDateTime(dateTimeString, out var result))
            {
                return true;
            }

            var now = TimeEx.NowDateTime();
            // Rejects years before 1900, future years and later months of the current year. If the
            // current month is year Y month 5, Y05 passes but Y06 is an error.
            return result.Year < MinYear || result.Year > now.Year || (result.Year == now.Year && result.Month > now.Month);
        }

        public void OnInputFieldChanged()
        {
            var isError = IsError(inputField.text);
            SetErrorMsg(isError);
        }

        public void SetInputField(string inputString)
        {
            // Invalid presets, including the empty string used on the first open, clear the field
            // and keep register disabled.
            if (IsError(inputString))
            {
                inputField.text = string.Empty;
                SetErrorMsg(true);
            }
            else
            {
                inputField.text = inputString;
                SetErrorMsg(false);
            }
        }
    }
}
