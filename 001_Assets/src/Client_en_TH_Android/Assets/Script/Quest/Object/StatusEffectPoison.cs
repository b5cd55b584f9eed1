/*
 * A poison ailment. While enabled, it deals one sixteenth of max HP per application and shows that
 * damage. When not enabled, it defers to the base ailment behaviour.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectPoison : StatusEffectAilment {

        int damage;

        public StatusEffectPoison(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category) :
            base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }
        public override void Apply() {
            if (!isEnable) {
                base.Apply();
                return;
            }
            // The cast happens before the integer division, so MaxHp 1000 gives 62 and any MaxHp
            // below 16 gives 0.
            damage = (int)targetBuddy.MaxHp.Value / 16;
            targetBuddy.HpDamage(damage, true, false);
        }
        public override void ApplyPerformance(SkillEffectBattleEvent e) {
            if (!isEnable) {
                base.ApplyPerformance(e);
                return;
            }
            // Reuses the damage that Apply computed, so Apply must run first.
            targetBuddy.HpDamage(damage, false, true);

            var ui = CreateEffectUI(e);
            var skillEffect = CreateEffect(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Poison), e);

            if (IsSuccess) {
                ui.Set(damage, new Color(180 / 255f, 50 / 255f, 1), IsCounter);
            } else {
                ui.Set(IsCounter);
            }
            targetBuddy.SetBattleEffect(ui, skillEffect);
        }
    }
}
