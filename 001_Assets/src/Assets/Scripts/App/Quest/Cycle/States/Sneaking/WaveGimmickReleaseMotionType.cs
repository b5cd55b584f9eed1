// The motion a sneaking wave's gimmick release plays (quest wave value).
namespace Jallalio.Quest
{
    public enum WaveGimmickReleaseMotionType
    {
        NONE = 0,
        DISGUISE = 1,
    }
}
