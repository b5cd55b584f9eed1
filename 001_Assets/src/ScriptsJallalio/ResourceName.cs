/*
 * Resolves the display text for a resource: its counting suffix, name and description, each looked
 * up in master data by resource type and id. Types without a master lookup fall back to the type's
 * own string. The suffix falls back to DefaultAmountUnit.
 */
using Jallalio.Master;

namespace Jallalio
{
    public static class ResourceName
    {
        public static readonly string DefaultAmountUnit = "個";

        public static string GetAmountUnitString(ResourceType resourceType, int resourceId)
        {
            // Only items refine the suffix key; every other type keeps category 0, and isWeapon
            // stays 0 for all types here. Example: an item of category 3 looks up (Item, 3, 0).
            var itemCategory = 0;
            var isWeapon = 0;

            switch (resourceType)
            {
                case ResourceType.Item:
                    var item = Item.Get(resourceId);
                    itemCategory = item.item_category;
                    break;
            }

            // The key is checked first, so a missing combination returns the default unit instead
            // of calling Get.
            if (!CountSuffix.ContainsKey((int)resourceType, itemCategory, isWeapon))
            {
                return DefaultAmountUnit;
            }

            var countSuffix = CountSuffix.Get((int)resourceType, itemCategory, isWeapon);
            return countSuffix.name;
        }

        public static string GetName(ResourceType resourceType, int resourceId)
        {
            switch (resourceType)
            {
                case ResourceType.Item:
                    return Item.Get(resourceId).item_name;
                case ResourceType.Unit:
                    var unit = Unit.Get(resourceId);
                    // Joins the nickname and the name with one space.
                    return string.Format("{0} {1}", unit.nickname, unit.Name);
                case ResourceType.Weapon:
                    return Weapon.Get(resourceId).name;
                case ResourceType.Recipe:
                    return Recipe.Get(resourceId).name;
                case ResourceType.HomeBackground:
                    return Background.Get(resourceId).name;
            }

            return resourceType.GetString();
        }
        public static string GetDescription(ResourceType resourceType, int resourceId)
        {
            // Units are not handled here, so a unit's description is its type string.
            switch (resourceType)
            {
                case ResourceType.Item:
                    return Item.Get(resourceId).item_description;
                case ResourceType.Weapon:
                    return Weapon.Get(resourceId).description;
                case ResourceType.Recipe:
                    return Recipe.Get(resourceId).description;
                case ResourceType.HomeBackground:
                    return Background.Get(resourceId).description;
            }

            return resourceType.GetString();
        }
    }}
