/*
 * Shows or hides its own GameObject when the inherited trigger fires, using the serialized
 * isActive flag as the state to set. For an instance set to activate, elapsed time is also counted
 * from the trigger rather than from when the component was last enabled.
 */
using UnityEngine;

namespace Jallalio.Quest
{
     /// <summary>
     /// スキルエフェクトを動かす
     /// </summary>
     public class SkillEffectActivator : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// アクティブフラグ
          /// </summary>
          [SerializeField, Tooltip("アクティブフラグ")]
          protected bool isActive = true;



          //---------------------------------------------------------------------
          // Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// acrtive
          /// </summary>
          public bool IsActive { get { return isActive; } }


          /// <summary>
          /// アクティブからの時間
          /// </summary>
          public override float TimeSinceActivated
          {
               // With isActive true the clock starts at TriggerTime. With it false, the base
               // measure from ActivatedTime is kept, and OnEnable resets that each time the object
               // is turned on.
               get
               {
                    if( isActive )
                    {
                         return CurrentTime - this.TriggerTime;
                    }
                    return base.TimeSinceActivated;
               }
          }


          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // Setting false disables this GameObject and everything under it, this component
               // included.
               this.gameObject.SetActive( isActive );
          }
     }
}
