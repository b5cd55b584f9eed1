/*
 * HP starts at 1 and the rest count up from it, so SP is 2 and ResourceReward 16; no member is 0,
 * so default(BoardSquareType) matches none of them.
 */
namespace Jallalio.Home.Board
{
    /// <summary>
    /// ボードのマスの種類 (square_type)
    /// </summary>
    public enum BoardSquareType
    {
        HP = 1,
        SP,
        Attack,
        Defense,
        Speed,
        Search,
        GetItem,
        JallalioBurst,
        Quest,
        ReleaseWeaponSword,
        ReleaseWeaponShortSword,
        ReleaseWeaponGun,
        ReleaseWeaponThrow,
        ReleaseWeaponPhysical,
        ReleaseWeaponSpear,
        ResourceReward,
    }
}
