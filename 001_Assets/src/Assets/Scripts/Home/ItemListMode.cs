// アイテム一覧の表示内容
namespace Jallalio.Home
{
    /// <summary>
    /// Numbered from 0 in this order, so All is the default.
    /// </summary>
    public enum ItemListMode
    {
        All,
        Quest,
        Material,
        Other,
        Stamina,
        BoostItem,
        BoostWeapon,
    }
}
