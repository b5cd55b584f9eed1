// The shape of a branch stage: stairs or a jump down.
namespace Jallalio.Quest
{
    public enum StageBranchType
    {
        Stairs = 1,
        JumpDown = 2,
    }
}
