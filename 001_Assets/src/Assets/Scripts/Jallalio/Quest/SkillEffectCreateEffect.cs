/*
 * Spawns copies of a SkillEffect prefab through the owning effect's CreateOther when the trigger
 * fires, and remembers them so DeleteEffect can destroy them. Where each copy goes depends on
 * createMode: local placement, a target GameObject, the skill's user, or one copy per actor
 * targeted by a linked SkillEffectBattleEvent. Outside local mode, the position offset is added to
 * a world point. That point is the object's own position, or a Spine bone's position when
 * targetBone is set. Rotation and scale are always applied as local values.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;


namespace Jallalio.Quest
{
     /// <summary>
     /// スキルエフェクトを生成するスキルエフェクト
     /// </summary>
     public class SkillEffectCreateEffect : SkillEventTimeTrigger
     {
          #region 列挙

          /// <summary>
          /// 生成モード
          /// </summary>
          private enum CreateSpecialMode
          {
               /// <summary>
               /// None uses the offsets as local transform values; the other modes place copies in
               /// world space.
               /// </summary>
               None,
               TargetAll,
               User,
               TargetObject,
          }

          #endregion 列挙



          #region SerializeField

          /// <summary>
          /// 生成するエフェクト
          /// </summary>
          [SerializeField, Tooltip("生成するエフェクト")]
          private SkillEffect effectPrefab;

          /// <summary>
          /// 対象のオブジェクト
          /// </summary>
          [SerializeField, Tooltip("対象のオブジェクト\ncreateModeがTargetObjectの場合必要")]
          private GameObject targetObject;

          /// <summary>
          /// 特殊な生成方法
          /// </summary>
          [SerializeField, Tooltip("特殊な生成方法\nTargetAll:攻撃対象全てに生成\nUser:使用者に生成\nTargetObject対象のオブジェクト")]
          private CreateSpecialMode createMode;

          /// <summary>
          /// 攻撃対象を特定するためのもの
          /// </summary>
          [SerializeField, Tooltip("攻撃対象を特定するためのもの\n[createMode]がTargetAllの場合にのみ必要")]
          private SkillEffectBattleEvent battleEvent;

          /// <summary>
          /// ボーンの名前
          /// </summary>
          [SerializeField, Tooltip("特定のボーン\n指定がない場合は対象のGameObjectの位置")]
          private string targetBone = string.Empty;


          /// <summary>
          /// 位置
          /// </summary>
          [SerializeField, Tooltip("位置")]
          private Vector3 position = Vector3.zero;

          /// <summary>
          /// 回転
          /// </summary>
          [SerializeField, Tooltip("回転")]
          private Vector3 rotation = Vector3.zero;

          /// <summary>
          /// スケール
          /// </summary>
          [SerializeField, Tooltip("サイズ")]
          private Vector3 scale = Vector3.one;

          #endregion SerializeField



          #region Variables

          /// <summary>
          /// 生成したスキルエフェクトのリスト
          /// </summary>
          private List<SkillEffect> createdSkillEffectList = new List<SkillEffect>();

          #endregion Variables





          /// <summary>
          /// 生成されたスキルエフェクトを破棄する
          /// </summary>
          public void DeleteEffect()
          {
               // DestroyImmediate removes each object within this call rather than at the end of
               // the frame.
               for( int i = 0; i < createdSkillEffectList.Count; ++i )
               {
                    DestroyImmediate( createdSkillEffectList[i].gameObject );
               }

               // Clearing keeps a later call from reaching objects that are already gone.
               createdSkillEffectList.Clear();
          }



          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // The list is replaced, not appended to, so after a second trigger DeleteEffect
               // reaches only the latest batch.
               createdSkillEffectList = CreateSkillEffect();
          }


          /// <summary>
          /// エフェクトを生成
          /// </summary>
          /// <returns>
          /// 生成したスキルエフェクトのリスト
          /// </returns>
          private List<SkillEffect> CreateSkillEffect()
          {
               // A new list on each call; TargetAll can return it empty.
               var list = new List<SkillEffect>();

               switch( createMode )
               {
                    case CreateSpecialMode.None:
                         {
                              // In this branch the copy gets UpdateEvents right after creation,
                              // before its transform is set.
                              SkillEffect skillEffect = Effect.CreateOther( effectPrefab );
                              skillEffect.UpdateEvents();

                              // Local values are relative to whatever parent CreateOther gives the
                              // copy. With position (0,1,0), the copy sits one unit above that
                              // parent's origin.
                              skillEffect.transform.localPosition = position;
                              skillEffect.transform.localEulerAngles = rotation;
                              skillEffect.transform.localScale = scale;

                              list.Add( skillEffect );
                         }
                         break;

                    case CreateSpecialMode.TargetObject:
                         {
                              SkillEffect skillEffect = Effect.CreateOther( effectPrefab );
                              skillEffect.UpdateEvents();

                              // An empty bone name means the GameObject's own position; otherwise
                              // the bone's world position comes from the object's
                              // SkeletonAnimator. With the object at (2,1,0) and position
                              // (0,0.5,0), the copy lands at (2,1.5,0).
                              if( string.IsNullOrEmpty( this.targetBone ) )
                              {
                                   skillEffect.transform.position = targetObject.transform.position + position;
                              }
                              else
                              {
                                   SkeletonAnimator skeletonAnimator = targetObject.GetComponent<SkeletonAnimator>();
                                   SpineBonePosition bonePosition = new SpineBonePosition( skeletonAnimator );
                                   skillEffect.transform.position = bonePosition.GetWorldPosition( this.targetBone ) + position;
                              }

                              skillEffect.transform.localEulerAngles = rotation;
                              skillEffect.transform.localScale = scale;

                              list.Add( skillEffect );
                         }
                         break;

                    case CreateSpecialMode.User:
                         {
                              SkillEffect skillEffect = Effect.CreateOther( effectPrefab );
                              skillEffect.UpdateEvents();

                              if( string.IsNullOrEmpty( this.targetBone ) )
                              {
                                   // Without a bone, the base point is the user's SpineAnimator
                                   // transform rather than the actor's own transform.
                                   skillEffect.transform.position = Effect.User.SpineAnimator.transform.position + position;
                              }
                              else
                              {
                                   skillEffect.transform.position = Effect.User.GetBoneWorldPosition( this.targetBone ) + position;
                              }

                              skillEffect.transform.localEulerAngles = rotation;
                              skillEffect.transform.localScale = scale;

                              list.Add( skillEffect );
                         }
                         break;

                    case CreateSpecialMode.TargetAll:
                         {
                              // The battle event identifies the target actors. A null result
                              // returns an empty list and creates nothing.
                              Actor[] actors = Effect.GetTargetActors( battleEvent );
                              if( actors == null )
                              {
                                   return list;
                              }

                              // One copy per actor, in array order.
                              for( int i = 0; i < actors.Length; ++i )
                              {
                                   SkillEffect skillEffect = Effect.CreateOther( effectPrefab );

                                   if( string.IsNullOrEmpty( this.targetBone ) )
                                   {
                                        skillEffect.transform.position = actors[i].transform.position + position;
                                   }
	                              else
	                              {
		                              skillEffect.transform.position = actors[i].GetBoneWorldPosition( this.targetBone ) + position;
								 }

                                   skillEffect.transform.localEulerAngles = rotation;
                                   skillEffect.transform.localScale = scale;
                                   // Here UpdateEvents runs after position, rotation and scale are
                                   // set, the reverse of the other branches.
                                   skillEffect.UpdateEvents();

                                   list.Add( skillEffect );
                              }
                         }
                         break;
               }

               return list;
          }
     }
}
