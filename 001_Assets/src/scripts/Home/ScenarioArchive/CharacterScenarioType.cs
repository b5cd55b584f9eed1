// キャラクターシナリオの種類 (クエスト・親密度・P001S2)
namespace Jallalio.Home.ScenarioArchive
{
    /// <summary>
    /// Values are implicit: Quest is 0, Friendly 1 and P001S2 2, by declaration order.
    /// </summary>
    public enum CharacterScenarioType
    {
        Quest,
        Friendly,
        P001S2,
    }
}
