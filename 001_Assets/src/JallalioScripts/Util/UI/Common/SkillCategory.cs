namespace Jallalio
{
    //----------------------------------------------------------------
    /// <summary>
    /// スキルタイプ
    /// </summary>
    //----------------------------------------------------------------
    public enum SkillCategory
    {
        NormalAttack		= 0,		///< 通常攻撃
        ActiveSkill			= 1,		///< アクティブスキル
        JallalioBurst			= 2,		///< スパイスバースト
        FollowSkill			= 3,		///< 追撃スキル
        PassiveSkill		= 4,		///< パッシブスキル
        FriendSkill			= 5,		///< フレンドスキル
        CounterSkill		= 6,		///< カウンタースキル
        EquipSkill			= 7,		///< 装備スキル
        ItemSkill			= 8,		///< アイテムスキル
        GimmickSkill		= 9,		///< ギミックスキル
        /// <summary>
        /// GambitSkill is set to 10 explicitly. Without that value it would still be 10, following
        /// GimmickSkill at 9.
        /// </summary>
        GambitSkill = 10,
    }
}
