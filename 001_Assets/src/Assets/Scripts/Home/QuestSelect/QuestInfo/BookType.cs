// クエスト情報の図鑑タブ (敵・ギミック・ドロップ)
namespace Jallalio.Home.QuestSelect
{
    /// <summary>
    /// Values run from 0: Enemy is 0, Gimmick 1 and Resource 2.
    /// </summary>
    public enum BookType
    {
        Enemy,
        Gimmick,
        Resource,
    }
}
