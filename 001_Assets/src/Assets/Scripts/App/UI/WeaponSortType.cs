// The weapon list's sort keys; EnumsExtension.GetString names them.
namespace Jallalio.Home
{
    public enum WeaponSortType
    {
        GetOrder,
        Attack,
        Defense,
        Speed,
        Search,
    }
}
