/*
 * MonoBehaviour holding the three age-flow popups (verification, confirmation, completion) as
 * serialized references. It opens them through PopupManager and re-exposes their events, so the
 * presenter deals only with this view. Create loads the prefab from the purchase manager's prefab
 * path and instantiates it under the overlay canvas.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgeView : MonoBehaviour
    {
        [SerializeField]
        private ItemPurchaseAgeRegisterComplete registerComplete;

        [SerializeField]
        private ItemPurchaseAgeVerification verification;

        [SerializeField]
        private ItemPurchaseAgeConfirm confirm;

        public ItemPurchaseAgeView()
        {
        }

        public static ItemPurchaseAgeView Create()
        {
            // The resource path is the prefab folder plus this class name, so the prefab must
            // carry that name.
            var instance = ResourceLoader.Load<Jallalio.ItemPurchase.ItemPurchaseAgeView>(ItemPurchaseManager.PrefabPath + nameof(ItemPurchaseAgeView));
            // The loaded asset reference is replaced by its instance, parented to the overlay page
            // parent, then the transform is reset and the object activated.
            instance = Instantiate(instance, CanvasManager.Instance.OverlayPageParent);
            instance.transform.ResetTRS();
            instance.gameObject.SetActive(true);

            return instance;
        }

        public void OpenVerification()
        {
            // An empty string fails validation, so the field is cleared and register starts
            // disabled.
            verification.SetInputField(string.Empty);
            PopupManager.Open(verification);
        }

        public void OpenVerification(DateTime dateTime)
        {
            // Prefills the field with the yyyyMM form of the given date; it stays only if that
            // month passes validation.
            verification.SetInputField(ItemPurchaseAgePresenter.DateTimeToInputString(dateTime));
            PopupManager.Open(verification);
        }

        public void OpenRegisterComplete()
        {
            PopupManager.Open(registerComplete);
        }

        public void OpenRegisterConfirm(DateTime dateTime)
        {
            confirm.SetDateTime(dateTime);

            PopupManager.Open(confirm);
        }

        public IObservable<Unit> OnConfirmCancel()
        {
            return confirm.OnCancel();
        }

        public IObservable<Unit> OnConfirmOk()
        {
            return confirm.OnOk();
        }

        public IObservable<Unit> OnRegisterCompleteOk()
        {
            return registerComplete.OnOk();
        }


        /// <summary>
        /// Returns the subject itself rather than a read-only observable.
        /// </summary>
        public ISubject<DateTime> OnRegister()
        {
            return verification.OnRegister;
        }

        public IObservable<Unit> OnRegisterCancel()
        {
            return verification.OnCancel();
        }
    }
}
