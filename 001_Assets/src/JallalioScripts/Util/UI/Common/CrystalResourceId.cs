/*
 * Crystal selectors PaidOnly 1, FreeOnly 2, Both 3, numerically PaidOnly | FreeOnly.
 */
namespace Jallalio
{
    public enum CrystalResourceId
    {
        PaidOnly    = 1,
        FreeOnly    = 2,
        Both        = 3,
    }
}
