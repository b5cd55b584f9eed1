/*
 * Restores target SP in the same way HP recovery works. Enter computes the amount and, for timed
 * effects, adds it to SpRegene, which Exit removes again. Apply and ApplyPerformance both call
 * SpRecover with opposite flags. The calculation is protected virtual so that a subclass can
 * replace it while reusing the rest.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectSpRecover : StatusEffect {

        protected int recoverValue;

        public StatusEffectSpRecover(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcRecoverValue();
            base.Enter();
            // An ActiveTime above 0 marks a timed effect, and the same test in Exit keeps SpRegene
            // balanced.
            if (Effect.ActiveTime > 0) {
                targetBuddy.SpRegene.Value += recoverValue;
            }
        }
        public override void Apply() {
            base.Apply();
            targetBuddy.SpRecover(recoverValue, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            // Gambit and counter skills show no popup or visual effect, but they still run the SP
            // recovery call below.
            if (Category != SkillCategory.GambitSkill && Category != SkillCategory.CounterSkill) {
                var name = isEnable ? Constants.BATTLE_EFFECT_NAME_STATE_SP_RECOVERY : Constants.BATTLE_EFFECT_NAME_ADD_SP_RECOVERY;
                var skillEffect = CreateEffect(name, e);
                var ui = CreateEffectUI(e);
                if (IsSuccess) {
                    ui.Set(recoverValue, new Color(1, 240 / 255f, 80 / 255f), IsCounter);
                } else {
                    ui.Set(IsCounter);
                }
                targetBuddy.SetBattleEffect(ui, skillEffect);
            }

            targetBuddy.SpRecover(recoverValue, false, true);
            base.ApplyPerformance(e);
        }
        public override void Exit() {
            if (Effect.ActiveTime > 0) {
                targetBuddy.SpRegene.Value -= recoverValue;
            }
            base.Exit();
        }
        /// <summary>
        /// Fixed returns before the critical check, so only status-based amounts can double.
        /// </summary>
        protected virtual void CalcRecoverValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                recoverValue = Effect.Value;
                return;
            case EffectValueType.UserStatus:
                recoverValue = StatusEffectUtility.GetStatus(user, Effect.Status);
                break;
            case EffectValueType.TargetStatus:
                recoverValue = StatusEffectUtility.GetStatus(target, Effect.Status);
                break;
            default:
                Debug.LogError(string.Format("sp_recover_type{0}は定義されていません", Effect.Type));
                break;
            }

            recoverValue = (int)(recoverValue * Effect.Value * 0.01f);
            // A critical gambit doubles the final amount. For example, MaxSp 100 at Value 20 gives
            // 20, which becomes 40.
            if (IsCritical && Category == SkillCategory.GambitSkill) {
                recoverValue *= 2;
            }
        }
    }
}
