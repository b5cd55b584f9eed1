//---------------------------------------------------------------
// クエスト解放条件タイプ
//---------------------------------------------------------------
namespace Jallalio
{
	/// <summary>
	/// Values are explicit from 1 to 12 with 7 unassigned, so casting 7 to this enum yields a valid
	/// but unnamed value whose ToString is "7".
	/// </summary>
	public enum QuestReleaseConditionType {
		TargetQuestClearCount							=	1,	//	指定したクエストを指定回数クリア
		TargetItemPossessedCount							=	2,	//	指定アイテムを（指定個数）所持した
		TargetUnitPossess									=	3,	//	指定キャラクターを所持した
		TargetUnitLevelReached						=	4,	//	指定キャラクターがレベル（大数）まで到達した
		TargetUnitEvolveCount      			=	5,	//	指定キャラクターが進化回数（大数）まで到達した
		TargetUnitBoardSquareOpened			=	6,	//	指定キャラクターボードマスが解放された
		TargetEnemyKilledCount						=	8,	//	指定エネミーをボス以外で一定数撃破したら解放
		TargetQuestMissionCleared					=	9,	//	指定クエストの指定ミッションを初クリア
		TargetQuestRankReached						=	10,	//	指定クエストを指定ランククリア
		TargetQuestWithinPeriod       		=	11,	//	指定日時までに指定クエストを初クリア
		/// <summary>
		/// Unlike TargetUnitBoardSquareOpened (6), which names a single square, this checks a
		/// threshold on how many squares are open.
		/// </summary>
		TargetUnitBoradSquareOpenCount    = 12, //	特定キャラクタ名のボードマスを指定以上開けている
	}
}
