/*
 * Deals HP damage as a skill effect. Enter first sets the weak or resist flags and then computes
 * the attack and defense terms. Apply rolls a random factor and commits the damage, and
 * ApplyPerformance reuses that stored damage for display, tinting the popup by weakness or
 * resistance. Apply must run before ApplyPerformance, because only Apply sets the damage field.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectDamage : StatusEffect {
        bool isWeakEffect = false;
        bool isResistEffect = false;

        float attackValue;
        float defenseValue;

        int damage;
        public int Damage {
            get { return damage; }
        }

        public StatusEffectDamage(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Enter() {
            CheckEffective();
            CalcDamageValue();
            base.Enter();
        }
        public override void Apply() {
            // Fixed damage ignores defense, the random factor, style and critical, so an
            // Effect.Value of 300 deals 300.
            if (ValueType == EffectValueType.Fixed) {
                damage = (int)attackValue;
            } else {
                var ratio = Random.Range(0.8f, 1.2f);
                // Worked example: attackValue 1500, ratio 1.0, weak 1.2, defenseValue 2.3 and
                // critical 1.5 give 1500*1.2/2.3*1.5 = 1173.9, which truncates to 1173.
                damage = (int)(attackValue * ratio * StyleMagnification / defenseValue * CriticalMagnification);
            }
            // The result is raised to at least 1, even against high defense or a low roll.
            damage = Mathf.Max(1, damage);
            targetBuddy.HpDamage(damage, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            base.ApplyPerformance(e);
            targetBuddy.HpDamage(damage, false, true);
            Color color = Color.white;
            if (isWeakEffect) {
                color = new Color(255 / 255f, 70 / 255f, 0 / 255f);
            }
            if (isResistEffect) {
                color = new Color(30 / 255f, 220 / 255f, 1);
            }

            // Critical is not shown when Effect.Type is 1, which matches CheckEffective skipping
            // style bonuses for that type.
            var isDisplayCritical = Effect.Type == 1 ? false : IsCritical;
            var ui = CreateEffectUI(e);
            if (IsSuccess) {
                ui.Set(damage, color, isDisplayCritical, isWeakEffect, isResistEffect, IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, null);
        }
        /// <summary>
        /// Fixed keeps Value raw and returns before defenseValue is set. Status types take a
        /// percentage of a stat, so Attack 1000 at Value 150 gives 1500.
        /// </summary>
        void CalcDamageValue() {
            switch (ValueType) {
            case EffectValueType.Fixed:
                attackValue = Effect.Value;
                return;
            case EffectValueType.UserStatus:
                if (user == null) {
                    attackValue = 100;
                } else {
                    attackValue = StatusEffectUtility.GetStatus(user, Effect.Status);
                }
                break;
            case EffectValueType.TargetStatus:
                attackValue = StatusEffectUtility.GetStatus(target, Effect.Status);
                break;
            default:
                Debug.LogError(string.Format("damage_type{0}は定義されていません", Effect.Type));
                break;
            }

            attackValue = attackValue * Effect.Value * 0.01f;
            // Defense 500 gives 500*0.001+1.8 = 2.3, and defense 0 still divides by 1.8.
            defenseValue = targetBuddy.GetParamenter(ParameterType.Defense) * 0.001f + 1.8f;
        }
        void CheckEffective() {
            // Without a user both flags stay false, so StyleMagnification stays at 1.
            if (user == null) {
                return;
            }
            if (Effect.Type == 1) { // 物理攻撃は、属性補正が適応されない
                isWeakEffect = false;
                isResistEffect = false;
            } else {
                // Weak applies when the target has the style the user's style beats, such as a Red
                // user against a Blue target. Resist applies when the target has the style that
                // beats the user, such as a Red user against Yellow.
                if ((int)StatusEffectUtility.GetEffectiveStyle(user.Style) == target.Style) {
                    isWeakEffect = true;
                } else if ((int)StatusEffectUtility.GetIneffectiveStyle(user.Style) == target.Style) {
                    isResistEffect = true;
                }
            }
        }
        float StyleMagnification {
            get {
                if (isWeakEffect) {
                    return 1.2f;
                }
                if (isResistEffect) {
                    return 0.8f;
                }
                return 1;
            }
        }
        float CriticalMagnification {
            get {
                return IsCritical ? 1.5f : 1;
            }

        }

    }
}
