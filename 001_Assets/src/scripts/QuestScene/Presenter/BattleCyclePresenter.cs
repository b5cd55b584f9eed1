/*
 * Extends the quest status update with per-tick battle work. The warning gauge grows, and every
 * enemy checks passive triggers and updates its status effects. Living enemies also regain SP,
 * then either check their skill triggers or, when a skill is cast and Thunder is not active,
 * advance the standby skill.
 */
using UnityEngine;
using Zenject;
using Jallalio.FSM;
using Jallalio.Quest.Model;

namespace Jallalio.Quest
{
    public abstract class BattleCyclePresenter : QuestCyclePresenter
    {
        public BattleCyclePresenter([Inject] FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override void UpdateStatus(float deltaTime, PassiveActiveFlag passiveActiveFlag, bool inBattleAction)
        {
            base.UpdateStatus(deltaTime, passiveActiveFlag, inBattleAction);

            UpdateWarning(deltaTime);

            foreach (EnemyBuddy enemyBuddy in ActorManager.Instance.EnemyActors)
            {
                enemyBuddy.CheckPassiveSkillTrigger(deltaTime, passiveActiveFlag);
                enemyBuddy.UpdateStatusEffects(deltaTime, inBattleAction);
                if (enemyBuddy.IsAlive)
                {
                    // One SP per second of delta time.
                    enemyBuddy.SpRecover(1 * deltaTime);
                    //敵がスキルを所持し、発動条件が揃っているならスタンバイ状態に
                    if (!enemyBuddy.IsSkillCast.Value)
                    {
                        enemyBuddy.CheckEnemySkillTrigger(deltaTime);
                    }
                    else if (!(bool)enemyBuddy.StatusAilment[Jallalio.StatusAilmentType.Thunder].Value)
                    {
                        enemyBuddy.UpdateStandbySkill(deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// The gauge gains the current warning entry's battle increase times delta time; an
        /// increase of 2 over 0.5 seconds adds 1.
        /// </summary>
        protected void UpdateWarning(float deltaTime)
        {
            var warning = this.model.WarningModel;
            warning.UpdateGauge(warning.Current.increase_value_battle * deltaTime);
        }
    }
}
