/*
 * Chains triggers: when this event fires, it calls ForceTrigger on another SkillEventTimeTrigger,
 * so one point in the timeline can make another trigger event fire.
 */
using UnityEngine;


namespace Jallalio.Quest
{
     /// <summary>
     /// 指定のトリガーイベントを発生させる
     /// </summary>
     public class SkillEffectForceTrigger : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// 指定のトリガーイベント
          /// </summary>
          [SerializeField, Tooltip("トリガーさせるイベント")]
          private SkillEventTimeTrigger target;


          //---------------------------------------------------------------------
          // Event Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // With no target assigned, the trigger does nothing.
               if( this.target != null )
               {
                    this.target.ForceTrigger();
               }
          }
     }
}
