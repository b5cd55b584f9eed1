// The depth layer a stage background sits on.
namespace Jallalio.Quest
{
    public enum StageLayer
    {
        Background,
        Middleground,
        Foreground,
    }
}
