/*
 * Holds the birth month entered on the verification popup until the confirmation OK sends it;
 * Dispose releases nothing.
 */
using System;
using UnityEngine;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgeModel : IDisposable
    {
        private DateTime inputDateTime;

        public ItemPurchaseAgeModel()
        {
        }

        public DateTime InputDateTime
        {
            get
            {
                return inputDateTime;
            }

            set
            {
                inputDateTime = value;
            }
        }

        public void Dispose()
        {
        }
    }
}
