/*
 * Load priorities Normal (1) and High (2); default(LoadPriority) is 0, which has no name.
 */
namespace Jallalio
{
    public enum LoadPriority
    {
        Normal  = 1,
        High    = 2,
    }
}
