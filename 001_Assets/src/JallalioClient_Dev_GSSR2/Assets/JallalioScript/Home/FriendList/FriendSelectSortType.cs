// 助っ人選択の並び順 (ボタンで順に切り替わる)
namespace Jallalio.Home
{
    public enum FriendSelectSortType
    {
        /// <summary>
        /// Login is 0, so it is the order before any toggle.
        /// </summary>
        Login,
        Lv,
    }
}
