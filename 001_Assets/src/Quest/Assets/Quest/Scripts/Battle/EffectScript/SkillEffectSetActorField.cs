/*
 * Moves a whole side of the battle with this object. On trigger, every player or every enemy actor
 * gets orderInLayer as its draw order. Each update then moves the matching actor root object to
 * this object's position, so animating this object carries the whole group.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectSetActorField : SkillEventTimeEnable
    {
        enum TargetType
        {
            Player,
            Enemy,
        }

        [SerializeField
            , Tooltip("移動対象フィールド")]
        TargetType targetType = TargetType.Enemy;

        [SerializeField
            , Tooltip("表示レイヤー\nスパイスバーストの場合、バトル場より手前にいるので映る値を指定してください")]
        int orderInLayer = 100;

        protected override void OnTrigger()
        {
            Actor[] actors = null;

            switch (targetType)
            {
                case TargetType.Enemy:
                    actors = SkillEffectManager.GetEnemyActors();
                    break;
                case TargetType.Player:
                    actors = SkillEffectManager.GetPlayerActors();
                    break;
            }

            // The loop needs a non-null array from SkillEffectManager. Only the two enum values
            // are handled by the switch.
            for (int i = 0; i < actors.Length; i++)
            {
                actors[i].OrderInLayer = orderInLayer;
            }
        }

        protected override void OnUpdate()
        {

            GameObject target = null;

            switch (targetType)
            {
                case TargetType.Enemy:
                    target = SkillEffectManager.Instance.EnemyActorRoot;
                    break;
                case TargetType.Player:
                    target = SkillEffectManager.Instance.PlayerActorRoot;
                    break;
            }


            // Copies the world position on each update call, without checking whether the event is
            // enabled.
            target.transform.position = transform.position;

        }
    }
}
