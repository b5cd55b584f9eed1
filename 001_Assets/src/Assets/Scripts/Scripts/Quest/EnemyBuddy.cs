// An enemy on the battlefield and its AI: the m_enemy_ai rows of its enemy and detail, tried in priority order; the first
// whose condition holds (type 1: HP at or under condition_value percent; other types: always) is cast, waits its recast, then runs.
using System.Linq;
using Jallalio.Master;
using Jallalio.Quest.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public class EnemyBuddy : Buddy
    {
        /// <summary>
        /// Pairs the chosen skill with the queue sequence it is enqueued under. EnemyBuddy always
        /// builds it with QueueSequence.Skill.
        /// </summary>
        public class EnemyStandbySkill
        {
            public QuestSkillModel SkillModel { get; }
            public QueueSequence Sequence { get; }

            public EnemyStandbySkill(QuestSkillModel skillModel, QueueSequence sequence)
            {
                SkillModel = skillModel;
                Sequence = sequence;
            }
        }

        /// <summary>
        /// Create sorts these by ascending priority, so FirstOrDefault in CheckEnemySkillTrigger
        /// picks the lowest priority value whose condition holds.
        /// </summary>
        private EnemyAi[] ais;

        /// <summary>
        /// Set true when a skill is picked and stays true until ResetSkill.
        /// </summary>
        public BoolReactiveProperty IsSkillCast { get; } = new BoolReactiveProperty();
        public EnemyStandbySkill StandbySkill { get; private set; }
        public new EnemyActor MainActor => (EnemyActor)base.MainActor;

        public static EnemyBuddy Create(Transform parent, int index, QuestBattle battle, int lvPenalty)
        {
            var instance = (EnemyBuddy)Create(parent, "Quest/EnemyBuddyPrefab");
            var posIndex = new Vector3Int(battle.position_id, 0, 0);
            // mainActor must be assigned before Initialize, because Initialize reads
            // mainActor.BaseParameter.
            instance.mainActor = EnemyActor.Create(instance, instance.mainActorPosition, index, posIndex, battle, lvPenalty);
            instance.ais = EnemyAi.Gets(battle.enemy_id, battle.enemy_detail_id).OrderBy(ai => ai.priority).ToArray();
            instance.Initialize(index, posIndex);
            return instance;
        }

        public override void Initialize(int index, Vector3Int posIndex)
        {
            MaxHp.Value = mainActor.BaseParameter[801];
            MaxSp.Value = mainActor.BaseParameter[901];
            ResetParameter();
            base.Initialize(index, posIndex);
        }

        public void CheckEnemySkillTrigger(float deltaTime)
        {
            // The test multiplies instead of dividing, to avoid integer division; HP is truncated
            // to int first. With MaxHp 1000 and condition_value 30: CurrentHp 300 gives 30000 <=
            // 30000 and the row is chosen, while 301 gives 30100 and it is not.
            var ai = ais.FirstOrDefault(a => a.condition_type != 1 || (int)CurrentHp.Value * 100 <= (int)MaxHp.Value * a.condition_value);
            if (ai == null)
                return;
            var skill = new QuestSkillModel(ai.skill_id, (SkillCategory)ai.skill_category);
            // UpdateStandbySkill then counts down this skill's RecastTimer through
            // UpdateRecastTimer.
            skill.Recast();
            StandbySkill = new EnemyStandbySkill(skill, QueueSequence.Skill);
            IsSkillCast.Value = true;
        }

        /// <summary>
        /// Needs StandbySkill to be non-null, which means after a successful CheckEnemySkillTrigger
        /// and before ResetSkill. IsSkillStandby is only ever set true here, never cleared.
        /// </summary>
        public void UpdateStandbySkill(float deltaTime)
        {
            StandbySkill.SkillModel.UpdateRecastTimer(deltaTime);
            if (StandbySkill.SkillModel.RecastTimer.Value <= 0)
                IsSkillStandby.Value = true;
        }

        public void ExecuteEnemySkill()
        {
            // Reads StandbySkill, so it needs a pending skill. It does not clear that skill;
            // ResetSkill does.
            SkillQueue.Instance.Enqueue(new SkillQueueItem(StandbySkill.SkillModel, mainActor, StandbySkill.Sequence, null, null));
        }

        /// <summary>
        /// Clears both the cast flag and the pending skill so the next CheckEnemySkillTrigger can
        /// choose again. IsSkillStandby is left untouched.
        /// </summary>
        public void ResetSkill()
        {
            IsSkillCast.Value = false;
            StandbySkill = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            IsSkillCast.DisposeSafe();
        }
    }
}
