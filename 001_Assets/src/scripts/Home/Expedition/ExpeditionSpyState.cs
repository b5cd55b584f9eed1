/*
 * Values are implicit and run 0 to 2 in declaration order, so reordering members changes what a
 * stored number means.
 */
namespace Jallalio.Home.Expedition
{
    /// <summary>
    /// 派遣枠の状態
    /// </summary>
    public enum ExpeditionSpyState
    {
        HoldFlameNotUnlock,
        HoldFlameUnlocked,
        Hold,
    }
}
