/*
 * Default is 0, so an unset value reads as Default.
 */
namespace Jallalio.Home.Board.UI {
    /// <summary>
    /// マスの種類のまとまり (画像と開放結果の出し分け)
    /// </summary>
    public enum BoardSquareTypeGroup {
        Default,
        StatusUp,
        ReleaseWeapon,
        Special,
    }
}
