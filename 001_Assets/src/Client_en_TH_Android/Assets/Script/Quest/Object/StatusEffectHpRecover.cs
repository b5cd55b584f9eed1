/*
 * Restores target HP as a skill effect. Enter computes the amount and, for timed effects, adds it
 * to the target's HpRegene. Exit removes the same amount, which keeps the two balanced. Apply and
 * ApplyPerformance each call HpRecover with opposite flags, and both skip a dead target.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectHpRecover : StatusEffect {
        int recoverValue;

        public StatusEffectHpRecover(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcRecoverValue();
            base.Enter();
            // Only effects with a positive ActiveTime feed HpRegene, and Exit mirrors this with
            // the same check.
            if (Effect.ActiveTime > 0) {
                targetBuddy.HpRegene.Value += recoverValue;
            }
        }
        public override void Apply() {
            if (targetBuddy.IsDead) {
                return;
            }
            targetBuddy.HpRecover(recoverValue, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            if (targetBuddy.IsDead) { //ダメージを与えて、死亡したら演出を表示しない
                Debug.LogError("戦闘不能を対象にした.");
                return;
            }
            // The visual effect name depends on isEnable from the base class.
            var name = isEnable ? Constants.BATTLE_EFFECT_NAME_STATE_HP_RECOVERY : Constants.BATTLE_EFFECT_NAME_ADD_HP_RECOVERY;
            var skillEffect = CreateEffect(name, e);
            var ui = CreateEffectUI(e);
            if (IsSuccess) {
                ui.Set(recoverValue, new Color(120 / 255f, 230 / 255f, 120 / 255f), IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, skillEffect);

            targetBuddy.HpRecover(recoverValue, false, true);
            base.ApplyPerformance(e);
        }
        public override void Exit() {
            if (Effect.ActiveTime > 0) {
                targetBuddy.HpRegene.Value -= recoverValue;
            }
            base.Exit();
        }
        /// <summary>
        /// Fixed returns Value unchanged. Status types take a truncated percentage, so MaxHp 2000
        /// at Value 25 gives 500.
        /// </summary>
        void CalcRecoverValue() {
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
                Debug.LogError(string.Format("hp_recover_type{0}は定義されていません", Effect.Type));
                break;
            }

            recoverValue = (int)(recoverValue * Effect.Value * 0.01f);
        }
    }
}
