/*
 * Holds the mode and the remove-icon flag for the use-item list and picks the items to show from
 * LocalUser by mode. DisplayModels keeps items with a positive amount in ascending id order. For
 * example, ids 5, 3 and 1 with amounts 2, 0 and 4 yield 1 then 5.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;

namespace Jallalio.Home
{
    public class UseItemListModel
    {
        public UseItemListMode Mode { get; private set; }
        public bool IsDisplayRemove { get; private set; }

        public UseItemListModel(UseItemListMode mode, bool isDisplayRemoveIcon)
        {
            Update(mode, isDisplayRemoveIcon);
        }
        
        public void Update(UseItemListMode mode, bool isDisplayRemoveIcon)
        {
            Mode = mode;
            IsDisplayRemove = isDisplayRemoveIcon;
        }

        public IEnumerable<ItemModel> DisplayModels()
        {
            IEnumerable<ItemModel> items = null;
            switch (Mode)
            {
                case UseItemListMode.Stamina:
                    items = LocalUser.Instance.ItemRecoverStamina.Values;
                    break;
                case UseItemListMode.BoostItem:
                    items = LocalUser.Instance.ItemBoostItem.Values;
                    break;
                case UseItemListMode.BoostWeapon:
                    items = LocalUser.Instance.ItemBoostWeapon.Values;
                    break;
                // Modes without a source collection return null rather than an empty sequence.
                default:
                    return null;
            }

            return items.Where(item => item.amount > 0).OrderBy(item => item.id);
        }
    }
}
