// The tabs of the unit detail page: status, skills, equipment, profile.
namespace Jallalio.Home.UnitSettings
{
    public enum DetailType
    {
        Status,
        Skill,
        Equip,
        Profile,
    }
}
