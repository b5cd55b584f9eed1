/*
 * Confirmation popup for the entered birth month: it puts the year and month into its message text
 * and exposes OK clicks and cancel events for the age presenter to subscribe to.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgeConfirm : ItemPurchasePopupBase
    {
        [SerializeField]
        private Text txtMsg;
        [SerializeField]
        private ButtonEx btnCancel;
        [SerializeField]
        private ButtonEx btnOk;

        public ItemPurchaseAgeConfirm()
        {
        }

        public IObservable<Unit> OnCancel()
        {
            // Cancel fires on either the cancel button or the base popup's close event, so both
            // routes reach the same handler.
            return Observable.Merge(btnCancel.OnClickAsObservable(), OnRaiseCloseEvent);
        }

        public IObservable<Unit> OnOk()
        {
            return btnOk.OnClickAsObservable();
        }

        public void SetDateTime(DateTime dateTime)
        {
            txtMsg.text = WordManager.GetWordFormat("purchase_age_confirm_msg", dateTime.Year, dateTime.Month);
        }
    }
}
