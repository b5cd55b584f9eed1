/*
 * Gives world positions of Spine bones on this unit's SkeletonAnimator. When the GameObject has no
 * SkeletonAnimator, the transform's position is returned instead. The component lookup and a new
 * SpineBonePosition happen on every call.
 */
using UnityEngine;
using Spine.Unity;


namespace Jallalio.Quest
{

     /// <summary>
     /// スキルエフェクト用に付与されるスクリプト
     /// </summary>
     public class SkillEffectMainUnit : MonoBehaviour
     {

          /// <summary>
          /// エフェクト発生ボーンの位置
          /// </summary>
          public Vector3 EffectPoint
          {
               get
               {
                    var skeleton = this.gameObject.GetComponent<SkeletonAnimator>();
                    if( skeleton == null )
                    {
                         return this.transform.position;
                    }

                    var bone = new SpineBonePosition( skeleton );
                    // The bone name comes from Constants.SPINE_BORN_EFFECT_POINT.
                    return bone.GetWorldPosition( Constants.SPINE_BORN_EFFECT_POINT );
               }
          }
          
          /// <summary>
          /// ボーンのワールド座標を取得
          /// </summary>
          public Vector3 GetBoneWorldPosition( string boneName )
          {
               var skeleton = this.gameObject.GetComponent<SkeletonAnimator>();
               if( skeleton == null )
               {
                    // Without a SkeletonAnimator, every bone name gives the transform's position.
                    return this.transform.position;
               }

               var bone = new SpineBonePosition( skeleton );
               return bone.GetWorldPosition( boneName );
          }

     }
}
