/*
 * Moves a camera, chosen by type through SkillEffectManager, so that it follows this GameObject
 * during the event window. Each update while the event is enabled copies the selected position
 * axes and the full rotation onto that camera and, if enabled, sets its orthographic size. One
 * more copy is made when the event is disabled, so the camera ends on the final pose. The size is
 * used as set or, when the effect's IsJallalioBurst flag is on, enlarged for screens narrower than
 * 16:9.
 */
using UnityEngine;


namespace Jallalio.Quest
{
     /// <summary>
     /// あるGameObjectを使って指定秒数カメラを動かすスキルエフェクト
     /// </summary>
     public class SkillEffectCamera : SkillEventTimeEnable
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// 制御するカメラの種類
          /// </summary>
          [SerializeField, Tooltip("移動させるカメラ")]
          private SkillEffect.CameraType cameraType;

          /// <summary>
          /// X座標を同期させるか
          /// </summary>
          [SerializeField, Tooltip("X座標を同期させるか？")]
          private bool isSyncPositionX = true;

          /// <summary>
          ///  Y座標を同期させるか
          /// </summary>
          [SerializeField, Tooltip("Y座標を同期させるか？")]
          private bool isSyncPositionY = true;

          /// <summary>
          /// Z座標を同期させるか
          /// </summary>
          [SerializeField, Tooltip("Z座標を同期させるか？")]
          private bool isSyncPositionZ;

          /// <summary>
          /// サイズ座標を同期させるか
          /// </summary>
          [SerializeField, Tooltip("サイズ座標を同期させるか？")]
          private bool isSyncSize = true;

          /// <summary>
          /// カメラのサイズ
          /// </summary>
          [SerializeField, Tooltip("カメラのサイズ")]
          private float orthographicSize = 5.0f;



          //-------------------------------------------------------
          // Properties
          //-------------------------------------------------------

          /// <summary>
          /// X座標を同期させるか
          /// </summary>
          public bool IsSyncPositionX
          {
               // The sync flags can be changed at runtime; UpdatePosition reads them on each call,
               // so a change takes effect at the next update.
               get { return isSyncPositionX; }
               set { isSyncPositionX = value; }
          }

          /// <summary>
          /// Y座標を同期させるか
          /// </summary>
          public bool IsSyncPositionY
          {
               get { return isSyncPositionY; }
               set { isSyncPositionY = value; }
          }

          /// <summary>
          /// Z座標を同期させるか
          /// </summary>
          public bool IsSyncPositionZ
          {
               get { return isSyncPositionZ; }
               set { isSyncPositionZ = value; }
          }

          /// <summary>
          /// サイズを同期させるか
          /// </summary>
          public bool IsSyncSize
          {
               get { return isSyncSize; }
               set { isSyncSize = value; }
          }

          /// <summary>
          /// カメラを取得
          /// </summary>
          public Camera GetCamera()
          {
               // Returns the same camera UpdatePosition moves; the manager resolves cameraType to
               // a Camera.
               return SkillEffectManager.Instance.GetCamera( cameraType );
          }


          /// <summary>
          /// スキルイベントが無効化されたとき
          /// </summary>
          protected override void OnEventDisable()
          {
               // A final sync when the event is disabled. It bypasses OnUpdate's IsEventEnable
               // check, so it runs even though the window has closed.
               UpdatePosition();
          }

          protected override void OnTrigger()
          {
               // Adds nothing to the inherited trigger; camera movement comes only from OnUpdate
               // and OnEventDisable.
               base.OnTrigger();
          }

          /// <summary>
          /// 画面の比率に合わせたサイズを取得
          /// </summary>
          float GetAspectSize()
          {
               // Reads the aspect of the manager's CurrentCamera, which need not be the camera
               // selected by cameraType.
               var currentAspect = SkillEffectManager.Instance.CurrentCamera.aspect;
               // Aspects wider than 16:9 keep the configured size unchanged.
               if( currentAspect > 1.7777778f )
               {
                    return this.orthographicSize;
               }
               // An orthographic camera shows 2 × size × aspect across, so scaling the size by 1 /
               // aspect keeps the visible width fixed. With size 5 on a 4:3 screen, 1334 / 1.3333
               // / 750 ≈ 1.334, giving about 6.67.
               var fixSizeRatio = 1334f / currentAspect / 750f;
               var aspectSize = this.orthographicSize * fixSizeRatio;
               return aspectSize;
          }


          /// <summary>
          /// 座標を更新
          /// </summary>
          void UpdatePosition()
          {
               var camera = SkillEffectManager.Instance.GetCamera( cameraType );
               var cameraPos = camera.transform.position;

               // Only flagged axes are copied, and the others keep the camera's current value. By
               // default X and Y follow while Z does not.
               if( this.isSyncPositionX ) cameraPos.x = this.transform.position.x;
               if( this.isSyncPositionY ) cameraPos.y = this.transform.position.y;
               if( this.isSyncPositionZ ) cameraPos.z = this.transform.position.z;

               camera.transform.position = cameraPos;
               // Rotation is always copied, whatever the position flags say.
               camera.transform.rotation = this.transform.rotation;

               if( this.isSyncSize )
               {
                    // Outside IsJallalioBurst mode the size is applied as set, with no aspect
                    // adjustment.
                    if( Effect.IsJallalioBurst == false )
                    {
                         camera.orthographicSize = this.orthographicSize;
                    }
                    else
                    {
                         camera.orthographicSize = GetAspectSize();
                    }
               }
          }


          /// <summary>
          /// 更新
          /// </summary>
          protected override void OnUpdate()
          {
               // Outside the event window the camera is left where it is.
               if( !IsEventEnable ) return;

               UpdatePosition();
          }
     }
}
