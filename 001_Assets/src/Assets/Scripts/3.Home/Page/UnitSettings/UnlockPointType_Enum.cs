// What a locked feature waits for: the quest whose clear unlocks it (the ids LockUnlock checks).
namespace Jallalio.Home.UnitSettings
{
    public enum UnlockPointType_Enum
    {
        UnitLvup = 10100002,
    }
}
