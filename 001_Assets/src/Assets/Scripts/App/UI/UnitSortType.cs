// The unit list's sort keys; EnumsExtension.GetString names them.
namespace Jallalio.Home
{
    public enum UnitSortType
    {
        Level,
        Rarity,
        HP,
        SP,
        Attack,
        Defense,
        Speed,
        Search,
        GetOrder,
        CharacterId,
    }
}
