/*
 * Time-of-day phases explicitly numbered 0 to 2, Morning through Night.
 */
namespace Jallalio
{
    public enum TimeOfDayType
    {
        Morning     =   0,
        Day         =   1,
        Night       =   2,
    }
}
