// The first-run tutorial's steps, as t_user.tutorial_status numbers them.
namespace Jallalio.Tutorial
{
    public enum TutorialStatus
    {
        Start = 0,
        UserEntry = 1,
        ADV1 = 2,
        Quest1 = 3,
        Gacha = 4,
        End = 5,
        Max,
    }
}
