/*
 * Deck character count: None is 0, Single 1, Pair 2.
 */
namespace Jallalio
{
    /// <summary>
    /// 編成に入っているキャラクター数
    /// </summary>
    public enum DeckMemberCount
    {
        None,
        Single,
        Pair,
    }
}
