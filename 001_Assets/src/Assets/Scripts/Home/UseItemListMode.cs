// 使用アイテム一覧の表示内容
namespace Jallalio.Home
{
    /// <summary>
    /// Numbered 0 to 2, unlike the same names in ItemListMode, which are 4 to 6.
    /// </summary>
    public enum UseItemListMode
    {
        Stamina,
        BoostItem,
        BoostWeapon,
    }
}
