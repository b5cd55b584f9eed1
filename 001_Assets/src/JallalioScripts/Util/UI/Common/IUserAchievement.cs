namespace Jallalio
{
    /// <summary>
    /// ユーザー実績インターフェイス
    /// </summary>
	public interface IUserAchievement
	{
        /// <summary>
        /// 実績ID
        /// </summary>
		int			AchievementId	{ get; }
        /// <summary>
        /// タスククリアするか
        /// </summary>
		bool		IsClear		{ get; }
        /// <summary>
        /// ボーナスを受け取るか
        /// </summary>
		bool		IsReceive		{ get; }
        /// <summary>
        /// クエストクリア数／敵撃破数／アイテム入手数
        /// </summary>
		int			BaseCount		{ get; }
        /// <summary>
        /// クエストランクのタイプ／クエストタイプ／キャラクター
        /// レベル／進化段階／編成ボードのマス解除
        /// </summary>
		int			TransitionValue	{ get; }		// クエストランクのタイプ／クエストタイプ／キャラクター
        /// <summary>
        /// 達成した日
        /// </summary>
		string		UpdatedAt		{ get; }

    }
}
