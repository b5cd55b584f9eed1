// The key of a status ailment in Buddy.StatusAilment.
namespace Jallalio.Quest
{
    public static class StatusAilmentUtility
    {
        public static int GetIndex(StatusAilmentType type)
        {
            return (int)type;
        }
    }
}
