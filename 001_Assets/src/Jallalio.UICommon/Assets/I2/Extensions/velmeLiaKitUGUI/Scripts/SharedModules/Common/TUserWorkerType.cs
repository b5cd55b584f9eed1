/*
 * Worker type with one member, Stamina = 1; 0 is unnamed.
 */
namespace Jallalio
{
    public enum TUserWorkerType
    {
        Stamina = 1
    }
}
