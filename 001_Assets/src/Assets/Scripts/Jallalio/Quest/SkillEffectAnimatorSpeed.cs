/*
 * Changes the playback speed of an assigned Animator to a fixed value when the inherited trigger
 * fires. Nothing changes if no Animator is set or if the event is outside its enabled time window
 * at that moment. The speed is left as set afterwards.
 */
using UnityEngine;


namespace Jallalio.Quest
{
     /// <summary>
     /// スキルエフェクト
     /// スキルエフェクトのアニメーションスピードを指定秒後に変更する
     /// </summary> 
     public class SkillEffectAnimatorSpeed : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// TargetAnimator
          /// </summary>
          [SerializeField]
          private Animator targetAnimator;
          public Animator TargetAnimator { get { return targetAnimator; } }

          /// <summary>
          /// アニメーションスピード
          /// </summary>
          [SerializeField]
          private float speed = 1.0f;
          public float Speed { get { return speed; } }



          //---------------------------------------------------------------------
          // Event Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // IsEventEnable compares the effect's current time against EventStartTime and
               // EventEndTime.
               if (!IsEventEnable || targetAnimator == null)
               {
                    return;
               }

               targetAnimator.speed = speed;
          }


     }

}
