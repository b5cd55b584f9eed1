/*
 * Twelve items numbered 0 to 11 in declared order, so inserting one in the middle shifts every
 * later value.
 */
namespace Jallalio.Home.Option.Settings
{
    /// <summary>設定項目の種類</summary>
    public enum SettingItemType
    {
        ScreenOrientation,
        BGMVolume,
        SEVolume,
        VoiceVolume,
        SkillPerformance,
        AutoActiveSkill,
        AutoJallalioAction,
        AutoJallalioBurst,
        PushServer,
        PushStaminaRecover,
        PushSpy,
        AdvMsgSpeed,
    }
}
