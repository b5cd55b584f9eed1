namespace Jallalio
{
    /// <summary>
    /// リソース種別
    /// </summary>
    public enum ResourceType
    {
        Item                        = 1,        // アイテム
        Weapon                      = 2,        // 武器
        Unit                        = 3,        // キャラクター
        Gold                        = 4,        // ゴールド
        Stamina                     = 5,        // スタミナ
        Crystal                     = 6,        // クリスタル
        Recipe                      = 7,        // レシピ
        UserExp                     = 8,        // ユーザー経験値
        FriendPoint                 = 9,        // フレンドポイント
        EventPoint                  = 10,       // イベントポイント
        HomeBackground              = 11,       // ホーム背景
        /// <summary>
        /// ShopPackIcon sits at 101, apart from the 1 to 11 run, so range checks up to 11 leave it
        /// out.
        /// </summary>
        ShopPackIcon                = 101,      // パックアイコン
    }
}
