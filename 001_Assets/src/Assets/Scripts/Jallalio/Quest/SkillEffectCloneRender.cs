/*
 * Leaves a trail of afterimages of an assigned MeshRenderer while the event is enabled. OnUpdate
 * accumulates frame time and, each time the sum reaches interval, creates a
 * SkillEffectCloneRenderObject from the renderer with the configured lifetime and color change. It
 * then calls OnUpdate on every clone it has created. It does so only while the event is enabled.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Jallalio.Quest
{

     /// <summary>
     /// スキルエフェクト
     /// セットされたレンダーの残像を作る
     /// </summary>
     public class SkillEffectCloneRender : SkillEventTimeEnable
     {
          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------

          /// <summary>
          /// コピー対象
          /// </summary>
          [SerializeField, Tooltip("コピー対象のメッシュレンダー")]
          private MeshRenderer targetRender;

          /// <summary>
          /// 生成インターバル
          /// </summary>
          [SerializeField, Tooltip("生成頻度")]
          private float interval = 0.5f;

          /// <summary>
          /// 生成から消滅まで
          /// </summary>
          [SerializeField, Tooltip("クローンが消えるまでの時間")]
          private float cloneLifeTime = 0.2f;

          /// <summary>
          /// 生成から消滅までの間の色変化
          /// </summary>
          [SerializeField, Tooltip("クローンが消えるまでの間の色変化")]
          private Color cloneColorByLifeTime = new Color(1, 1, 1, 0);

          /// <summary>
          /// 大きさを自身に合わせるか
          /// </summary>
          [SerializeField, Tooltip("スケールを自動調整する")]
          private bool isAutoScaling = true;



          //---------------------------------------------------------------------
          // 変数
          //---------------------------------------------------------------------
          private float intervalTime;



          // 全てのクローンを管理するリスト
          private List<SkillEffectCloneRenderObject> cloneList = new List<SkillEffectCloneRenderObject>();




          //---------------------------------------------------------------------
          // Event Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// 更新
          /// </summary>
          protected override void OnUpdate()
          {
               if( !IsEventEnable ) return;

               // TimeEx.deltaTime is summed per frame. With interval 0.5 at 60 fps a clone appears
               // about every 30 frames; an interval of 0 or less makes one every frame.
               intervalTime += TimeEx.deltaTime;
               if( intervalTime >= interval )
               {
                    // Subtracting the value from itself sets it to zero, so the next clone waits a
                    // full interval from this frame, however far the sum went past interval.
                    intervalTime -= intervalTime;



                    var cloneObject = SkillEffectCloneRenderObject.Create( this.transform, targetRender, cloneLifeTime, cloneColorByLifeTime );
                    // Without auto scaling, the clone's local scale is forced to one after
                    // creation.
                    if( isAutoScaling == false ) cloneObject.transform.localScale = Vector3.one;

                    cloneList.Add( cloneObject );
               }


               for( int i = 0; i < cloneList.Count; i++ )
               {
                    // Unity's null check skips clones whose GameObjects have been destroyed; they
                    // remain in the list.
                    if( cloneList[i] == null ) continue;
                    cloneList[i].OnUpdate();
               }

          }



          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {

          }
     }
}
