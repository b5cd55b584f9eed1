/*
 * Categories of the possession list, numbered 0 to 4 in this order.
 */
namespace Jallalio.Home.PossessionList
{
    public enum CategoryType
    {
        Mission,
        Equipment,
        Material,
        Recipe,
        Other,
    }
}
