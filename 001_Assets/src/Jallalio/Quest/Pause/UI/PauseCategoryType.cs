// The pause popup's tabs.
namespace Jallalio.Quest
{
    public enum PauseCategoryType
    {
        Members,
        Enemies,
        Retire,
        Settings,
    }
}
