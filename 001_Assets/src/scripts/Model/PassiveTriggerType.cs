// When a passive skill turns on, as m_skill_trigger.trigger_type numbers it (PassiveSkillModel.CheckTrigger's cases).
namespace Jallalio.Quest
{
    public enum PassiveTriggerType
    {
        Default = 1,
        TimeElapsed = 2,
        HpMore = 3,
        HpLess = 4,
        HpZero = 5,
        Style = 6,
        Weapon = 7,
        Friendly = 8,
    }
}
