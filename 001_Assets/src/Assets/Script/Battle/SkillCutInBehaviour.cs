using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// スキルカットイン表示管理。
	/// </summary>
	public class SkillCutInBehaviour : StateMachineBehaviour
	{
		/// <summary>
		/// ステートを抜けたときのコールバック。
		/// </summary>
		/// <param name="animator">Animator</param>
		/// <param name="stateInfo">アニメーションのステート情報</param>
		/// <param name="layerIndex">レイヤーのインデックス番号</param>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
			// Exiting with no manager or no active cut-in does nothing.
			OverlayEffectManager.Instance?.SkillCutIn?.Finish();
		}
	}
}
