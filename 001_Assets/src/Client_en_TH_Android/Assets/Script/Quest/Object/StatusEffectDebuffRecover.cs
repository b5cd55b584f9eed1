/*
 * When applied, ends debuff effects on the target by calling Finish on each one that matches.
 * Debuffs that came from friend or passive skills are never ended here.
 */
using System.Linq;

namespace Jallalio.Quest {
    public class StatusEffectDebuffRecover : StatusEffect {

        public StatusEffectDebuffRecover(Master.Skill skill, Model.EffectModel effect, bool isSuccess, bool isCritical, Actor user, Actor target, bool isApplyEnable, SkillCategory category)
            : base(skill, effect, isSuccess, isCritical, user, target, isApplyEnable, category) {
        }

        public override void Apply() {
            targetBuddy.StatusEffects
                .Where(e => e.EffectType == EffectType.Debuff)
                .Where(e => e.Category != SkillCategory.FriendSkill)
                .Where(e => e.Category != SkillCategory.PassiveSkill)
                .Where(e => {
                    if (Effect.Target == 999) { // 999は全解除
                        return true;
                    }
                    // Otherwise a debuff matches only when its Effect.Target equals this effect's
                    // Target, so debuffs on other parameters remain.
                    if (e.Effect.Target != Effect.Target) {
                        return false;
                    }

                    return true;
                })
                .ForEach(e => {
                    e.Finish();
                });
        }
    }
}
