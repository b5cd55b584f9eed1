// Where a queued skill goes in the skill queue: a player's chosen skill, a skill, or a normal attack.
namespace Jallalio.Quest
{
    public enum QueueSequence
    {
        PlayerSkill,
        Skill,
        NormalAttack,
    }
}
