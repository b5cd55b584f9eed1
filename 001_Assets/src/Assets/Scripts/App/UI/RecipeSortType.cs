// The recipe list's sort keys; EnumsExtension.GetString names them.
namespace Jallalio.Home
{
    public enum RecipeSortType
    {
        GetOrder,
        Cost,
    }
}
