namespace Jallalio
{
	public enum WeaponAddStatusType
	{
		None = 0,
		/// <summary>
		/// Up to 12, fixed bonuses take odd values and rate bonuses take even values.
		/// </summary>
		HP_FIXED = 1,		// HP増加値
		HP_RATE = 2,		// HP増加値(割合)
		ATTACK_FIXED = 3,	// 攻撃力増加値
		ATTACK_RATE = 4,	// 攻撃力増加値(割合)
		DEFENSE_FIXED = 5,	// 防御力増加値
		DEFENSE_RATE = 6,	// 防御力増加値(割合)
		SPEED_FIXED = 7,	// 素早さ増加値
		SPEED_RATE = 8,		// 素早さ増加値(割合)
		/// <summary>
		/// No member takes 9 or 10. From 13 on, only fixed kinds exist.
		/// </summary>
		SEARCH_FIXED = 11,	// 索敵力増加値
		SEARCH_RATE = 12,	// 索敵力増加値(割合)
		CRITICAL_FIXED			= 13,	// 会心力増加値
        PARALYSIS_UP_FIXED      = 14,   // 麻痺判定増加値
        DARKNESS_UP_FIXED       = 15,   // 暗闇判定増加値
        POISON_UP_FIXED         = 16,   // 毒判定増加値
        SKILL_LOCK_UP_FIXED     = 17,   // 封印判定増加値
        PARALYSIS_RESIST_FIXED  = 18,   // 麻痺耐性増加値
        DARKNESS_RESIST_FIXED   = 19,   // 暗闇耐性増加値
        POISON_RESIST_FIXED     = 20,   // 毒耐性増加値
        SKILL_LOCK_RESIST_FIXED = 21    // 封印耐性増加値
	}
}
