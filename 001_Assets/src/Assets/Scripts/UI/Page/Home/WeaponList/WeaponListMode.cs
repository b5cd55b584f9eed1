// What the weapon list is opened for: browsing all, changing a unit's equipment, or selling.
namespace Jallalio.Home
{
    public enum WeaponListMode
    {
        All,
        EquipChange,
        Sell,
    }
}
