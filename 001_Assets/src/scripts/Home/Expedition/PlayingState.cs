/*
 * Idle and Empty alias Nothing, so all three are 0 and compare equal; During is 1 and WaitReceive
 * is 2.
 */
namespace Jallalio.Home.Expedition
{
    /// <summary>
    /// 派遣の進行状態
    /// </summary>
    public enum PlayingState
    {
        Nothing,
        Idle = Nothing,
        Empty = Nothing,
        During,
        WaitReceive,
    }
}
