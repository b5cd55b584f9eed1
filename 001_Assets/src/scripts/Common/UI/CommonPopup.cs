/*
 * General message popup with either one button or two. It loads one of two prefabs, which differ
 * in whether they carry a close button. A caller creates it under a parent transform, by default
 * the canvas popup parent, then calls one of the SetData overloads to set the texts and bind the
 * caller's actions. Each SetData call disposes the earlier button subscriptions before binding new
 * ones, and OnDestroy disposes the last set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class CommonPopup : PopupBase
    {
        [SerializeField]
        protected Text txtMessage;

        [SerializeField]
        protected Text txtPositive;
        [SerializeField]
        protected Button btnPositive;

        [SerializeField]
        protected Text txtNegative;
        [SerializeField]
        protected Button btnNegative;

        protected CompositeDisposable disposable;

        public static CommonPopup Create(Transform parent)
        {
            var resourcePath = "Prefabs/UI/Common/Popup/CommonPopup";
            var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>(resourcePath)) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale, so the popup is
            // laid out relative to the parent rather than keeping its world placement.
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<CommonPopup>();
        }

        public static CommonPopup Create()
        {
            return Create(CanvasManager.Instance.PopupParent);
        }

        public static CommonPopup CreateNoCloseButton(Transform parent)
        {
            var resourcePath = "Prefabs/UI/Common/Popup/CommonPopupNoCloseButton";
            var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>(resourcePath)) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<CommonPopup>();
        }

        public static CommonPopup CreateNoCloseButton()
        {
            return CreateNoCloseButton(CanvasManager.Instance.PopupParent);
        }

        /// <summary>
        /// In the one-button layout, the base close event also runs onPositive, so the caller's
        /// single action fires however the popup is dismissed.
        /// </summary>
        public virtual void SetData(string title, string message, string positive, Action onPositive)
        {
            Dispose();

            disposable = new CompositeDisposable();

            SetTitle(title);
            btnPositive.gameObject.SetActive(true);
            btnNegative.gameObject.SetActive(false);
            this.SetText(txtMessage, message);
            this.SetText(txtPositive, positive);

            btnPositive.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onPositive();
            }).AddTo(disposable);
        }

        public virtual void SetData(string title, string message, string positive, string negative,
                            Action onPositive, Action onNegative)
        {
            Dispose();

            disposable = new CompositeDisposable();

            SetTitle(title);
            btnPositive.gameObject.SetActive(true);
            btnNegative.gameObject.SetActive(true);
            this.SetText(txtMessage, message);
            this.SetText(txtPositive, positive);
            this.SetText(txtNegative, negative);

            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive();
            }).AddTo(disposable);

            // With two buttons, the close event maps to onNegative instead, and the positive
            // button reacts only to its own clicks.
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onNegative();
            }).AddTo(disposable);
        }

        /// <summary>
        /// Only guards against a missing label. An empty string is written as is, leaving the label
        /// visible but blank.
        /// </summary>
        private void SetText(Text text, string sentense)
        {
            if (text != null)
            {
                text.text = sentense;
            }
        }

        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Dispose();
        }
    }

}
