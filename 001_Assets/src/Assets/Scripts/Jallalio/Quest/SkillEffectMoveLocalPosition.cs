/*
 * Moves this object's local position from where it was at the trigger to targetPos over EnableTime
 * seconds, shaped by an AnimationCurve. OnTrigger records the start, and each enabled update sets
 * the position from the elapsed fraction.
 */
using UnityEngine;


namespace Jallalio.Quest
{

	/// <summary>
	/// スキルエフェクト
	/// イベント起動から指定秒数間で指定の座標に移動させる
	/// </summary>
	public class SkillEffectMoveLocalPosition : SkillEventTimeEnable
	{
		//---------------------------------------------------------------------
		// serializeField
		//---------------------------------------------------------------------

		/// <summary>
		/// 位置の補間に使用するアニメーションカーブ
		/// </summary>
		[SerializeField, Tooltip("アニメーションカーブ")]
		private AnimationCurve animationCurve;

		/// <summary>
		/// 移動先
		/// </summary>
		[SerializeField, Tooltip("移動先")]
		private Vector3 targetPos = Vector3.zero;


		//---------------------------------------------------------------------
		// 変数
		//---------------------------------------------------------------------

		/// <summary>
		/// イベント起動時のポジション
		/// </summary>
		private Vector3 startPos = Vector3.zero;


		//---------------------------------------------------------------------
		// Event Methods
		//---------------------------------------------------------------------

		/// <summary>
		/// 更新
		/// </summary>
		protected override void OnUpdate()
		{
			if( !IsEventEnable )
			{
				return;
			}

			if( EnableTime == 0 )
			{
				// Zero duration jumps straight to the target.
				this.transform.localPosition = targetPos;
				return;
			}

			// 最大1.0
			float rate = Mathf.Min( 1.0f, TimeSinceTrigger / EnableTime );

			// カーブを適用した補間
			float curveRate = animationCurve.Evaluate( rate );

			// The curve value is not clamped, so a curve above 1 or below 0 overshoots the
			// segment. For example, start (0,0,0), target (4,0,0), EnableTime 2 and one second
			// elapsed with a linear curve give (2,0,0). startPos is zero until OnTrigger has run.
			this.transform.localPosition = startPos + ( targetPos - startPos ) * curveRate;
		}

		/// <summary>
		/// トリガー発生
		/// </summary>
		protected override void OnTrigger()
		{
			// Captured in local space, the same space the update writes to.
			startPos = this.transform.localPosition;
		}
	}
}
