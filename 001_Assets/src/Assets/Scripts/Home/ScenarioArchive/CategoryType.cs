/*
 * Scenario archive categories, 0 to 4; a separate type from PossessionList's CategoryType.
 */
namespace Jallalio.Home.ScenarioArchive
{
    public enum CategoryType
    {
        Event,
        Main,
        Sub,
        Character,
        Tips,
    }
}
