/*
 * Turns this object about its Z axis so that its local X axis points at a target in the XY plane.
 * It does so on each update while the event is enabled and once when the trigger fires. The target
 * point comes, in order of preference, from a linked SkillEffectMoveObject, a linked
 * SkillEffectMovePosition, or the owning effect's position lookup for the configured target type.
 */
using UnityEngine;


namespace Jallalio.Quest
{
     /// <summary>
     /// イベント中、欲しい方向を ターゲットに向く
     /// </summary>
     public class SkillEffectLoockAt : SkillEventTimeEnable
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// 対象の種類
          /// </summary>
          [SerializeField, Tooltip("対象の種類")]
          private SkillEffect.TargetType targetType;

          /// <summary>
          /// 対象取得用
          /// </summary>
          [SerializeField, Tooltip("対象取得用\n[targetType]がTargetActor(s)の場合に必要")]
          private SkillEffectTarget target;

          /// <summary>
          /// どのMovePoisitonに従うか
          /// </summary>
          [SerializeField, Tooltip("MovePositionに紐付ける場合必要")]
          private SkillEffectMovePosition movePosition;

          /// <summary>
          /// どのMoveObjectに従うか
          /// </summary>
          [SerializeField, Tooltip("MoveObjectに紐付ける場合必要")]
          private SkillEffectMoveObject moveObject;



          //---------------------------------------------------------------------
          // method
          //---------------------------------------------------------------------

          /// <summary>
          /// 相手を真正面に向くための、角度
          /// </summary>
          public Vector3 GetRotation()
          {
               var myPos = Vector3.zero;
               var targetPos = Vector3.zero;
               // The first link assigned wins and the others are ignored.
               if( this.moveObject != null )
               {
                    targetPos = this.moveObject.GetTargetPosition();
               }
               else if( this.movePosition != null )
               {
                    targetPos = this.movePosition.GetPosition();
               }
               else
               {
		             targetPos = this.Effect.GetPosition( this.targetType, this.target );
               }

               myPos = this.transform.position;
               // Unity's Vector3 == treats nearly equal points as equal. With no direction to aim
               // at, the current rotation is kept.
               if( myPos == targetPos )
	              {
		              return this.transform.eulerAngles;
               }

               var diffX = targetPos.x - myPos.x;
               var diffY = targetPos.y - myPos.y;
               var rotation = this.transform.eulerAngles;
               // Only Z changes; the X and Y Euler angles are kept. A target one unit right and
               // one unit up gives 45 degrees; one unit left gives 180.
               rotation.z = Mathf.Atan2( diffY, diffX ) * Mathf.Rad2Deg;

               return rotation;
          }


          /// <summary>
          /// 更新
          /// </summary>
          protected override void OnUpdate()
          {
               // An EnableTime of 0 stops aiming both here and through OnTrigger.
               if( !IsEventEnable || this.EnableTime == 0 )
               {
                    return;
               }

               this.transform.eulerAngles = this.GetRotation();
          }


          /// <summary>
          /// 1回使用するだけでも使えるように
          /// </summary>
          protected override void OnTrigger()
          {
               // Shares OnUpdate's checks, so the trigger aims only under the same conditions.
               this.OnUpdate();
          }
     }
}
