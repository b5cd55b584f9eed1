/*
 * Enumerates three icon variants, implicitly numbered 0, 1 and 2.
 */
namespace Jallalio
{
    public enum CurrencyIconType
    {
        x64,
        x128,
        x128_WithFrame,
    }
}
