namespace Jallalio
{
    /// <summary>
    /// アイテム種別
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// No member has the value 3. Code must not assume the values form an unbroken range from 1
        /// to 12.
        /// </summary>
        UnitExp                     = 1,        // キャラクター経験値
        RecipeMaterial              = 2,        // レシピ材料
        GachaTicket                 = 4,        // ガチャチケット
        Quest                       = 5,        // クエスト
        BoostItem                   = 6,        // ブーストアイテム
        BoostWeapon                 = 7,        // ブースト武器
        EvolveMaterial              = 8,        // 進化素材
        RecoverStamina              = 9,        // スタミナ回復
        BoardMaterial               = 10,       // 編成ボード開放素材
        WeaponLimit                 = 11,       // 武器制限解除素材
        ReleaseScenario             = 12,       // シナリオ解放素材
    }
}
