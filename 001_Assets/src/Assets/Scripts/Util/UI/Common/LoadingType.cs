/*
 * Two loading kinds, Mini and Tips, implicitly numbered 0 and 1.
 */
namespace Jallalio
{
    public enum LoadingType
    {
        Mini,
        Tips,
    }
}
