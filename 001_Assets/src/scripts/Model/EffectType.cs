// Skill effect kinds, as skill_effect.effect_type names them (one Effect* master table each, in SkillModel's order).
namespace Jallalio.Quest
{
    public enum EffectType
    {
        Damage = 1,
        HpRecover = 2,
        HpReduce = 3,
        SpRecover = 4,
        SpReduce = 5,
        Resurrection = 6,
        StatusAilment = 7,
        StatusAilmentRecover = 8,
        Buff = 9,
        BuffRecover = 10,
        Debuff = 11,
        DebuffRecover = 12,
    }
}
