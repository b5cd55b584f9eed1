/*
 * Drains target SP as a skill effect. Enter fixes the amount, Apply and ApplyPerformance both pass
 * it to SpDamage with opposite flags, and the popup shows the amount drained.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectSpReduce : StatusEffect {
        int reduceValue;

        public StatusEffectSpReduce(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcReduceValue();
            base.Enter();
        }
        public override void Apply() {
            base.Apply();
            targetBuddy.SpDamage(reduceValue, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            base.ApplyPerformance(e);
            // Uses the amount stored in Enter, so both SpDamage calls see the same number.
            targetBuddy.SpDamage(reduceValue, false, true);
            var ui = CreateEffectUI(e);
            if (IsSuccess) {
                ui.Set(reduceValue, new Color(1, 150 / 255f, 0), IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, null);
        }
        /// <summary>
        /// Fixed returns Value unchanged. Status types take a truncated percentage, so current SP
        /// 80 at Value 50 gives 40. No lower bound is applied, so a small stat can yield 0.
        /// </summary>
        protected virtual void CalcReduceValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                reduceValue = Effect.Value;
                return;
            case EffectValueType.UserStatus:
                reduceValue = StatusEffectUtility.GetStatus(user, Effect.Status);
                break;
            case EffectValueType.TargetStatus:
                reduceValue = StatusEffectUtility.GetStatus(target, Effect.Status);
                break;
            default:
                Debug.LogError(string.Format("sp_reduce_type{0}は定義されていません", Effect.Type));
                break;
            }

            reduceValue = (int)(reduceValue * Effect.Value * 0.01f);
        }
    }
}
