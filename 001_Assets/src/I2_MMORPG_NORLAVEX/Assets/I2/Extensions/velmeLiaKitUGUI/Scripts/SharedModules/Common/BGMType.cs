/*
 * BGM IDs count up implicitly after MainTheme = 1 to ADV7 = 19, so inserting a member renumbers
 * every later one.
 */
namespace Jallalio
{
    public enum BGMType
    {
        DontChange = 0,
        MainTheme = 1,
        Home,
        Gacha,
        Base,
        Briefing,
        Quest1,
        Quest2,
        Quest3,
        Boss1,
        Clear,
        ADV1,
        ADV2,
        ADV3,
        ADV4,
        ADV5,
        Quest4,
        Boss2,
        ADV6,
        ADV7,
    }
}
