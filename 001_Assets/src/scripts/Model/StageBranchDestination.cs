// The route a branch wave leads to.
namespace Jallalio.Quest
{
    public enum StageBranchDestination
    {
        Up = 1,
        Down = 2,
    }
}
