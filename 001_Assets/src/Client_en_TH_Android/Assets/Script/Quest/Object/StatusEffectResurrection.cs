/*
 * Revives a downed target with some HP. Enter fixes the amount, and Apply calls HpRecover with it.
 * ApplyPerformance calls HpRecover with the display flags, then clears the down and hidden states,
 * reactivates the target, resets its battle gauge and returns it to an idle animation before
 * showing the popup.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectResurrection : StatusEffect {
        int resurrectionValue;

        public StatusEffectResurrection(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcResurrectionValue();
            base.Enter();
        }
        public override void Apply() {
            base.Apply();
            targetBuddy.HpRecover(resurrectionValue, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            base.ApplyPerformance(e);
            targetBuddy.HpRecover(resurrectionValue, false, true);

            targetBuddy.IsDown.Value = false;
            targetBuddy.IsHide = false;
            targetBuddy.SetActive(true);

            targetBuddy.ResetBattleGauge();
            if (target.IsEnemy) {
                // Enemies use the Idle state and all other actors use BattleIdle.
                targetBuddy.SetSpineAnimatorState(SpineAnimatorState.Idle, true);
            } else {
                targetBuddy.SetSpineAnimatorState(SpineAnimatorState.BattleIdle, true);
            }

            var ui = CreateEffectUI(e);

            if (IsSuccess) {
                ui.Set(resurrectionValue, new Color(120 / 255f, 230 / 255f, 120 / 255f), IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, null);
        }
        /// <summary>
        /// Status types always scale the max HP of the user or the target and ignore Effect.Status.
        /// For example, target MaxHp 1200 at Value 30 revives with 360, while Fixed uses Value as
        /// it is.
        /// </summary>
        void CalcResurrectionValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                resurrectionValue = Effect.Value;
                return;
            case EffectValueType.UserStatus:
                resurrectionValue = StatusEffectUtility.GetStatus(user, EffectStatusType.MaxHp);
                break;
            case EffectValueType.TargetStatus:
                resurrectionValue = StatusEffectUtility.GetStatus(target, EffectStatusType.MaxHp);
                break;
            default:
                Debug.LogError(string.Format("resurrection_type{0}は定義されていません", Effect.Type));
                break;
            }

            resurrectionValue = (int)(resurrectionValue * Effect.Value * 0.01f);
        }
    }
}
