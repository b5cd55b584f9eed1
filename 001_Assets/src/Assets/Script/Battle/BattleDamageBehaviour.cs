using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// Animatorによるバトルダメージ演出.
	/// </summary>
	public class BattleDamageBehaviour : StateMachineBehaviour
	{
		/// <summary>ダメージ演出のモーションにかかる時間</summary>
		private const float DAMAGE_MOTION_TIME = 0.3f;

		/// <summary>
		/// ステート更新中のコールバック
		/// </summary>
		/// <param name="animator">Animator</param>
		/// <param name="stateInfo">アニメーションのステート情報</param>
		/// <param name="layerIndex">レイヤーのインデックス番号</param>
		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// The burst flag freezes the whole Animator, not only this state, once the clip is 30%
			// through (normalizedTime 0.3).
			base.OnStateUpdate(animator, stateInfo, layerIndex);
			if (animator.GetBool("InJallalioBurst"))
			{
				// スパイスバースト演出中はだめーじモーションを途中までしか再生しない
				if (stateInfo.normalizedTime >= DAMAGE_MOTION_TIME)
				{
					animator.speed = 0;
				}
			}
			else
			{
				// Clearing the burst flag resumes playback from the frozen frame.
				animator.speed = 1;
			}
		}
		/// <summary>
		/// ステートを抜けたときのコールバック
		/// </summary>
		/// <param name="animator">Animator</param>
		/// <param name="stateInfo">アニメーションのステート情報</param>
		/// <param name="layerIndex">レイヤーのインデックス番号</param>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
			// Reset on exit so a freeze never carries over into the next state.
			animator.speed = 1;
		}
	}
}
