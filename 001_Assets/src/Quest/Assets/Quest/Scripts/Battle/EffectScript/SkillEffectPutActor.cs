/*
 * Each update, copies this object's world rotation, local scale and world position onto the target
 * actor's Spine and sets its draw order. Animating this object therefore poses that actor. It does
 * nothing when no target is set or the target resolves to no actor.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectPutActor : SkillEventTimeEnable
    {
        [SerializeField
            , Tooltip("対象取得用")]
        SkillEffectTarget target = null;

        [SerializeField
            , Tooltip("表示レイヤー\nスパイスバーストの場合、バトル場より手前にいるので映る値を指定してください")]
        int orderInLayer = 100;

        protected override void OnUpdate()
        {

            if (target == null)
            {
                return;
            }

            Actor targetActor = Effect.GetTargetActor(target);

            if (targetActor == null)
            {
                return;
            }

            //オーダー変更
            targetActor.OrderInLayer = orderInLayer;

            //回転
            targetActor.SetSpineRotation(gameObject.transform.eulerAngles);

            //スケール
            targetActor.SetSpineScale(gameObject.transform.localScale);

            //ワールド座標
            targetActor.SetSpineWorldPosition(gameObject.transform.position);

        }
    }
}
