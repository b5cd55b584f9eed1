// The home background list's sort keys; EnumsExtension.GetString names them.
namespace Jallalio.Home
{
    public enum BGSortType
    {
        GetOrder,
    }
}
