// Deep-link kinds of the masters' and banners' transition_id, in TransitionManager's order.
namespace Jallalio.Home
{
    public enum TransitionType
    {
        None,
        SpyMission,
        CharacterList,
        Gacha,
        WeaponCreate,
        ItemCreate,
        Expedition,
        DayOfWeekTop,
        Shop,
        PurchaseShop,
        Info,
        EventTop,
    }
}
