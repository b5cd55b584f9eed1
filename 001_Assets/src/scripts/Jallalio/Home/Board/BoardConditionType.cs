/*
 * Values are implicit: None is 0, then UnitLevel 1, UnitEvolve 2 and Friendly 3.
 */
namespace Jallalio.Home.Board
{
    /// <summary>
    /// ボードのマスの開放条件の種類 (condition.type)
    /// </summary>
    public enum BoardConditionType
    {
        None,
        UnitLevel,
        UnitEvolve,
        Friendly,
    }
}
