/*
 * Collects from master data what a quest's info book shows: its gimmicks, its enemies, the drops
 * of its ranks and its mission rewards. The constructor walks the quest's waves once to gather
 * gimmick ids and enemy group ids, then expands the groups into enemy ids through QuestBattle. It
 * gathers drops over all quest ranks and reads rewards with one received flag for the whole quest.
 * Gimmicks, enemies and drops are deduplicated keeping first-seen order; rewards keep every master
 * row.
 */
using System.Linq;

namespace Jallalio.Home.QuestSelect
{
    public class QuestBookModel
    {
        public System.Collections.Generic.IReadOnlyList<Enemy> Enemies;
        public System.Collections.Generic.IReadOnlyList<Gimmick> Gimmicks;
        public System.Collections.Generic.IReadOnlyList<Drop> Drops;
        public System.Collections.Generic.IReadOnlyList<Reward> Rewards;

        public QuestBookModel(int questId)
        {
            var gimmickIdList = new System.Collections.Generic.List<int>();
            var enemyGroupIdList = new System.Collections.Generic.List<int>();
            foreach (var questWave in Jallalio.Master.QuestWave.Gets(questId))
            {
                if (questWave.wave_type == 1) // ギミックwave
                {
                    var gimmickId = questWave.value_id_1;
                    gimmickIdList.Add(gimmickId);
                    var gimmickTableId = questWave.value_id_2;
                    var gimmickDetail = Jallalio.Master.QuestGimmickDetail.Get(gimmickId, gimmickTableId);
                    // A gimmick wave whose detail has effect_value_1 of 1 also adds effect_value_2
                    // as an enemy group, so that battle's enemies appear in the enemy tab.
                    if (gimmickDetail.effect_value_1 == 1) // バトル時ギミック
                    {
                        enemyGroupIdList.Add(gimmickDetail.effect_value_2);
                    }
                }
                else if (questWave.wave_type == 2) // バトルwave
                {
                    // For a battle wave, value_id_1 is used directly as the enemy group id.
                    enemyGroupIdList.Add(questWave.value_id_1);
                }
            }

            Gimmicks = gimmickIdList.Distinct()
                .Select(gimmickId => new Gimmick(gimmickId, questId))
                .ToList();

            // Groups are deduplicated first so each is queried once, and enemies shared between
            // groups are removed below. For example, groups 5, 7, 5, with group 5 holding enemies
            // 1 and 2 and group 7 holding 2 and 3, give Enemies 1, 2, 3.
            enemyGroupIdList = enemyGroupIdList.Distinct().ToList();
            System.Collections.Generic.List<int> enemyIdList = new System.Collections.Generic.List<int>();
            for (int count = enemyGroupIdList.Count(), cnt = 0; cnt < count; cnt++)
            {
                var enemyGroupId = enemyGroupIdList[cnt];
                foreach (var questBattle in Jallalio.Master.QuestBattle.Gets(enemyGroupId))
                {
                    enemyIdList.Add(questBattle.enemy_id);
                }
            }

            Enemies = enemyIdList.Distinct()
                .Select(enemyId => new Enemy(enemyId))
                .ToList();

            var dropList = new System.Collections.Generic.List<Drop>();
            foreach (var questRank in Jallalio.Master.QuestRank.Gets(questId))
            {
                foreach (var drop in Jallalio.Master.Drop.GetsByDropGroupId(questRank.drop_group_id))
                {
                    dropList.Add(new Drop((Jallalio.ResourceType) drop.resource_type, drop.resource_id));
                }
            }

            // Distinct compares by value here because Drop overrides Equals and GetHashCode, so
            // the same resource dropped by two ranks appears once.
            Drops = dropList.Distinct().ToList();

            var isQuestCompleted = UserQuestProgressHelper.IsCompleteQuest(questId);
            // Every reward gets the same isReceived value, taken from IsCompleteQuest for the
            // whole quest. OrderByDescending puts true keys first and is stable, so rows keep
            // their master order within each group.
            Rewards = Jallalio.Master.QuestMissionReward.Gets(questId)
                .OrderByDescending(m => m.resource_type == 6) // バッジ報酬を先にする
                .Select(m => new Reward((Jallalio.ResourceType) m.resource_type, m.resource_id, m.amount,
                    isQuestCompleted))
                .ToList();
        }

        public class Enemy
        {
            public readonly int enemyId;

            public Enemy(int enemyId)
            {
                this.enemyId = enemyId;
            }
        }

        public class Gimmick
        {
            public readonly int gimmickId;

            public readonly int questId;

            public Gimmick(int gimmickId, int questId)
            {
                this.gimmickId = gimmickId;
                this.questId = questId;
            }
        }

        public class Drop
        {
            public readonly Jallalio.ResourceType resourceType;

            public readonly int id;

            public Drop(Jallalio.ResourceType resourceType, int id)
            {
                this.resourceType = resourceType;
                this.id = id;
            }

            public override bool Equals(object obj)
            {
                // Two drops are equal when both resource type and id match; any object that is not
                // a Drop is unequal.
                if (!(obj is Drop d))
                    return false;

                return resourceType == d.resourceType && id == d.id;
            }

            public override int GetHashCode()
            {
                // Equal drops get equal hashes because both fields feed the XOR; different drops
                // may collide, which only costs Distinct an extra Equals call.
                return resourceType.GetHashCode() ^ id.GetHashCode();
            }
        }

        public class Reward
        {
            public readonly Jallalio.ResourceType resourceType;

            public readonly int id;

            public readonly int amount;

            public readonly bool isReceived;

            public Reward(Jallalio.ResourceType resourceType, int id, int amount, bool isReceived)
            {
                this.resourceType = resourceType;
                this.id = id;
                this.amount = amount;
                this.isReceived = isReceived;
            }
        }
    }
}
