namespace Jallalio
{
	//----------------------------------------------------------------
	/// <summary>
	/// SDキャラクターの表情タイプ
	/// </summary>
	//----------------------------------------------------------------
	public enum SDCharacterFaceType
	{
		/// <summary>
		/// Default is 0, so an unset face type shows the base expression.
		/// </summary>
		Default				= 0,			///< 基本表情
		StatusAilment		= 1,			///< 状態異常時
		Attack				= 2,			///< 攻撃時
		Awakening			= 3,			///< 覚醒時
		CloseEye			= 4,			///< 目を閉じたとき
	}
}
