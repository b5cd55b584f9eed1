// What the stamina popup for retrying a quest is shown for.
namespace Jallalio.UI
{
    public enum QuestRetryPopupType
    {
        Result,
        Continue,
        Failed,
    }
}
