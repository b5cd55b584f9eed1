/*
 * When the trigger fires, shows or hides its own GameObject depending on whether a
 * SkillEffectTarget still resolves to an actor. isActive sets the polarity: true shows the object
 * only while the target resolves, false only when it does not.
 */
using UnityEngine;



namespace Jallalio.Quest
{

     /// <summary>
     /// 指定のオブジェクトが生存チェック
     /// </summary>
     public class SkillEffectIsTargetAlive : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// 生存チェック対象
          /// </summary>
          [SerializeField, Tooltip("生存チェック対象")]
          private SkillEffectTarget target;

          /// <summary>
          /// アクティブフラグ
          /// </summary>
          [SerializeField, Tooltip("アクティブフラグ")]
          private bool isActive = true;



          /// <summary>
          /// 生死を取得
          /// </summary>
          private bool IsAlive()
          {
               // No target counts as not alive.
               if( target == null )
               {
                    return false;
               }

               var actor = Effect.GetTargetActor( target );
               // Alive here means only that the owning effect returned an actor for this target.
               return actor != null;
          }



          /// <summary>
          /// アクティブタイプを取得
          /// </summary>
          private bool GetActive()
          {
               if( IsAlive() )
               {
                    return this.isActive;
               }
               // When the target is not alive the flag is inverted, so the object gets the
               // opposite state.
               return !this.isActive;
          }


          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               bool active = GetActive();
               this.gameObject.SetActive( active );
          }
     }

}
