// The item list's sort keys; EnumsExtension.GetString names them.
namespace Jallalio.Home
{
    public enum ItemSortType
    {
        Id,
        Price,
    }
}
