/*
 * Gacha draw states implicitly numbered from Default 0 to End 10; Scene1–Scene5 take 2–6.
 */
namespace Jallalio
{
    /// <summary>
    /// 排出ふらぐチェック用の排出状態
    /// </summary>
    public enum GachaState
    {
        Default = 0,
        Start,
        Scene1,
        Scene2,
        Scene3,
        Scene4,
        Scene5,
        AgainOrEnd,
        Again,
        Skip,
        End,
    }
}
