/*
 * Lowers one parameter of the target while the effect lasts, by adding to its Debuff entry keyed
 * by Effect.Target. Enter computes the amount once, Apply adds it, and Exit subtracts the same
 * stored amount, so debuffValue must not change between them. ApplyPerformance shows the parameter
 * name with a debuff label unless the target is dead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectDebuff : StatusEffect {
        int debuffValue;

        public StatusEffectDebuff(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CalcDebuffValue();
            base.Enter();
        }
        public override void Exit() {
            AddDebuff(-debuffValue);
            base.Exit();
        }
        public override void Apply() {
            if (targetBuddy.IsDead) {
                Finish();
            }
            AddDebuff(debuffValue);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            if (targetBuddy.IsDead) { //ダメージを与えて、死亡したら演出を表示しない
                return;
            }
            base.ApplyPerformance(e);
            var type = (ParameterType)Effect.Target;

            var ui = CreateEffectUI(e);
            var skillEffect = CreateEffect(Constants.BATTLE_EFFECT_NAME_DEBUFF, e);

            if (IsSuccess) {
                ui.Set(type.GetString() + WordManager.GetWord("debuff"), new Color(166 / 255f, 1, 1), IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, skillEffect);
        }
        /// <summary>
        /// Fixed uses Value as it is. Status types take a percentage of the base stat using integer
        /// division, so base 250 at Value 30 gives 7500/100 = 75.
        /// </summary>
        void CalcDebuffValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                debuffValue = Effect.Value;
                return;
            case EffectValueType.UserStatus:
                debuffValue = StatusEffectUtility.GetBaseStatus(user, Effect.Status);
                break;
            case EffectValueType.TargetStatus:
                debuffValue = StatusEffectUtility.GetBaseStatus(target, Effect.Status);
                break;
            default:
                UnityEngine.Debug.LogError(string.Format("debuff_type{0}は定義されていません", Effect.Type));
                break;
            }

            debuffValue = debuffValue * Effect.Value / 100;
        }
        void AddDebuff(int value) {
            // The ObscuredInt is unwrapped to int for the addition and wrapped again for storage.
            // A negative value undoes an earlier add.
            targetBuddy.Debuff[Effect.Target] = (ObscuredInt)((int)targetBuddy.Debuff[Effect.Target] + value);
        }
    }
}
