// An enemy's actor: its m_enemy row and level, parameters from m_enemy_detail and skills from m_enemy_skill.
using Jallalio.Master;
using Jallalio.Model;
using UnityEngine;

namespace Jallalio.Quest
{
    public class EnemyActor : Actor
    {
        public Enemy Enemy { get; private set; }
        public int EnemyId => Enemy.enemy_id;
        public int EnemyModelId => Enemy.enemy_model_id;
        public override bool IsEnemy { get { return true; } }

        /// <summary>
        /// Enemy, skills and detail are all looked up by battle.enemy_id; the level is battle.lv
        /// plus lvPenalty, so 20 and -2 give 18, and that same value feeds Parameter and
        /// Initialize's level.
        /// </summary>
        public static EnemyActor Create(Buddy buddy, Transform parent, int index, Vector3Int posIndex, QuestBattle battle, int lvPenalty)
        {
            var actor = (EnemyActor)Create("Quest/EnemyActorPrefab", parent);
            var enemy = Enemy.Get(battle.enemy_id);
            var skill = EnemySkill.Get(battle.enemy_id);
            var lv = battle.lv + lvPenalty;
            actor.Enemy = enemy;
            // The path form of UpdateSkeleton runs before Initialize and the id form after it;
            // both use enemy_model_id as a string.
            actor.UpdateSkeleton(AssetPath.GetEnemySkeletonDataPath(enemy.enemy_model_id.ToString()),
                AssetPath.GetEnemyAnimatorPath(enemy.enemy_model_id.ToString()), buddy.gameObject);
            actor.Initialize(buddy, index, posIndex, enemy.name, enemy.style,
                new Parameter(EnemyDetail.Get(battle.enemy_id, battle.enemy_detail_id), lv),
                Skill.Get(skill.normal_attack_id), Skill.Get(skill.passive_skill_id), Skill.Get(skill.counter_skill_id), lv);
            actor.UpdateSkeleton(enemy.enemy_model_id.ToString(), buddy.gameObject);
            return actor;
        }
    }
}
