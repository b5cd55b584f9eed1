/*
 * Event map placement unlock conditions, explicitly numbered 1 to 3, with no zero member.
 */
namespace Jallalio
{
	public enum EventMapPlaceReleaseConditionType {
		TargetQuestCleared 				= 1,	//	指定のクエストクリアでエネミー配置を解放
		TotalEventPointCountReached		= 2,	//	エネミー配置に設定しているイベントポイントを排出するエネミーを一定数撃破したら解放
		TargetQuestComplete				= 3,	//	指定のクエストをやり込んだら解放
	}
}
