// A quest result's score rank.
namespace Jallalio.Quest.Result.DTO
{
    public enum ScoreRank
    {
        S,
        A,
        B,
        C,
        D,
    }
}
