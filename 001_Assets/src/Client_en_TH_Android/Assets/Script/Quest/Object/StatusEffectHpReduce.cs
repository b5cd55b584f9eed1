/*
 * Cuts target HP as a skill effect. The amount is fixed in Enter and passed to SetHp in both Apply
 * and ApplyPerformance. The popup shows displayValue, which is the current HP minus the amount,
 * rather than the amount itself.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectHpReduce : StatusEffect {
        int reduceValue;
        int displayValue;

        public StatusEffectHpReduce(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcReduceValue();
            base.Enter();
        }
        public override void Apply() {
            targetBuddy.SetHp(reduceValue, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            base.ApplyPerformance(e);
            targetBuddy.SetHp(reduceValue, false, true);
            var ui = CreateEffectUI(e);
            if (IsSuccess) {
                ui.Set(displayValue, Color.white, IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, null);
        }
        void CalcReduceValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                reduceValue = Effect.Value;
                break;
            case EffectValueType.UserStatus:
                reduceValue = StatusEffectUtility.GetStatus(user, Effect.Status);
                break;
            case EffectValueType.TargetStatus:
                reduceValue = StatusEffectUtility.GetStatus(target, Effect.Status);
                break;
            default:
                Debug.LogError(string.Format("hp_reduce_type{0}は定義されていません", Effect.Type));
                break;
            }

            // Unlike the other effects, Fixed falls through to this point. It skips the percentage
            // step but still goes through the clamp below.
            if (ValueType != EffectValueType.Fixed) {
                reduceValue = (int)(reduceValue * Effect.Value * 0.01f);
            }
            // The amount is kept between 1 and the current HP. For example, current HP 300 with an
            // amount of 500 becomes 300, which makes displayValue 0.
            reduceValue = Mathf.Clamp(reduceValue, 1, (int)targetBuddy.CurrentHp.Value);
            displayValue = (int)targetBuddy.CurrentHp.Value - reduceValue;
        }
    }
}
