/*
 * Creates a single afterimage of an actor's Spine mesh when the trigger fires, lasting this
 * event's EnableTime. The actor is either the skill's user or the actor resolved from a
 * SkillEffectTarget, and the clone is created with this transform.
 */
using UnityEngine;


namespace Jallalio.Quest
{

	/// <summary>
	/// スキルエフェクト
	/// 使用者ユニットのクローンを作る
	/// </summary>
	public class SkillEffectCloneUnit : SkillEventTimeEnable
	{
		//---------------------------------------------------------------------
		// serializeField
		//---------------------------------------------------------------------

		/// <summary>
		/// 対象タイプ
		/// </summary>
		public enum TargetType
		{
			/// <summary> 使用者 </summary>
			User,

			/// <summary> 被使用者 </summary>
			Target,
		}

		/// <summary>
		///  対象タイプ
		/// </summary>
		[SerializeField, Tooltip("対象タイプ")]
		private TargetType targetType;


		/// <summary>
		/// 対象
		/// </summary>
		[SerializeField, Tooltip("クローンする対象\ntargetTypeがTargetの場合必要")]
		private SkillEffectTarget target;



		//---------------------------------------------------------------------
		// method
		//---------------------------------------------------------------------

		/// <summary>
		/// 対象のアクターを取得
		/// </summary>
		private Actor GetActor()
		{
			// Target needs the target field; User ignores it.
			switch( this.targetType )
			{
				case TargetType.User:
					return Effect.User;

				case TargetType.Target:
					return Effect.GetTargetActor( target );
			}

			// Reached only for an enum value outside the two defined ones.
			return null;
		}


		//---------------------------------------------------------------------
		// Event Methods
		//---------------------------------------------------------------------

		/// <summary>
		/// トリガー発生
		/// </summary>
		protected override void OnTrigger()
		{
			var actor = this.GetActor();
			// No actor, or no MeshRenderer on its SkeletonAnimator's object, means no clone.
			if( actor == null )
			{
				return;
			}

			var render = actor.SkeletonAnimator.GetComponent<MeshRenderer>();
			if( render == null )
			{
				return;
			}

			// EnableTime is passed as the clone's lifetime, with white as its lifetime color.
			var cloneObject = SkillEffectCloneRenderObject.Create( this.transform, render, this.EnableTime, Color.white );
			cloneObject.transform.ResetTRS();
		}
	}
}
