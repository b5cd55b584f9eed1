/*
 * Completion popup whose OK observable merges the button click with the base popup's close event,
 * so closing it acts the same as pressing OK.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgeRegisterComplete : ItemPurchasePopupBase
    {
        [SerializeField]
        private ButtonEx btnOk;


        public ItemPurchaseAgeRegisterComplete()
        {
        }

        public IObservable<Unit> OnOk()
        {
            return Observable.Merge(btnOk.OnClickAsObservable(), OnRaiseCloseEvent);
        }
    }
}
