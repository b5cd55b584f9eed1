// The Home page a quest (or tutorial) hands back to, read by HomePresenter.GetInitialPage.
namespace Jallalio.Quest
{
    public enum BackToPage
    {
        QuestSelect,
        AtelierConfirm,
        TutorialGacha,
    }
}
