using UnityEngine;

namespace Jallalio.Quest
{
	/// <summary>
	/// スキルカットインのSE管理。
	/// </summary>
	public class SkillCutInSEBehaviour : StateMachineBehaviour
	{
		/// <summary>
		/// スキルカットインSE。
		/// </summary>
		[SerializeField]
		private CutInSE se;

		/// <summary>
		/// 新しいステートに遷移したときのコールバック。
		/// </summary>
		/// <param name="animator">Animator</param>
		/// <param name="stateInfo">アニメーションのステート情報</param>
		/// <param name="layerIndex">レイヤーのインデックス番号</param>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			// Plays on every entry into the state, so a transition back into it plays the cue
			// again.
			SoundManager.Instance.PlaySE(se.GetCueName());
		}
	}
}
