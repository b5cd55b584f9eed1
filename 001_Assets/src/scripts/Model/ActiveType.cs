// For how long a passive skill stays on, as m_skill_trigger.active_type numbers it.
namespace Jallalio.Quest
{
    public enum ActiveType
    {
        Quest = 1,
        Wave = 2,
        Battle = 3,
    }
}
