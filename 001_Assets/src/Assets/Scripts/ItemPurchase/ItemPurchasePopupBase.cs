/*
 * Common base for item purchase popups, adding nothing to PopupBase.
 */
using UniRx;
using UnityEngine;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchasePopupBase : PopupBase
    {
    }
}
