/*
 * When the inherited trigger fires, asks SkillEffectManager to make the camera of the configured
 * type the active one. The manager decides which camera that is and what activation changes.
 */
using UnityEngine;



namespace Jallalio.Quest
{
     /// <summary>
     /// 指定のカメラをアクティベーションする
     /// </summary>
     public class SkillEffectCameraActivater : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// 使用するカメラタイプ
          /// </summary>
          [SerializeField, Tooltip("使用するカメラタイプ")]
          private SkillEffect.CameraType cameraType;



          //---------------------------------------------------------------------
          // Event Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // Runs whenever OnTrigger is called, with no IsEventEnable check of its own.
               SkillEffectManager.Instance.SetActivateCamera( cameraType );
          }
     }
}
